/*
 * Caches the fillet-specific interface pointer on top of the edge-feature base. It is fetched
 * lazily through a disposable handle and dropped on reset.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class FilletFeature : EdgeFeature
	{
		[NonSerialized]
		internal unsafe IMc3dFilletFeature* m_pClass;

		internal unsafe IMc3dFilletFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(FilletFeatureHandle mcImpObj = new FilletFeatureHandle((IUnknown*)GetIntPtr()))
				{
					m_pClass = mcImpObj;
				}
			}
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			// This field hides EdgeFeature's own m_pClass; clearing it and then calling the base
			// reset clears both cached pointers, so each level refetches its own pointer
			// afterwards.
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}
	}
}

internal partial class FilletFeatureHandle : IDisposable
{
	public unsafe IMc3dFilletFeature* NativePointer;

	public static unsafe implicit operator IMc3dFilletFeature*(FilletFeatureHandle handle)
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
