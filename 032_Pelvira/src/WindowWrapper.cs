using System;
using System.Windows.Forms;

/// <summary>A native window handle handed to managed code as a WinForms owner window.</summary>
internal sealed class WindowWrapper : IWin32Window
{
    public WindowWrapper(IntPtr handle) { Handle = handle; }
    public WindowWrapper(long handle) : this(new IntPtr(handle)) { }
    public unsafe WindowWrapper(HWND__* handle) : this((IntPtr)handle) { }
    public IntPtr Handle { get; }
}
