/*
 * Caches the rectangular-pattern interface pointer lazily and clears it on reset. It also offers
 * two wrappers that set the pattern's X and Y directions through one indexed SetDirection call.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class RectangularPatternFeature : ArrayFeature
	{
		[NonSerialized]
		internal unsafe IMc3dRectPatFeature* m_pClass;

		internal unsafe IMc3dRectPatFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(RectPatFeatureHandle mcImpObj = new RectPatFeatureHandle((IUnknown*)GetIntPtr()))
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
		/// Passes index 0 to SetDirection and returns its bool result unchanged; SetDirectionY
		/// differs only in using index 1.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetDirectionX(Pelvira.DatabaseServices.McGeomParam direction)
		{
			return SetDirection(0, direction);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetDirectionY(Pelvira.DatabaseServices.McGeomParam direction)
		{
			// Index 1 selects the second (Y) direction.
			return SetDirection(1, direction);
		}
	}
}

internal partial class RectPatFeatureHandle : IDisposable
{
	public unsafe IMc3dRectPatFeature* NativePointer;

	public static unsafe implicit operator IMc3dRectPatFeature*(RectPatFeatureHandle handle)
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
