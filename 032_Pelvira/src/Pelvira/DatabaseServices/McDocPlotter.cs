/*
 * Exposes a document plotter object. Its typed IMcDocPlotter pointer is derived on the first
 * GetImpObj call from the generic object pointer and cached until mcs_reset clears it. On
 * disposal, the plotter's own cleanup step runs before the base class is disposed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices;

public class McDocPlotter : McObject
{
	[NonSerialized]
	internal unsafe IMcDocPlotter* m_pClass;

	internal unsafe IMcDocPlotter* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (DocPlotterWrapper obj = new DocPlotterWrapper((IUnknown*)GetIntPtr()))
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

	private void ReleasePlotter()
	{
	}

	private void DisposePlotter()
	{
		ReleasePlotter();
	}

	/// <summary>
	/// In both branches, base.Dispose runs inside a finally block. The base cleanup therefore still
	/// runs, with the same disposing flag, even if the plotter step throws.
	/// </summary>
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				DisposePlotter();
			}
			finally
			{
				base.Dispose(true);
			}
		}
		else
		{
			try
			{
				ReleasePlotter();
			}
			finally
			{
				base.Dispose(false);
			}
		}
	}
}
