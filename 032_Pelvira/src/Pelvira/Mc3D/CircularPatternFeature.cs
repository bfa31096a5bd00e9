using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class CircularPatternFeature : ArrayFeature
	{
		[NonSerialized]
		internal unsafe IMc3dCircPatFeature* m_pClass;

		internal unsafe IMc3dCircPatFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				// Wraps the object's pointer, cast to IUnknown*, in a handle whose implicit
				// conversion yields the circular-pattern interface pointer. The handle is named
				// CircPatFeatureHandle rather than after the class.
				using(CircPatFeatureHandle mcImpObj = new CircPatFeatureHandle((IUnknown*)GetIntPtr()))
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

internal partial class CircPatFeatureHandle : IDisposable
{
	public unsafe IMc3dCircPatFeature* NativePointer;

	public static unsafe implicit operator IMc3dCircPatFeature*(CircPatFeatureHandle handle)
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
