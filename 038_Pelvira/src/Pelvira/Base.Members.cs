using System;
using Pelvira.Geometry;

namespace Pelvira
{
	// Members of 038's classes that their own files call and the first commit lacks: the releases
	// their Dispose methods run and the full overloads their short forms hand on to.

	public partial class McObject
	{
		/// <summary>Drops the native object pointer; the engine keeps the object's life.</summary>
		private unsafe void ReleaseNative()
		{
			m_pPtr = null;
			GC.KeepAlive(this);
		}
	}

	public partial class McStreamIdsWatcher
	{
		/// <summary>Frees the native watcher this instance created; one wrapping another's leaves it.</summary>
		private unsafe void iyb()
		{
			if (m_bNeedReleaseWatcher && m_pWatcher != null)
				Module1.delete(m_pWatcher, (ulong)sizeof(McStreamIdsWatcherCPP));
			m_pWatcher = null;
		}

		private void iyc() => iyb();
	}

	public unsafe partial class SubentData
	{
		/// <summary>Sets the native subentity data to the one the reference key names.</summary>
		void InitWithRefKey(RefKeyFEV refKey)
		{
			m_pSeIdData = NativeMethods.McSubentIdData_fromRefKey(m_pSeIdData, refKey == null ? null : refKey.m_pRKD);
			GC.KeepAlive(this);
		}
	}

	public unsafe partial class SubentId
	{
		/// <summary>Frees the 48-byte native id; a second call does nothing.</summary>
		void iwc()
		{
			if (m_pSeId != null)
				Module1.delete(m_pSeId, 48);
			m_pSeId = null;
			GC.KeepAlive(this);
		}
	}

	public partial struct McObjectId
	{
		/// <summary>The id of no object.</summary>
		public static readonly McObjectId Null = new McObjectId(Guid.Empty);
	}

	public partial class RefKeyFEV
	{
		/// <summary>Id of the feature being built by the engine.</summary>
		public static unsafe int CurrentFeatureID => (int)NativeMethods.fev_RefKeyFEV_currentFeatureID();

		public unsafe bool InitByFeatureID(RefKeyFEV.Topology TopologyType, int FeatureID)
		{
			bool ret = NativeMethods.fev_RefKeyFEV_initByFeatureID(m_pRKD, (McModSubentType)TopologyType, (uint)FeatureID);
			GC.KeepAlive(this);
			return ret;
		}

		public unsafe bool AppendFeatureID(int FeatureID, RefKeyFEV.FeatureMode mode)
		{
			bool ret = NativeMethods.fev_RefKeyFEV_appendFeatureID(m_pRKD, (uint)FeatureID, (int)mode);
			GC.KeepAlive(this);
			return ret;
		}

		public unsafe bool MergeFrom(RefKeyFEV KeyMergeFrom, int flags)
		{
			if (KeyMergeFrom == null)
				return false;
			bool ret = NativeMethods.fev_RefKeyFEV_mergeFrom(m_pRKD, KeyMergeFrom.m_pRKD, flags);
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>Moves the last topological element of this key into a new key.</summary>
		public unsafe bool Split(out RefKeyFEV SplitNewKey, int flags)
		{
			SplitNewKey = new RefKeyFEV();
			bool ret = NativeMethods.fev_RefKeyFEV_split(m_pRKD, SplitNewKey.m_pRKD, flags);
			GC.KeepAlive(this);
			return ret;
		}
	}
}
