/*
 * Wraps an undo point whose IMcUndoPoint pointer is resolved lazily and cached until mcs_reset. On
 * disposal it stops the undo point, but only when disposal runs on the thread stored in
 * m_dwOwnerThreadId.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices;

public partial class McUndoPoint : McObject
{
	[NonSerialized]
	internal unsafe IMcUndoPoint* m_pClass;

	internal unsafe IMcUndoPoint* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (UndoPointWrapper obj = new UndoPointWrapper((IUnknown*)GetIntPtr()))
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
	/// Stop is skipped on any other thread. GC.KeepAlive keeps this object reachable until the
	/// thread check and Stop have finished.
	/// </summary>
	private void StopOnOwnerThread()
	{
		if (Module1.GetCurrentThreadId() == m_dwOwnerThreadId)
		{
			Stop();
		}
		GC.KeepAlive(this);
	}

	private void ReleaseUndoPoint()
	{
		StopOnOwnerThread();
	}

	/// <summary>
	/// Both branches reach StopOnOwnerThread and then call base.Dispose in a finally block, so the
	/// base cleanup still runs if Stop throws.
	/// </summary>
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				ReleaseUndoPoint();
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
				StopOnOwnerThread();
			}
			finally
			{
				base.Dispose(false);
			}
		}
	}
}
