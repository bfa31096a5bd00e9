/*
 * Database polyline that caches its IMcPolyline pointer after the first lookup and clears it in
 * mcs_reset. It can be created implicitly from a Polyline3d.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbPolyline : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcPolyline* m_pClass;

	internal unsafe IMcPolyline* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (PolylineWrapper obj = new PolylineWrapper((IUnknown*)GetIntPtr()))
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
	/// Each conversion creates a new DbPolyline and assigns the source through the Polyline
	/// property.
	/// </summary>
	public static implicit operator DbPolyline(Polyline3d obj)
	{
		DbPolyline dbPolyline = new DbPolyline();
		dbPolyline.Polyline = obj;
		return dbPolyline;
	}
}
