/*
 * Helpers for WPF windows that work through the native window handle or the current user's
 * registry hive. SaveParameters writes the chosen position, size and state values as strings under
 * one subkey per window type. LoadParameters reads them back and keeps any value that is missing
 * or unreadable; both do nothing for None. The handle-based helpers read
 * WindowInteropHelper.Handle, which is zero until the native window exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;

namespace Pelvira.Wpf.Extensions {
    /// <summary>
    /// Window helpers: the native handle, the caption buttons and the saved size and position.
    /// </summary>
    public static class WindowExtensions {
        /// <summary>
        /// Base path under HKEY_CURRENT_USER; the window's full type name is appended, so all
        /// instances of one window class share a subkey.
        /// </summary>
        private const string ParametersKey = @"Software\talveria\Windows\";

        /// <summary>The native window of a WPF window.</summary>
        public static System.Windows.Forms.IWin32Window GetWin32Window(this Window window) {
            // The handle is read once, so a wrapper made before the native window exists holds
            // zero.
            return new Win32Window(new WindowInteropHelper(window).Handle);
        }

        /// <summary>Removes the minimize and maximize buttons from the caption of the window.</summary>
        public static void RemoveMaxMinButtons(this Window window) {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
                return;
            const int GWL_STYLE = -16, WS_MAXIMIZEBOX = 0x10000, WS_MINIMIZEBOX = 0x20000;
            // Reads the current style and clears only the two caption-button bits, e.g. 0x16CF0000
            // becomes 0x16CC0000.
            SetWindowLong(handle, GWL_STYLE, GetWindowLong(handle, GWL_STYLE) & ~(WS_MAXIMIZEBOX | WS_MINIMIZEBOX));
        }

        /// <summary>Saves the chosen values of the window's position and size under its type name.</summary>
        public static void SaveParameters(this Window window, WindowPersistedParameters parameters) {
            if (parameters == WindowPersistedParameters.None)
                return;
            // CreateSubKey opens the subkey for writing, creating it if absent.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ParametersKey + window.GetType().FullName)) {
                // Invariant-culture text parses the same under any regional setting, e.g. 1024.5
                // is never written as "1024,5".
                if (parameters.HasFlag(WindowPersistedParameters.X)) key.SetValue("X", window.Left.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (parameters.HasFlag(WindowPersistedParameters.Y)) key.SetValue("Y", window.Top.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (parameters.HasFlag(WindowPersistedParameters.Width)) key.SetValue("Width", window.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (parameters.HasFlag(WindowPersistedParameters.Height)) key.SetValue("Height", window.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (parameters.HasFlag(WindowPersistedParameters.WindowState)) key.SetValue("WindowState", window.WindowState.ToString());
            }
        }

        /// <summary>Restores the chosen values that SaveParameters saved for the window's type.</summary>
        public static void LoadParameters(this Window window, WindowPersistedParameters parameters) {
            if (parameters == WindowPersistedParameters.None)
                return;
            // Null when nothing was ever saved for this type; the window then keeps its values.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ParametersKey + window.GetType().FullName)) {
                if (key == null)
                    return;
                // A missing or non-string value gives null, which TryParse rejects, so the current
                // value stays.
                double Read(string name, double current) =>
                    double.TryParse(key.GetValue(name) as string, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : current;
                if (parameters.HasFlag(WindowPersistedParameters.X)) window.Left = Read("X", window.Left);
                if (parameters.HasFlag(WindowPersistedParameters.Y)) window.Top = Read("Y", window.Top);
                if (parameters.HasFlag(WindowPersistedParameters.Width)) window.Width = Read("Width", window.Width);
                if (parameters.HasFlag(WindowPersistedParameters.Height)) window.Height = Read("Height", window.Height);
                // The state is stored by enum name, e.g. "Maximized", and parsed back by name.
                if (parameters.HasFlag(WindowPersistedParameters.WindowState) && Enum.TryParse(key.GetValue("WindowState") as string, out WindowState state)) window.WindowState = state;
            }
        }

        /// <summary>Makes the window owned by a native window (the application's main window).</summary>
        public static void SetWin32Owner(this Window window, IntPtr owner) {
            new WindowInteropHelper(window).Owner = owner;
        }

        /// <summary>
        /// Minimal IWin32Window for WinForms calls that need an owner, holding the handle given at
        /// creation.
        /// </summary>
        private sealed class Win32Window : System.Windows.Forms.IWin32Window {
            public Win32Window(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
