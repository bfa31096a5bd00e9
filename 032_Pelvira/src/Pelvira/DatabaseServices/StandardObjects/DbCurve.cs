/*
 * Curve object derived from McObject. It fetches its IMcCurve pointer through a temporary
 * CurveWrapper on first use, keeps it in m_pClass, and drops that cache in mcs_reset.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbCurve : McObject
{
	[NonSerialized]
	internal unsafe IMcCurve* m_pClass;

	internal unsafe IMcCurve* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (CurveWrapper obj = new CurveWrapper((IUnknown*)GetIntPtr()))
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
