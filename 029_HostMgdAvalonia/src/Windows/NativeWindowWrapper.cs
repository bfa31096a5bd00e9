/*
 * Adapts a host-native Avalonia window object to the IWindow contract, forwarding position, size,
 * title, state, visibility and handle to it. A local flag plus a null window define the closed
 * state; every member checks it first and then does nothing or returns an empty value. The icon is
 * not supported here: it always reads as null and ignores assignments.
 */
using Avalonia.Controls;
using Teigha.Runtime;

namespace HostMgdAvalonia.Windows
{
    internal class NativeWindowWrapper : IWindow
    {
        private readonly global::HostMgd.Windows.WindowAvalonia _window;
        /// <summary>
        /// Set only by Close in this class; no native close event is observed.
        /// </summary>
        private bool _isClosed;

        public NativeWindowWrapper(global::HostMgd.Windows.WindowAvalonia window)
        {
            _window = window;
        }

        public bool IsClosed()
        {
            return _isClosed || _window == null;
        }

        public void Close()
        {
            if (IsClosed())
                return;

            // The flag is set before the native Close, so any call made while that close is
            // running already sees the wrapper as closed and returns early.
            _isClosed = true;
            _window.Close();
        }

        public void Focus()
        {
            if (IsClosed())
                return;

            _window.Focus();
        }

        public System.Drawing.Point Location
        {
            get
            {
                if (IsClosed())
                    return System.Drawing.Point.Empty;

                return (System.Drawing.Point)_window.Location;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.Location = value;
            }
        }

        public System.Drawing.Size Size
        {
            get
            {
                if (IsClosed())
                    return System.Drawing.Size.Empty;

                return (System.Drawing.Size)_window.Size;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.Size = value;
            }
        }

        public string Text
        {
            get
            {
                if (IsClosed())
                    return string.Empty;

                return _window.Text;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.Text = value;
            }
        }

        public Window.State WindowState
        {
            get
            {
                if (IsClosed())
                    return (Window.State)Window.State.Normal;

                // Both directions convert through int, so Window.State's 0, 1 and 2 carry the
                // mapping to the native State enum.
                return (Window.State)(int)_window.WindowState;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.WindowState = (global::HostMgd.Windows.WindowAvalonia.State)(int)value;
            }
        }

        public bool Visible
        {
            get
            {
                if (IsClosed())
                    return false;

                return _window.Visible;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.Visible = value;
            }
        }

        public System.IntPtr Handle
        {
            get
            {
                if (IsClosed())
                    return System.IntPtr.Zero;

                // Returned as the native window gives it, with no null-handle check here.
                return _window.Handle;
            }
        }

        public WindowIcon Icon
        {
            get => null;
            set { }
        }
    }
}
