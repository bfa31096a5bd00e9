/*
 * Database ray whose IMcRay pointer is fetched lazily through a RayWrapper and cached. mcs_reset
 * nulls the cache so the next access fetches it again.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices.StandardObjects;

public class DbRay : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcRay* m_pClass;

	internal unsafe IMcRay* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (RayWrapper obj = new RayWrapper((IUnknown*)GetIntPtr()))
			{
				m_pClass = obj.NativePointer;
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
