using System;

namespace HostMgd.Windows;

public partial class Window
{
	/// <summary>Whether the window was last shown or hidden.</summary>
	internal bool m_visible;

	protected internal unsafe Window(HWND__* hWnd, bool autoDelete) : base((IntPtr)hWnd, autoDelete)
	{
	}

	/// <summary>The wrapped native window.</summary>
	public IntPtr Handle => UnmanagedObject;

	/// <summary>Closes the native window: the console host shows none, so there is nothing to close.</summary>
	public virtual void Close()
	{
	}
}
