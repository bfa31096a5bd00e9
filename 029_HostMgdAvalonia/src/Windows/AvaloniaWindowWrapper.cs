/*
 * Adapts an Avalonia window to the IWindow contract used by the Window facade, translating between
 * System.Drawing points and sizes and Avalonia pixel and layout units. Closed state is a flag set
 * either by the window's own Closed event or by Close, and a null window is treated as already
 * closed. Every member checks that state first and then does nothing or returns an empty value:
 * Point.Empty, Size.Empty, an empty string, Normal, false, null or IntPtr.Zero. Focus combines
 * Avalonia activation with Win32 activation calls on the platform handle.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Platform;
using Avalonia.Layout;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using HostMgdAvalonia.Utils;

namespace HostMgdAvalonia.Windows
{
    internal class AvaloniaWindowWrapper : IWindow
    {
        private const int GWL_HWNDPARENT = -8;
        private const uint SWP_NOSIZE = 1;
        private const uint SWP_NOMOVE = 2;
        private const uint SWP_SHOWWINDOW = 0x40;
        private const uint SWP_HIDEWINDOW = 0x80;
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private readonly Avalonia.Controls.Window _window;
        private IntPtr _parentHwnd;
        private bool _isVisible;
        /// <summary>
        /// Set by the Closed handler or by Close; once true it is never reset, so the wrapper stops
        /// acting on the window for good.
        /// </summary>
        private bool _isClosed;

        public AvaloniaWindowWrapper(Avalonia.Controls.Window window)
        {
            _window = window;
            
            if (_window != null)
            {
                // Visibility is captured once here. Visible reads the window's live state.
                _isVisible = _window.IsVisible;
                // Catches closes that do not go through Close, so later calls stop touching the
                // window.
                _window.Closed += (s, e) => _isClosed = true;
            }
        }

        #region Native methods

        [DllImport("user32", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "SetActiveWindow")]
        private static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "SetWindowLongPtrW")]
        private static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
            int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll", EntryPoint = "GetParent")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex);

        #endregion

        #region IWindow Implementation

        public void Close()
        {
            if (IsClosed())
                return;

            _window.Close();
            // Set directly as well, so the closed state does not depend on the Closed event having
            // been raised.
            _isClosed = true;
        }

        public void Focus()
        {
            if (IsClosed())
                return;

            // Avalonia activation and keyboard focus come first, then the Win32 calls act on the
            // native handle; when no platform handle is available, Handle yields IntPtr.Zero and
            // those two calls receive it.
            _window.Activate();
            _window.Focus();
            SetActiveWindow(Handle);
            SetForegroundWindow(Handle);
        }

        public bool IsClosed()
        {
            return _isClosed || _window == null;
        }

        public System.Drawing.Point Location
        {
            get
            {
                if (IsClosed())
                    return System.Drawing.Point.Empty;

                return new System.Drawing.Point(_window.Position.X, _window.Position.Y);
            }
            set
            {
                if (IsClosed())
                    return;

                _window.Position = new PixelPoint(value.X, value.Y);
            }
        }

        public System.Drawing.Size Size
        {
            get
            {
                if (IsClosed())
                    return System.Drawing.Size.Empty;

                // Reports the client area with fractional layout units truncated: a ClientSize of
                // 300.7 by 200.2 gives 300 by 200.
                return new System.Drawing.Size(
                    (int)_window.ClientSize.Width,
                    (int)_window.ClientSize.Height);
            }
            set
            {
                if (IsClosed())
                    return;

                // Writes the requested layout Width and Height rather than ClientSize.
                _window.Width = value.Width;
                _window.Height = value.Height;
            }
        }

        public string Text
        {
            get
            {
                if (IsClosed())
                    return string.Empty;

                return _window.Title;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.Title = value;
            }
        }

        public Window.State WindowState
        {
            get
            {
                if (IsClosed())
                    return Window.State.Normal;

                // Converted through int, so this depends on Window.State's 0, 1 and 2 matching
                // Avalonia's Normal, Minimized and Maximized values.
                return (Window.State)(int)_window.WindowState;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.WindowState = (Avalonia.Controls.WindowState)(int)value;
            }
        }

        public bool Visible
        {
            get
            {
                if (IsClosed())
                    return false;

                return _window.IsVisible;
            }
            set
            {
                if (IsClosed())
                    return;

                _window.IsVisible = _isVisible = value;
            }
        }

        public WindowIcon Icon
        {
            get
            {
                if (IsClosed())
                    return null;

                return _window.Icon;
            }
            set
            {
                if (IsClosed())
                    return;

                try
                {
                    _window.Icon = value;
                }
                catch (Exception ex)
                {
                    // A failed icon assignment is logged to the active document's editor and the
                    // icon is cleared instead of rethrowing.
                    Logger.WriteMessage(ex.ToString());
                    _window.Icon = null;
                }
            }
        }

        public IntPtr Handle
        {
            get
            {
                if (IsClosed())
                    return IntPtr.Zero;

                var handle = _window.TryGetPlatformHandle();
                // A null platform handle maps to IntPtr.Zero, the same value returned after close.
                return handle?.Handle ?? IntPtr.Zero;
            }
        }

        #endregion
    }
}
