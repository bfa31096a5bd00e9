/*
 * Wraps a native window held as DisposableWrapper's unmanaged object. Setters get a CWnd pointer
 * through GetWnd and pass it to Module1 calls, while the device-independent members only trace
 * not-implemented. WindowOnHandle starts from a raw HWND and overrides GetWnd to convert that
 * handle through Module1.bje, so the same setters serve both forms.
 */
using Teigha.Runtime;
using CLI;
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

public partial class Window : DisposableWrapper, IWin32Window
{
	internal virtual unsafe CWnd* GetWnd()
	{
		// In this base form, UnmanagedObject is read as the CWnd pointer itself.
		IntPtr umanagedObject = base.UnmanagedObject;
		return ((CWnd*)(void*)umanagedObject);
	}

	public virtual unsafe Size Size
	{
		// There is no getter, so a size set here cannot be read back.
		set
		{
			Module1.biu(GetWnd(), null, 0, 0, value.Width, value.Height, (0x14 | 0x2));
		}
	}


	public enum State
	{
		Normal = 0x0,
		Minimized = 0x1,
		Maximized = 0x2
	}


	public virtual unsafe bool Visible
	{
		get { return m_visible; }
		set
		{
			// Either value is sent as a show command to the native window and kept for the getter.
			m_visible = value;
			CWnd* WindowHandle = GetWnd();
			if (value)
			{
				Module1.bir(WindowHandle, 0x5);
			}
			else
			{
				Module1.bir(WindowHandle, 0);
			}
		}
	}


	public virtual unsafe State WindowState
	{
		// The console host never shows its windows, so they read as normal.
		get { return State.Normal; }
		set
		{
			CWnd* WindowHandle = GetWnd();
			// Any value other than Maximized or Minimized, including Normal and undefined casts,
			// takes the final branch.
			if (value == State.Maximized)
				Module1.bir(WindowHandle, 0x3);
			else if (value == State.Minimized)
				Module1.bir(WindowHandle, 0x6);
			else
				Module1.bir(WindowHandle, 0x1);
		}
	}

	public virtual System.Windows.Point DeviceIndependentLocation
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return new System.Windows.Point();
		}
		set
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}
	}

	public virtual System.Windows.Size DeviceIndependentSize
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return new System.Windows.Size();
		}
		set
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}
	}

	public static System.Windows.Vector GetDeviceIndependentScale(IntPtr hWnd)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return new System.Windows.Vector();
	}

	/// <summary>
	/// Deleting the unmanaged object is handed to Close.
	/// </summary>
	protected override void DeleteUnmanagedObject()
	{
		Close();
	}
}

internal class WindowOnHandle : Window
{
	public unsafe WindowOnHandle(HWND__* hWnd) : base(hWnd, true)
	{
		bool _success = false;
		try
		{
			// After this call no finalizer runs for the wrapper, so cleanup needs Dispose; if the
			// try block does not finish, the finally disposes the base at once.
			GC.SuppressFinalize(this);
			_success = true;
		}
		finally
		{
			if (!_success)
			{
				base.Dispose(true);
			}
		}
	}

	private void DisposeManaged()
	{
	}

	internal override unsafe CWnd* GetWnd()
	{
		IntPtr umanagedObject = base.UnmanagedObject;
		CWnd* cwnd = Module1.bje((HWND__*)(void*)umanagedObject);
		// Keeps the wrapper reachable until the handle has been read and converted.
		GC.KeepAlive(this);
		return cwnd;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// The finally makes the base disposal run even if the managed step throws.
			try
			{
				DisposeManaged();
			}
			finally
			{
				base.Dispose(true);
			}
		}
		else
		{
			base.Dispose(false);
		}
	}
}
