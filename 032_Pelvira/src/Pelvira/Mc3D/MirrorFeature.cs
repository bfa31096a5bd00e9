/*
 * Lazily caches the mirror-feature interface pointer, obtained from the object's own pointer
 * through a handle that is disposed right after the copy. The cache is reset to null in mcs_reset.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class MirrorFeature : ArrayFeature
	{
		[NonSerialized]
		internal unsafe IMc3dMirrorFeature* m_pClass;

		internal unsafe IMc3dMirrorFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				// The object's pointer is cast to IUnknown* before the handle is built; the
				// handle's implicit conversion then supplies the typed pointer.
				using(MirrorFeatureHandle mcImpObj = new MirrorFeatureHandle((IUnknown*)GetIntPtr()))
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
	}
}

internal partial class MirrorFeatureHandle : IDisposable
{
	public unsafe IMc3dMirrorFeature* NativePointer;

	public static unsafe implicit operator IMc3dMirrorFeature*(MirrorFeatureHandle handle)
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
