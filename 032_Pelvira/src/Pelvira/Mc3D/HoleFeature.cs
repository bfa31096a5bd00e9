/*
 * Holds a lazily fetched IMc3dHole pointer for the hole feature. The pointer is taken from the
 * object's own pointer through a disposable handle and is cleared on reset.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class HoleFeature : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMc3dHole* m_pClass;

		internal unsafe IMc3dHole* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(HoleFeatureHandle mcImpObj = new HoleFeatureHandle((IUnknown*)GetIntPtr()))
				{
					m_pClass = mcImpObj;
				}
			}
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			// The cached pointer must be cleared before the base reset so that a later GetImpObj
			// does not return it.
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}
	}
}

internal partial class HoleFeatureHandle : IDisposable
{
	public unsafe IMc3dHole* NativePointer;

	public static unsafe implicit operator IMc3dHole*(HoleFeatureHandle handle)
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
