/*
 * Database text object whose IMcText pointer is resolved lazily and cached until mcs_reset. A
 * TextGeom converts implicitly into a new DbText.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class DbText : DbGeometry
{
	[NonSerialized]
	internal unsafe IMcText* m_pClass;

	internal unsafe IMcText* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (TextWrapper obj = new TextWrapper((IUnknown*)GetIntPtr()))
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
	/// Each conversion allocates a new DbText and sets its Text property from the geometry.
	/// </summary>
	public static implicit operator DbText(TextGeom obj)
	{
		DbText dbText = new DbText();
		dbText.Text = obj;
		return dbText;
	}
}
