/*
 * Declares Win32 window style constants and platform invoke signatures from kernel32 and user32.
 * They cover loading modules, reading their resources, and working with windows and messages. The
 * class holds no state, and each call goes straight to the native function.
 */
using System.Runtime.InteropServices;

namespace VelveNix.Helpers
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Each style value is a single-bit flag meant to be combined with bitwise OR.
        /// WS_EX_TOPMOST is an extended style and belongs in the extended-style argument, not with
        /// the others.
        /// </summary>
        public const int WS_CHILD = 1073741824;

        public const int WS_VISIBLE = 268435456;

        public const int WS_CLIPCHILDREN = 33554432;

        public const int WS_CLIPSIBLINGS = 67108864;

        public const int WS_EX_TOPMOST = 8;

        /// <summary>
        /// Native enumeration continues while the callback returns true and stops when it returns
        /// false.
        /// </summary>
        internal delegate bool EnumResNameProc(IntPtr hModule, IntPtr lpszType, IntPtr lpszName, IntPtr lParam);

        internal delegate bool WindowEnumProc(IntPtr hwnd, IntPtr lparam);

        #region ResourceLoader methods

        /// <summary>
        /// SetLastError lets callers read the failure code with Marshal.GetLastWin32Error right
        /// after a failing call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr FindResource(IntPtr hModule, string lpName, uint lpType);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint SizeofResource(IntPtr hModule, IntPtr hResInfo);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);

        [DllImport("kernel32.dll")]
        internal static extern IntPtr LockResource(IntPtr hResData);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool EnumResourceNames(IntPtr hModule, int lpszType, EnumResNameProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// Calls the same native function as FindResource, but name and type are passed as pointers
        /// so integer resource IDs can be given instead of strings.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "FindResource")]
        internal static extern IntPtr FindResource2
        (
          IntPtr hModule,
          IntPtr lpName,
          IntPtr lpType
        );

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr LoadBitmap(IntPtr hInstance, int resourceId);

        #endregion

        #region Import methods for windows

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        internal static extern bool EnumChildWindows(IntPtr hwnd, WindowEnumProc func, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool BringWindowToTop(IntPtr hWnd);

        #endregion
    }
}
