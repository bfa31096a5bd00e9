/*
 * Caches the thread-feature interface pointer lazily and clears it on reset. It also sets the
 * thread's faces from a sequence of ids by passing the first id and the whole sequence to
 * SetThreadFaceId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D
{
	public partial class ThreadFeature : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMc3dThreadFeature* m_pClass;

		internal unsafe IMc3dThreadFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(ThreadFeatureHandle mcImpObj = new ThreadFeatureHandle((IUnknown*)GetIntPtr()))
				{
					m_pClass = mcImpObj;
				}
			}
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		/// <summary>
		/// Returns false for a null sequence. Otherwise the first id is passed as the source face
		/// together with the full sequence, so that id appears both alone and in the list; the two
		/// flags are fixed at false and true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetThreadFacesIds(IEnumerable<McObjectId> FacesIds)
		{
			if (FacesIds == null)
				return false;
			IEnumerator<McObjectId> enumerator = FacesIds.GetEnumerator();
			if (enumerator == null)
				return false;

			// Only the first element is read here. An empty sequence gives default(McObjectId);
			// for example, [] gives source = default, while [a, b] gives source = a.
			McObjectId source = enumerator.MoveNext() ? enumerator.Current : default(McObjectId);

			return SetThreadFaceId(source, FacesIds, false, true);
		}
	}
}

internal partial class ThreadFeatureHandle : IDisposable
{
	public unsafe IMc3dThreadFeature* NativePointer;

	public static unsafe implicit operator IMc3dThreadFeature*(ThreadFeatureHandle handle)
	{
		return handle.NativePointer;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		Release();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
