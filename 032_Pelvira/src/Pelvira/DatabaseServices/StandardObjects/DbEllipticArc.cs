/*
 * Database elliptic arc whose IMcEllipticArc pointer is derived lazily and cached until mcs_reset.
 * An EllipArc3d converts implicitly into a new instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbEllipticArc : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcEllipticArc* m_pClass;

	internal unsafe IMcEllipticArc* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (EllipticArcWrapper obj = new EllipticArcWrapper((IUnknown*)GetIntPtr()))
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
	/// Each conversion builds a fresh DbEllipticArc and stores the geometry through the EllipArc
	/// property, so repeated conversions of one value yield separate objects.
	/// </summary>
	public static implicit operator DbEllipticArc(EllipArc3d obj)
	{
		DbEllipticArc dbEllipticArc = new DbEllipticArc();
		dbEllipticArc.EllipArc = obj;
		return dbEllipticArc;
	}
}
