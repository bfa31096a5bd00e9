/*
 * Public window facade whose behaviour comes from one IWindow implementation chosen by
 * constructor: a host-native window gets NativeWindowWrapper, and an Avalonia window gets
 * AvaloniaWindowWrapper. Every member forwards unchanged, so closed-state checks and empty return
 * values come from the wrapper.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Platform;
using System.Drawing;

namespace HostMgdAvalonia.Windows
{
    public class Window
    {
        /// <summary>
        /// The wrappers convert this enum to and from their window state types through int, so
        /// these numeric values carry the mapping.
        /// </summary>
        public enum State
        {
            Normal = 0,
            Minimized = 1,
            Maximized = 2
        }

        /// <summary>
        /// Fixed at construction; the wrapper kind never changes for the life of the object.
        /// </summary>
        private readonly IWindow _impl;

        internal Window(global::HostMgd.Windows.WindowAvalonia nativeWindow)
        {
            _impl = new NativeWindowWrapper(nativeWindow);
        }

        public Window(Avalonia.Controls.Window avaloniaWindow)
        {
            _impl = new AvaloniaWindowWrapper(avaloniaWindow);
        }

        internal bool IsClosed() => _impl.IsClosed();

        public void Close() => _impl.Close();

        public void Focus() => _impl.Focus();

        #region Properties delegation

        public System.Drawing.Point Location
        {
            get => _impl.Location;
            set => _impl.Location = value;
        }

        public System.Drawing.Size Size
        {
            get => _impl.Size;
            set => _impl.Size = value;
        }

        public string Text
        {
            get => _impl.Text;
            set => _impl.Text = value;
        }

        public State WindowState
        {
            get => _impl.WindowState;
            set => _impl.WindowState = value;
        }

        public bool Visible
        {
            get => _impl.Visible;
            set => _impl.Visible = value;
        }

        public System.IntPtr Handle => _impl.Handle;

        public WindowIcon Icon
        {
            get => _impl.Icon;
            set => _impl.Icon = value;
        }
        #endregion
    }
}
