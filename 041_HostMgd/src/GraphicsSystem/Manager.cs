/*
 * Exposes graphics-system entry points for models, views, viewports and display size, but every
 * member only writes a not-implemented trace through Logger.Report and then yields null, an empty
 * Size or nothing. The four events take handlers and drop them after the same trace, so
 * subscribers are never called. Callers have to treat each null as meaning that no model or view
 * is available.
 */
using System.Reflection;
using System.Drawing;
using System.Runtime.InteropServices;
using HostMgd.Internal.API;
using Teigha.GraphicsSystem;
using Teigha.GraphicsInterface;
using Teigha.DatabaseServices;

namespace HostMgd.GraphicsSystem;

/// <summary>
/// Class representing the HostMgd Gs Manager.
/// </summary>
public class Manager
{
	public Model CreateAutoCADModel()
	{
		// GetCurrentMethod().Name gives the name of the running member, so the trace reads
		// CreateAutoCADModel, and the null result means no model exists.
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return null;
	}

	public View CreateAutoCADView(Drawable drawable)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return null;
	}

	public View CreateAutoCADViewport(ViewportTableRecord vp)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return null;
	}

	public Size DisplaySize
	{
		get
		{
			// In a getter the running method is the accessor, so the trace names get_DisplaySize,
			// and the size returned is 0 by 0.
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return new Size();
		}
	}

	public Model GetGsModel([MarshalAs(UnmanagedType.U4)] TransientDrawingMode mode, int subDrawingMode, int viewportNumber)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return null;
	}

	public void SetViewFromViewport(View view, int viewportNumber)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
	}

	/// <summary>
	/// None of the three overloads uses its flags or applies the view; each one only traces.
	/// </summary>
	public void SetViewportFromView(int viewportNumber, View view, [MarshalAs(UnmanagedType.U1)] bool syncRequired)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
	}

	public void SetViewportFromView(int viewportNumber, View view, [MarshalAs(UnmanagedType.U1)] bool regenRequired, [MarshalAs(UnmanagedType.U1)] bool rescaleRequired, [MarshalAs(UnmanagedType.U1)] bool syncRequired)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
	}

	public void SetViewportFromView(int viewportNumber, View view)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
	}

	/// <summary>
	/// createIfNone has no effect, because the result is null either way.
	/// </summary>
	public View GetGsView(int viewportNumber, [MarshalAs(UnmanagedType.U1)] bool createIfNone)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return null;
	}

	public event ConfigWasModifiedEventHandler ConfigWasModified
	{
		// The handler is dropped after tracing add_ConfigWasModified, so subscribing never leads
		// to a call, and removing traces remove_ConfigWasModified.
		add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
		remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
	}

	public event Teigha.GraphicsSystem.GsToBeUnloadedEventHandler GsToBeUnloaded
	{
		add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
		remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
	}

	public event ViewToBeDestroyedEventHandler ViewToBeDestroyed
	{
		add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
		remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
	}

	public event ViewWasCreatedEventHandler ViewWasCreated
	{
		add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
		remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
	}
}
