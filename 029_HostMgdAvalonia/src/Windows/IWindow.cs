using Avalonia.Controls;

namespace HostMgdAvalonia.Windows
{
    /// <summary>
    /// What Window delegates to: a native host window (NativeWindowWrapper) or an Avalonia window
    /// (AvaloniaWindowWrapper).
    /// </summary>
    internal interface IWindow
    {
        bool IsClosed();
        void Close();
        void Focus();
        System.Drawing.Point Location { get; set; }
        System.Drawing.Size Size { get; set; }
        string Text { get; set; }
        Window.State WindowState { get; set; }
        bool Visible { get; set; }
        System.IntPtr Handle { get; }
        WindowIcon Icon { get; set; }
    }
}
