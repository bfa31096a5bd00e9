/*
 * Database spline that derives and caches its IMcSpline pointer on first use. A NurbCurve3d
 * converts implicitly into it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbSpline : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcSpline* m_pClass;

	internal unsafe IMcSpline* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (SplineWrapper obj = new SplineWrapper((IUnknown*)GetIntPtr()))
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

	/// <summary>
	/// Each conversion creates a separate DbSpline and assigns the curve through the Spline
	/// property.
	/// </summary>
	public static implicit operator DbSpline(NurbCurve3d obj)
	{
		DbSpline dbSpline = new DbSpline();
		dbSpline.Spline = obj;
		return dbSpline;
	}
}
