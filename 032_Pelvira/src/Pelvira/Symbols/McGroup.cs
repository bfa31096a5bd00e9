/*
 * McGroup is a McUMarker that keeps a typed IMcGroup pointer to its native object. GetImpObj
 * fetches the pointer lazily through a McGroupHandle, and mcs_reset drops it. McGroupHandle wraps
 * the pointer and calls Release when it is disposed.
 */
using System;
using McEntityHandle = System.Int64; // handle данного
using McObjectId = System.Int64; // objectId данного

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;

namespace Pelvira.Symbols
{
	public partial class McGroup : McUMarker
	{
		[NonSerialized]
		unsafe internal IMcGroup* m_pClass;

		unsafe internal IMcGroup* GetImpObj()
		{
			// The pointer is fetched only while the field is null; after mcs_reset nulls it, the
			// next call fetches it again through a new handle.
			if(m_pClass == null)
			{
				using(var _p_ = new McGroupHandle((IUnknown*)GetIntPtr()))
				{
					m_pClass = _p_.Pointer;
				}
			}
			return m_pClass;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override unsafe void mcs_reset(bool bCallFromDispose)
		{
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}
	}
}

internal partial class McGroupHandle : IDisposable
{
	public unsafe IMcGroup* Pointer;

	private void ReleaseOnFinalize()
	{
		Release();
	}

	public static unsafe implicit operator IMcGroup*(McGroupHandle handle)
	{
		return handle.Pointer;
	}

	protected virtual void Dispose(bool disposing)
	{
		Release();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
