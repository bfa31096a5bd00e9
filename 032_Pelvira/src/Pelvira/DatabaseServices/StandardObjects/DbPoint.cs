/*
 * Database point that gets its IMcPoint pointer through a temporary PointWrapper on the first
 * GetImpObj call. It caches the pointer in m_pClass and forgets it in mcs_reset.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbPoint : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcPoint* m_pClass;

	internal unsafe IMcPoint* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (PointWrapper obj = new PointWrapper((IUnknown*)GetIntPtr()))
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
