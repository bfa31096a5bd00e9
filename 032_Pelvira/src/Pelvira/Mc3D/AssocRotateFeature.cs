/*
 * Lazily obtains and caches the rotate-feature interface pointer from the object's own pointer,
 * cast to IUnknown*, and drops the cache in mcs_reset. A small disposable handle class does the
 * conversion and calls Release when its using block ends.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class AssocRotateFeature : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMc3dAssocRotateFeature* m_pClass;

		internal unsafe IMc3dAssocRotateFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(AssocRotateFeatureHandle mcImpObj = new AssocRotateFeatureHandle((IUnknown*)GetIntPtr()))
				{
					m_pClass = mcImpObj;
				}
			}
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			// Clearing the cache before the base reset makes the next GetImpObj call build a fresh
			// handle instead of returning the old pointer.
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}
	}
}

internal partial class AssocRotateFeatureHandle : IDisposable
{
	public unsafe IMc3dAssocRotateFeature* NativePointer;

	public static unsafe implicit operator IMc3dAssocRotateFeature*(AssocRotateFeatureHandle handle)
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
