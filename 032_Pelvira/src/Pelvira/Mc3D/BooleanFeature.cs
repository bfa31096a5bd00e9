/*
 * Caches the boolean-feature interface pointer with the same lazy handle pattern as the other
 * features. It also exposes the feature's other items as a list of object ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class BooleanFeature : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMc3dBooleanFeature* m_pClass;

		internal unsafe IMc3dBooleanFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(BooleanFeatureHandle mcImpObj = new BooleanFeatureHandle((IUnknown*)GetIntPtr()))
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
		/// Each read calls GetOtherItems anew and returns its result as is, null included; unlike
		/// Edges on EdgeFeature, no empty list is substituted here.
		/// </summary>
		public List<McObjectId> OtherItems
		{
			get
			{
				return GetOtherItems();
			}
		}
	}
}

internal partial class BooleanFeatureHandle : IDisposable
{
	public unsafe IMc3dBooleanFeature* NativePointer;

	public static unsafe implicit operator IMc3dBooleanFeature*(BooleanFeatureHandle handle)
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
