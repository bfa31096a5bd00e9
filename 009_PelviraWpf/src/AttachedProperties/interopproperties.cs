/*
 * Attaches a window-procedure hook to an element's HwndSource that answers WM_GETDLGCODE with the
 * DLGCODE flags from the WinDlgCodes attached property, which tells Windows which keyboard input
 * the window wants. A GetDlgCodeHook instance owns the hook for one element. It hooks on Loaded,
 * or at once if the element is already loaded, and unhooks on Unloaded. It then re-arms Loaded so
 * the hook returns after a reload.
 */
using Renlelia.Native.Windows;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pelvira.Wpf.AttachedProperties
{
    public static class InteropProperties
    {
        //WinDlgCodes
        private class GetDlgCodeHook
        {
            public DLGCODE DlgCodes { get; set; }
            public void SetupFor(FrameworkElement element)
            {
                if (element != null)
                {
                    if (element.IsLoaded == false)
                        element.Loaded += HookToHwndSource;
                    else
                        HookToHwndSourceOf(element);

                    // Unload removes the hook and detaches this handler. A later Loaded attaches
                    // the hook again.
                    element.Unloaded += UnhookFromHwndSource;
                }
            }

            /// <summary>
            /// Claims only WM_GETDLGCODE by setting handled; other messages leave handled false, so
            /// WPF processes them as usual.
            /// </summary>
            IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
            {
                if (msg == WM.GETDLGCODE)
                {
                    handled = true;
                    return (IntPtr)DlgCodes;
                }
                return IntPtr.Zero;
            }

            private void HookToHwndSource(object sender, RoutedEventArgs e)
            {
                FrameworkElement element = sender as FrameworkElement;
                if (element != null)
                {
                    HookToHwndSourceOf(element);

                    // Loaded is dropped once hooked, and Unloaded is removed then added so it
                    // stays attached once whether or not SetupFor already attached it.
                    element.Loaded -= HookToHwndSource;
                    element.Unloaded -= UnhookFromHwndSource;
                    element.Unloaded += UnhookFromHwndSource;
                }
            }

            private void UnhookFromHwndSource(object sender, RoutedEventArgs e)
            {
                FrameworkElement element = sender as FrameworkElement;
                if (element != null)
                {
                    UnhookFromHwndSourceOf(element);

                    element.Unloaded -= UnhookFromHwndSource;
                    // Re-arms Loaded so a later load hooks the element's HwndSource again.
                    element.Loaded += HookToHwndSource;
                }
            }

            private void HookToHwndSourceOf(Visual visual)
            {
                if (visual != null)
                {
                    // No hook is added when the visual has no HwndSource, for example while it is
                    // not connected to a window.
                    HwndSource source = PresentationSource.FromVisual(visual) as HwndSource;
                    if (source != null)
                        source.AddHook(WndProc);
                }
            }
            private void UnhookFromHwndSourceOf(Visual visual)
            {
                if (visual != null)
                {
                    HwndSource source = PresentationSource.FromVisual(visual) as HwndSource;
                    if (source != null)
                        source.RemoveHook(WndProc);
                }
            }

        }

        public static DependencyProperty WinDlgCodesProperty =
            DependencyProperty.RegisterAttached(
              "WinDlgCodes", typeof(DLGCODE), typeof(InteropProperties),
              new UIPropertyMetadata(DLGCODE.None, WinDlgCodesChanged));

        public static void SetWinDlgCodes(DependencyObject target, DLGCODE value)
        {
            target.SetValue(WinDlgCodesProperty, value);
        }

        public static DLGCODE GetWinDlgCodes(DependencyObject target)
        {
            return (DLGCODE)target.GetValue(WinDlgCodesProperty);
        }

        private static void WinDlgCodesChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var uie = target as FrameworkElement;
            if (uie != null)
            {
                DLGCODE oldValue = e.OldValue is DLGCODE ? (DLGCODE)e.OldValue : DLGCODE.None;
                DLGCODE newValue = e.NewValue is DLGCODE ? (DLGCODE)e.NewValue : DLGCODE.None;

                // A hook is created only on a change away from None; it keeps the DlgCodes it was
                // built with, so later changes to the property do not reach it.
                if (oldValue == DLGCODE.None && newValue != oldValue)
                    new GetDlgCodeHook() { DlgCodes = newValue }.SetupFor(uie);
            }
        }
    }
}
