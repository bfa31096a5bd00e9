/*
 * Database circular arc that resolves and caches its IMcArc pointer on the first GetImpObj call.
 * It can also be created implicitly from a CircArc3d value.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbCircArc : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcArc* m_pClass;

	internal unsafe IMcArc* GetImpObj()
	{
		if (m_pClass == null)
		{
			// Only the pointer value copied into m_pClass outlives this block. The wrapper's
			// Dispose calls Release when the using block ends.
			using (ArcWrapper obj = new ArcWrapper((IUnknown*)GetIntPtr()))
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
	/// Each conversion allocates a new DbCircArc and hands the arc to it through the Arc property.
	/// </summary>
	public static implicit operator DbCircArc(CircArc3d obj)
	{
		DbCircArc dbCircArc = new DbCircArc();
		dbCircArc.Arc = obj;
		return dbCircArc;
	}
}
