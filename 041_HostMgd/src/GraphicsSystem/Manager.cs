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
	/// <summary>
	/// Every member of this manager records its use and returns null, an empty size, or nothing.
	/// </summary>
	public Model CreateAutoCADModel()
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
		return null;
	}

	public View CreateAutoCADView(Drawable drawable)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
		return null;
	}

	public View CreateAutoCADViewport(ViewportTableRecord vp)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
		return null;
	}

	/// <summary>
	/// Returns a zero size, not the real display size.
	/// </summary>
	public Size DisplaySize
	{
		get
		{
			Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
			return new Size();
		}
	}

	public Model GetGsModel([MarshalAs(UnmanagedType.U4)] TransientDrawingMode mode, int subDrawingMode, int viewportNumber)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
		return null;
	}

	public void SetViewFromViewport(View view, int viewportNumber)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
	}

	public void SetViewportFromView(int viewportNumber, View view, [MarshalAs(UnmanagedType.U1)] bool syncRequired)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
	}

	public void SetViewportFromView(int viewportNumber, View view, [MarshalAs(UnmanagedType.U1)] bool regenRequired, [MarshalAs(UnmanagedType.U1)] bool rescaleRequired, [MarshalAs(UnmanagedType.U1)] bool syncRequired)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
	}

	public void SetViewportFromView(int viewportNumber, View view)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
	}

	public View GetGsView(int viewportNumber, [MarshalAs(UnmanagedType.U1)] bool createIfNone)
	{
		Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
		return null;
	}

	/// <summary>
	/// Handlers passed to add are not stored, so subscribers of these events are never called.
	/// </summary>
	public event ConfigWasModifiedEventHandler ConfigWasModified
	{
		add { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
		remove { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
	}

	public event Teigha.GraphicsSystem.GsToBeUnloadedEventHandler GsToBeUnloaded
	{
		add { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
		remove { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
	}

	public event ViewToBeDestroyedEventHandler ViewToBeDestroyed
	{
		add { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
		remove { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
	}

	public event ViewWasCreatedEventHandler ViewWasCreated
	{
		add { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
		remove { Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255); }
	}
}
