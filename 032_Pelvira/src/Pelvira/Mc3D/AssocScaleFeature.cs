/*
 * Gives the scale feature a lazily filled, typed native pointer. The pointer is obtained through a
 * disposable handle built from the object's own pointer and is forgotten again on reset.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class AssocScaleFeature : FeatureEntity
	{
		/// <summary>
		/// NonSerialized keeps the raw pointer out of formatter-based serialization, so a
		/// deserialized object starts with null here and fetches the pointer again on first use.
		/// </summary>
		[NonSerialized]
		internal unsafe IMc3dAssocScaleFeature* m_pClass;

		internal unsafe IMc3dAssocScaleFeature* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(AssocScaleFeatureHandle mcImpObj = new AssocScaleFeatureHandle((IUnknown*)GetIntPtr()))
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

internal partial class AssocScaleFeatureHandle : IDisposable
{
	public unsafe IMc3dAssocScaleFeature* NativePointer;

	public static unsafe implicit operator IMc3dAssocScaleFeature*(AssocScaleFeatureHandle handle)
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
