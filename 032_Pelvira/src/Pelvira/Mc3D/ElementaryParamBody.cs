/*
 * Lazily fetches and caches the IMcPb3dFeature pointer for an elementary parametric body through a
 * disposable handle. The cache is set back to null in mcs_reset so that the next access builds it
 * again.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class ElementaryParamBody : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMcPb3dFeature* m_pClass;

		/// <summary>
		/// The pointer is built only while the cache is null, so repeated calls return the same
		/// pointer until mcs_reset clears it.
		/// </summary>
		internal unsafe IMcPb3dFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(ElementaryParamBodyHandle mcImpObj = new ElementaryParamBodyHandle((IUnknown*)GetIntPtr()))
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

internal partial class ElementaryParamBodyHandle : IDisposable
{
	public unsafe IMcPb3dFeature* NativePointer;

	public static unsafe implicit operator IMcPb3dFeature*(ElementaryParamBodyHandle handle)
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
