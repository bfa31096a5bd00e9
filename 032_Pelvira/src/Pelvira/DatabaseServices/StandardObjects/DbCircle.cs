/*
 * Database circle whose IMcCircle pointer is looked up on demand and cached. A CircArc3d converts
 * implicitly into a new DbCircle by assigning it to the Arc property.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbCircle : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcCircle* m_pClass;

	internal unsafe IMcCircle* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (CircleWrapper obj = new CircleWrapper((IUnknown*)GetIntPtr()))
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

	public static implicit operator DbCircle(CircArc3d obj)
	{
		DbCircle dbCircle = new DbCircle();
		dbCircle.Arc = obj;
		return dbCircle;
	}
}
