/*
 * Lazily fetches and caches the thickness-feature interface pointer through a disposable handle
 * built from the object's own pointer. mcs_reset forgets the pointer so it is rebuilt on next use.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class ThicknessFeature : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMc3dThicknessFeature* m_pClass;

		internal unsafe IMc3dThicknessFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				// The using block ends the handle's life as soon as its pointer has been copied
				// into m_pClass.
				using(ThicknessFeatureHandle mcImpObj = new ThicknessFeatureHandle((IUnknown*)GetIntPtr()))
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

internal partial class ThicknessFeatureHandle : IDisposable
{
	public unsafe IMc3dThicknessFeature* NativePointer;

	public static unsafe implicit operator IMc3dThicknessFeature*(ThicknessFeatureHandle handle)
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
