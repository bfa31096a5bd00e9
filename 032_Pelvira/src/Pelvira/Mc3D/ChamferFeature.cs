/*
 * Caches a chamfer-specific native interface pointer, fetched lazily through a disposable handle
 * and cleared on reset. ChamferFeature derives from EdgeFeature, so the edge-level pointer and the
 * Edges list come from the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class ChamferFeature : EdgeFeature
	{
		[NonSerialized]
		internal unsafe IMc3dChamferFeature* m_pClass;

		internal unsafe IMc3dChamferFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(ChamferFeatureHandle mcImpObj = new ChamferFeatureHandle((IUnknown*)GetIntPtr()))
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

internal partial class ChamferFeatureHandle : IDisposable
{
	public unsafe IMc3dChamferFeature* NativePointer;

	public static unsafe implicit operator IMc3dChamferFeature*(ChamferFeatureHandle handle)
	{
		return handle.NativePointer;
	}

	/// <summary>
	/// The disposing flag is not consulted; Release runs the same way whatever value is passed.
	/// </summary>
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
