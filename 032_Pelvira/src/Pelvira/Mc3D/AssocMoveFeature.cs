/*
 * Caches a typed native interface pointer for an associative move feature and clears that cache on
 * reset. The pointer is fetched lazily from the object's own pointer through a short-lived handle.
 * The handle type hands out its pointer by implicit conversion and calls Release when disposed.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class AssocMoveFeature : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMc3dAssocMoveFeature* m_pClass;

		internal unsafe IMc3dAssocMoveFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(AssocMoveFeatureHandle mcImpObj = new AssocMoveFeatureHandle((IUnknown*)GetIntPtr()))
				{
					// The implicit conversion copies the handle's pointer into the cache before
					// the using block disposes the handle.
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
	}
}

internal partial class AssocMoveFeatureHandle : IDisposable
{
	public unsafe IMc3dAssocMoveFeature* NativePointer;

	public static unsafe implicit operator IMc3dAssocMoveFeature*(AssocMoveFeatureHandle handle)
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
