using System;
using System.Runtime.InteropServices;
using System.Windows;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;

namespace Pelvira.Wpf.Extensions
{
    /// <summary>
    /// Extends <see cref="UIElement"/> class.
    /// </summary>
    public static class UIElementExtensions
    {
        #region UIElementExtensions Members
        /// <summary>
        /// Determines handle of the WPF window in which shows provided UI element.
        /// </summary>
        /// <param name="element">UI element in the WPF window.</param>
        /// <returns>Native window handle of the WPF window.</returns>
        public static IntPtr GetParentWindowHandle(this UIElement element)
        {
            // Проверяем, что объект - это окно.
            var window = element as Window;
            // Проверяем, если запрашивали дочерний объект.
            if (window == null && element != null)
                window = element.FindVisualParent<Window>();
            // Если родитель окно, то
            if (window != null)
            {
                // Получаем окно.
                var win32Wnd = window.GetWin32Window();
                // This returns the native handle of the window that contains the element.
                return win32Wnd.Handle;
            }
            // Пытаемся получить окно непосредственно, для ветки XBAP
            var source = PresentationSource.FromVisual(element) as System.Windows.Interop.HwndSource;
            // The element is not hosted in a Window, so the owner of its presentation source's
            // window is used instead.
            if (source != null)
            {
                // В случае, если окно XBAP, оно не должно быть оконным, т.е. иметь 
                // стиль WS_CHILD, иначе это отцовское окно не активируется и не получит фокус ввода
                var ownerHandle = GetAncestor(source.Handle, 2);
                // If that ancestor window has the WS_CHILD style (0x40000000 under GWL_STYLE -16),
                // zero is returned instead.
                if (ownerHandle != System.IntPtr.Zero && (((IntPtr.Size == 8 ? GetWindowLongPtr(ownerHandle, -16) : GetWindowLong(ownerHandle, -16)) & 0x40000000L) != 0L))
                    return System.IntPtr.Zero;
                return ownerHandle;
            }

            return System.IntPtr.Zero;
        } // UIElementExtensions::GetParentWindowHandle

        /// <summary>
        /// Hides specified WPF window and activate main window.
        /// </summary>
        /// <param name="element">UI element in the specified WPF window.</param>
        public static bool HideWindow(this UIElement element)
        {
            // Проверяем, что объект не основное окно.
            var handle = GetParentWindowHandle(element);
            // The check short-circuits, so the main window and elements with no window are never
            // passed to LockMainWindow.
            return (handle != IntPtr.Zero) &&
                (handle != McContext.MainWindowHandle) &&
                McNativeGate.LockMainWindow(handle, false);
        } // UIElementExtensions::HideWindow

        /// <summary>
        /// Shows specified WPF window and disable main window. By default disables main Window.
        /// </summary>
        /// <param name="element">UI element in the specified WPF window.</param>
        public static bool ShowWindow(this UIElement element)
        {
            return element.ShowWindow(false);
        } // UIElementExtensions::ShowWindow

        /// <summary>
        /// Shows specified WPF window and disable main window. By default disables main Window.
        /// </summary>
        /// <param name="element">UI element in the specified WPF window.</param>
        /// <param name="keepMainWindowEnabled">Keeps the main window active and visual.</param>
        public static bool ShowWindow(this UIElement element, bool keepMainWindowEnabled)
        {
            // Проверяем, что объект не основное окно.
            var handle = GetParentWindowHandle(element);
            if (handle != IntPtr.Zero &&
                handle != McContext.MainWindowHandle)
            {
                // Calling LockMainWindow with true disables the main window. The optional
                // re-enable below runs afterwards, so it wins.
                var result = McNativeGate.LockMainWindow(handle, true);
                // При необходимости оставляем основное окно активным.
                if (keepMainWindowEnabled)
                    EnableWindow(McContext.MainWindowHandle, true);
                return result;
            }
            return false;
        } // UIElementExtensions::ShowWindow

        [DllImport("user32.dll")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, UInt32 gaFlags);

        [DllImport("user32.dll")]
        private static extern Int64 GetWindowLongPtr(IntPtr hWnd, Int32 nIndex);

        [DllImport("user32.dll")]
        private static extern Int32 GetWindowLong(IntPtr hWnd, Int32 nIndex);
        #endregion
    } // UIElementExtensions
} // Pelvira.Wpf.Extensions
