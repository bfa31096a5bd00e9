/*
 * PolylineBasedEntity is a McCdEntity whose typed IMcPolylineBasedEntity pointer is fetched on
 * first use through a PolylineBasedEntityHandle. The pointer is cached in m_pClass and cleared by
 * mcs_reset, so a later GetImpObj fetches it again.
 */
using System;

using McEntityHandle = System.Int64; // handle данного
using McObjectId = System.Int64; // objectId данного

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.Symbols
{
	public class PolylineBasedEntity : McCdEntity
	{
		[NonSerialized]
		unsafe internal IMcPolylineBasedEntity* m_pClass;

		unsafe internal IMcPolylineBasedEntity* GetImpObj()
		{
			if(m_pClass == null)
			{
				using(var _p_ = new PolylineBasedEntityHandle((IUnknown*)GetIntPtr()))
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

internal partial class PolylineBasedEntityHandle : IDisposable
{
	public unsafe IMcPolylineBasedEntity* Pointer;

	private void ReleaseOnFinalize()
	{
		Release();
	}

	public static unsafe implicit operator IMcPolylineBasedEntity*(PolylineBasedEntityHandle handle)
	{
		return handle.Pointer;
	}

	protected virtual void Dispose(bool disposing)
	{
		Release();
	}

	/// <summary>
	/// Calls Release through Dispose(bool), then tells the runtime not to call a finalizer for this
	/// handle.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
