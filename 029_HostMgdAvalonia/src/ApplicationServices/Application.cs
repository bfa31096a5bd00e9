using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using HostMgdAvalonia.Styles;
using HostMgdAvalonia.Windows;
using Window = Avalonia.Controls.Window;
using System.Runtime.InteropServices;

namespace HostMgdAvalonia.ApplicationServices
{
    /// <summary>
    /// Static helpers that show Avalonia windows owned by a native window of the CAD application.
    /// They track open modal windows in a stack and enable or disable marked windows and the CAD
    /// main window to match.
    /// </summary>
    public sealed class Application
    {
        private const int GWL_HWNDPARENT = -8;
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        private const uint SWP_NOSIZE    = 0x0001;
        private const uint SWP_NOMOVE    = 0x0002;
        private const uint SWP_SHOWWINDOW = 0x0040;

        private const uint GW_OWNER = 4;

        /// <summary>
        /// Marks windows shown through this class. UpdateModalState can enable or disable a window
        /// only if it carries this property.
        /// </summary>
        private const string NCadAvaloniaPropName = "NCAD_AVALONIA_WINDOW";

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentProcessId();

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr SetProp(IntPtr hWnd, string lpString, IntPtr hData);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr GetProp(IntPtr hWnd, string lpString);

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// Handles of open modal windows shown here, newest on top. The top is the modal root that
        /// UpdateModalState keeps enabled. The lock guards only the stack; the native calls around
        /// it run outside it.
        /// </summary>
        private static readonly Stack<IntPtr> _modalStack = new Stack<IntPtr>();

        private static IntPtr GetAvaloniaHwnd(Window window)
        {
            // Zero when no platform handle is available or reading it throws. Callers treat zero
            // as "cannot attach".
            try
            {
                var handle = window.TryGetPlatformHandle();

                return handle?.Handle ?? IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        private static IntPtr GetNCadOwnerHwnd()
        {
            // The main window's UnmanagedObject is used as its native handle. Zero when there is
            // no main window.
            HostMgd.Windows.Window mainWindow = HostMgd.ApplicationServices.Application.MainWindow;

            if (mainWindow == null)
                return IntPtr.Zero;

            return mainWindow.UnmanagedObject;
        }

        /// <summary>
        /// EnumWindows visits top-level windows only. The result holds those of this process that
        /// carry the marker property. The callback returns true so enumeration continues.
        /// </summary>
        private static IReadOnlyList<IntPtr> EnumerateAvaloniaWindows()
        {
            var result = new List<IntPtr>();

            uint currentPid = GetCurrentProcessId();

            EnumWindows((h, p) =>
            {
                GetWindowThreadProcessId(h, out uint pid);
                if (pid != currentPid)
                    return true;

                IntPtr marker = GetProp(h, NCadAvaloniaPropName);
                if (marker == IntPtr.Zero)
                    return true;

                result.Add(h);
                return true;

            }, IntPtr.Zero);

            return result;
        }

        /// <summary>
        /// True when hwnd is root or root is among its owners. A zero handle always gives false.
        /// </summary>
        private static bool BelongsToModalRoot(IntPtr hwnd, IntPtr root)
        {
            if (hwnd == IntPtr.Zero || root == IntPtr.Zero)
                return false;

            if (hwnd == root)
                return true;

            IntPtr current = hwnd;

            // The owner chain is walked at most 32 steps, and anything deeper counts as not
            // belonging. Example: hwnd owned by X, X owned by root gives true on the second step.
            for (int i = 0; i < 32; i++)
            {
                current = GetWindow(current, GW_OWNER);

                if (current == IntPtr.Zero || !IsWindow(current))
                    return false;

                if (current == root)
                    return true;
            }

            return false;
        }

        private static void UpdateModalState()
        {
            IntPtr nCadOwner = GetNCadOwnerHwnd();

            var avaloniaWindows = EnumerateAvaloniaWindows();

            IntPtr modalRoot;

            lock (_modalStack)
            {
                // Dead handles are dropped only from the top, so the modal root is always a live
                // window. Dead entries lower down stay until they reach the top.
                while (_modalStack.Count > 0 && !IsWindow(_modalStack.Peek()))
                    _modalStack.Pop();

                if (_modalStack.Count == 0)
                {
                    foreach (var h in avaloniaWindows)
                    {
                        if (IsWindow(h))
                            EnableWindow(h, true);
                    }

                    if (IsWindow(nCadOwner))
                        EnableWindow(nCadOwner, true);

                    return;
                }

                modalRoot = _modalStack.Peek();
            }

            // While a modal window is open, only windows in its owner chain stay enabled: the
            // modal itself and the windows it owns, directly or through other windows. Every other
            // marked window, modal or modeless, is disabled, and so is the CAD main window.
            foreach (var h in avaloniaWindows)
            {
                if (!IsWindow(h))
                    continue;

                bool allow = BelongsToModalRoot(h, modalRoot);
                EnableWindow(h, allow);
            }

            if (IsWindow(nCadOwner))
                EnableWindow(nCadOwner, false);
        }

        /// <summary>
        /// Keeps the order of currentStack and drops the closing window, dead handles and every
        /// window that has closingRoot in its owner chain.
        /// </summary>
        private static List<IntPtr> GetModalStackAfterClose(
            IEnumerable<IntPtr> currentStack,
            IntPtr closingRoot)
        {
            return currentStack
                .Where(h => 
                {
                    if (h == closingRoot)
                        return false; // закрыто — убираем

                    if (!IsWindow(h))
                        return false; // уже удалено

                    if (BelongsToModalRoot(h, closingRoot))
                        return false; // child удаляем

                    return true;
                })
                .ToList();
        }

        private static void ActivateWindowSafe(IntPtr hWnd)
        {
            // IsWindow is false for zero as well, so a missing CAD main window makes this a no-op.
            if (!IsWindow(hWnd))
                return;

            SetForegroundWindow(hWnd);
            SetActiveWindow(hWnd);
        }

        /// <summary>
        /// The value only has to be nonzero, because GetProp returns zero for a missing property
        /// and that is how marked windows are found.
        /// </summary>
        private static void MarkAvaloniaWindow(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero || !IsWindow(hwnd))
                return;

            SetProp(hwnd, NCadAvaloniaPropName, new IntPtr(1));
        }

        private static void EnsureWindowCanBeShown(Window window, bool isModal)
        {
            // A visible window is rejected. This catches passing the owner instead of the window
            // to show.
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            if (window.IsVisible)
            {
                throw new InvalidOperationException(isModal ?
                    "A modal window can be shown only when it is currently not visible. Make sure you are passing the window that should be shown, not its owner." :
                    "A window can be shown only when it is currently not visible. Make sure you are passing the window that should be shown, not its owner.");
            }
        }

        private static bool? ShowModalOwned(IntPtr ownerHwnd, Window window)
        {
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            // Avalonia окно не должно попадать в taskbar как отдельное приложение
            window.ShowInTaskbar = false;
            StyleManager.ApplyStylesFromAssembly(window, StyleManager.GetCallingAssembly());

            // result is never assigned, so every ShowModalWindow overload returns null as soon as
            // the window is shown.
            bool? result = null;

            window.Show();

            IntPtr hwnd = GetAvaloniaHwnd(window);

            // If either handle is unusable, the window stays shown but unowned, unmarked and off
            // the modal stack, so nothing is disabled for it.
            if (hwnd == IntPtr.Zero || ownerHwnd == IntPtr.Zero || !IsWindow(ownerHwnd))
                return result;

            // The native handle is read only after Show, once the window exists. GWL_HWNDPARENT on
            // a top-level window sets its owner, not its parent. An owned window stays above its
            // owner and is hidden and minimized with it.
            MarkAvaloniaWindow(hwnd);

            // Делаем ownerHwnd физическим owner окна Avalonia
            SetWindowLongPtrW(hwnd, GWL_HWNDPARENT, ownerHwnd);

            lock (_modalStack)
            {
                _modalStack.Push(hwnd);
            }

            // Pushing before UpdateModalState makes this window the modal root, so it stays
            // enabled while its owner and the other marked windows are disabled.
            UpdateModalState();

            // Окно видимо наверху, но не topmost
            SetWindowPos(
                hwnd,
                HWND_NOTOPMOST,
                0, 0, 0, 0,
                SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW);
                
            // Activation comes after the modal state is updated, so the window being activated is
            // already enabled.
            ActivateWindowSafe(hwnd);

            window.Closing += (sender, args) =>
            {
                // Closing handlers run in subscription order, so only a cancel from an earlier
                // handler is seen here. A cancelled close must not move focus.
                if (args.Cancel)
                    return;

                // Восстанавливаем owner модального окна
                IntPtr targetHwnd = GetNCadOwnerHwnd();

                // The stack is only read here. It is rewritten in Closed, after the window is
                // gone.
                lock (_modalStack)
                {
                    if (_modalStack.Count > 0)
                    {
                        var newStack = GetModalStackAfterClose(_modalStack.ToList(), hwnd);

                        if (newStack.Count > 0)
                        {
                            // ToList on a Stack lists the newest handle first, so the last element
                            // is the oldest modal window still open. With no modal window left,
                            // focus goes to the CAD main window.
                            targetHwnd = newStack[newStack.Count - 1];
                        }
                    }
                }

                ActivateWindowSafe(targetHwnd);
            };

            window.Closed += (_, __) =>
            {
                // Removes this window, the windows it owns and dead handles, then recomputes the
                // enabled state so the next modal window or the CAD main window becomes usable.
                lock (_modalStack)
                {
                    if (_modalStack.Count > 0)
                    {
                        var newStack = GetModalStackAfterClose(_modalStack.ToList(), hwnd);

                        _modalStack.Clear();

                        // Enumerating a Stack starts at the newest entry, so the list is top-first
                        // and pushing it in reverse keeps the original order. Example: with stack
                        // C (top), B, A and B closing, the list is C, A; pushing A and then C
                        // leaves C on top again.
                        foreach (var h in newStack.AsEnumerable().Reverse())
                            _modalStack.Push(h);
                    }
                }

                UpdateModalState();
            };

            return result;
        }

        private static void ShowModelessOwned(IntPtr ownerHwnd, Window window)
        {
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            StyleManager.ApplyStylesFromAssembly(window, StyleManager.GetCallingAssembly());

            window.Show();

            // Without a usable owner, the window is shown unowned and unmarked, so
            // UpdateModalState never disables it.
            if (ownerHwnd == IntPtr.Zero || !IsWindow(ownerHwnd))
                return;

            IntPtr hwnd = GetAvaloniaHwnd(window);

            if (hwnd == IntPtr.Zero || !IsWindow(hwnd))
                return;

            // Marking puts this window under UpdateModalState. While a modal window is open, it is
            // disabled unless it lies in the modal root's owner chain.
            MarkAvaloniaWindow(hwnd);

            // Главный трюк:
            // Avalonia-окно получает owner = родное окно nanoCAD
            SetWindowLongPtrW(
                hwnd,
                GWL_HWNDPARENT,
                ownerHwnd);

            // HWND_NOTOPMOST with SWP_NOSIZE | SWP_NOMOVE ignores the zero coordinates and only
            // reorders. The window goes to the top of the non-topmost windows without becoming
            // topmost.
            SetWindowPos(
                hwnd,
                HWND_NOTOPMOST,
                0, 0, 0, 0,
                SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW);

            window.Deactivated += (_, __) =>
            {
                // Window doesn't returns "floating" algorithm after clicking on CAD window
                // therefore, I need to return "ModelessForm stays on top" behavior after switching back from main window
                // to the Modeless form. Same behavior as in .Net version ApplicationServices.ShowModelessForm.

                if (window.IsActive)
                {
                    // Only the window itself or a window it directly owns counts here. Windows
                    // owned further down the chain do not raise it again.
                    IntPtr foreground = GetForegroundWindow();

                    if (foreground != IntPtr.Zero)
                    {
                        // Проверяем: foreground окно относится к нашему Avalonia-окну?
                        if (foreground == hwnd ||
                            GetWindow(foreground, GW_OWNER) == hwnd)
                        {
                            // Возвращаем немодальное окно наверх
                            SetWindowPos(
                                hwnd,
                                HWND_NOTOPMOST,
                                0, 0, 0, 0,
                                SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW);
                        }
                    }
                }
            };
        }

        // --- helper: extract result from window ---
        private static DialogResult ExtractResult(Window w)
        {
            // None unless the window implements IAvaloniaDialog.
            var res = DialogResult.None;
            if (w is HostMgdAvalonia.ApplicationServices.IAvaloniaDialog avDialog)
                res = avDialog.Result;
            return res;
        }

        // Helpers for persisting window position and size.

        // Restores windows position and size based on section data from configuration manager.
        private static void OnFormLoad_Persistence(Window window)
        {
            // Both properties must be present or nothing is restored. A Bounds value without
            // exactly four space-separated parts is ignored too. Unparsable parts fall back: left
            // and top to 0, width and height to the current size, view mode to 0.
            if (window == null)
                return;

            // Open configuration section of current window.
            HostMgd.ApplicationServices.IConfigurationSection s = HostMgd.ApplicationServices.Application.UserConfigurationManager.OpenDialogSection(window);

            // Retrieve previously saved window placement data.
            string viewModePart = s.ReadProperty("ViewMode", null) as string;
            string boundsPart   = s.ReadProperty("Bounds", null) as string;

            if (viewModePart == null || boundsPart == null)
                return;

            // The format is "X Y Width Height" as written on close, for example "120 80 640 480".
            string[] boundsParts = boundsPart.Split(' ');

            if (boundsParts.Length != 4)
                return;

            if (!double.TryParse(boundsParts[0], out double fLeft))
                fLeft = 0;
            if (!double.TryParse(boundsParts[1], out double fTop))
                fTop = 0;
            if (!double.TryParse(boundsParts[2], out double fWidth))
                fWidth = window.Width;
            if (!double.TryParse(boundsParts[3], out double fHeight))
                fHeight = window.Height;
            if (!int.TryParse(viewModePart, out int viewMode))
                viewMode = 0;

            // Now set the saved window placement
            window.Position         = new PixelPoint((int)fLeft, (int)fTop);
            window.Width            = fWidth;
            window.Height           = fHeight;
            // The stored integer is cast straight to WindowState, so it must hold the enum's
            // numeric value as written on close.
            window.WindowState      = (WindowState)viewMode;

            // Now doing validation -> setting correct position in case if the last position was a secondary monitor that has been disconnected:
            // Check: get the screen under the window
            Screen screen = window.Screens.ScreenFromVisual(window);
            // When no screen is found, the restored position is kept unclamped.
            if (screen != null)
            {
                // clamp top-left inside screen
                if (window.Position.X < screen.Bounds.X) window.Position = new PixelPoint(screen.Bounds.X, window.Position.Y);
                if (window.Position.Y < screen.Bounds.Y) window.Position = new PixelPoint(window.Position.X, screen.Bounds.Y);
                // Example: a screen starting at X 0 and 1920 wide, with the window at X 1800 and
                // Width 400, gives 2200 > 1920, so X becomes 1520. Width is truncated to int here.
                if (window.Position.X + window.Width > screen.Bounds.Right) window.Position = new PixelPoint(screen.Bounds.Right - (int)window.Width, window.Position.Y);
                if (window.Position.Y + window.Height > screen.Bounds.Bottom) window.Position = new PixelPoint(window.Position.X, screen.Bounds.Bottom - (int)window.Height);
            }
        }

        // Persists window size and position. Must be called before window is closed.
        private static void OnFormClosed_Persistence(Window window)
        {
            // Runs from Closing, while position and size can still be read.
            if (window == null)
                return;

            // Open configuration section of current window.
            HostMgd.ApplicationServices.IConfigurationSection owner = HostMgd.ApplicationServices.Application.UserConfigurationManager.OpenDialogSection(window);

            // ViewMode is stored as the numeric WindowState. Bounds holds the integer position
            // followed by the size, and OnFormLoad_Persistence parses both back.
            owner.WriteProperty("ViewMode", ((int)window.WindowState).ToString());
            PixelPoint pt = window.Position;
            owner.WriteProperty("Bounds", $"{pt.X} {pt.Y} {window.Width} {window.Height}");
        }

        /// <summary>
        /// Presents a modal <see cref="Window" /> in front of nanoCAD's main window.
        /// </summary>
        /// <param name="formToShow">Avalonia window that must be shown.</param>
        /// <returns><c>null</c>; the call returns right after the window is shown.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="formToShow"/> is null.</exception>
        /// <exception cref="InvalidOperationException">formToShow is already visible.</exception>
        public static bool? ShowModalWindow(Window formToShow) { return ShowModalWindow(null, formToShow); }

        /// <summary>
        /// Presents a modal <see cref="Window" /> with specified parent.
        /// </summary>
        /// <param name="owner">Parent window. If <c>null</c>, nanoCAD's main window is used.</param>
        /// <param name="formToShow">Avalonia window that must be shown.</param>
        /// <returns><c>null</c>; the call returns right after the window is shown.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="formToShow"/> is null.</exception>
        /// <exception cref="InvalidOperationException">formToShow is already visible.</exception>
        public static bool? ShowModalWindow(Window owner, Window formToShow) { return ShowModalWindow(owner, formToShow, true); }

        /// <summary>
        /// Presents a modal <see cref="Window" /> in front of owner.
        /// </summary>
        /// <param name="owner">Native handle of owner, required to enable proper application behavior and correct
        /// parent fetching in child controls.</param>
        /// <param name="formToShow">Avalonia <see cref="Window"/> that must be presented as modal dialog.</param>
        /// <returns><c>null</c>; the call returns right after the window is shown.</returns>
        public static bool? ShowModalWindow(IntPtr owner, Window formToShow) { return ShowModalWindow(owner, formToShow, true); }

        /// <summary>
        /// Presents a modal <see cref="Window" /> in front of owner.
        /// </summary>
        /// <param name="owner">Avalonia instance that must be used as parent of <paramref name="formToShow"/>.</param>
        /// <param name="formToShow">Avalonia <see cref="Window"/> that must be presented as modal dialog.</param>
        /// <param name="persistSizeAndPosition">Must be <c>true</c> to use size and window position persistence.</param>
        /// <returns><c>null</c>; the call returns right after the window is shown.</returns>
        public static bool? ShowModalWindow(Window owner, Window formToShow, bool persistSizeAndPosition, bool isDark = false)
        {
            // Perform basic argument checking.
            EnsureWindowCanBeShown(formToShow, true);
            formToShow.RequestedThemeVariant = isDark ? ThemeVariant.Dark : ThemeVariant.Light;

            // Persist window state: position, size, state
            if (persistSizeAndPosition)
            {
                EventHandler onOpened = (sender, e) => OnFormLoad_Persistence(formToShow);
                EventHandler<WindowClosingEventArgs> onClosing = (sender, e) => OnFormClosed_Persistence(formToShow);
                EventHandler onClosed = null;
                // Closed removes all three handlers, so a window shown again does not keep the
                // handlers from this showing.
                onClosed = (sender, e) => { formToShow.Closed -= onClosed; formToShow.Closing -= onClosing; formToShow.Opened -= onOpened; };
                formToShow.Opened += onOpened;
                formToShow.Closing += onClosing;
                formToShow.Closed += onClosed;
            }

            // A null owner means the CAD main window. An owner whose handle cannot be read yields
            // zero, and the window is then shown unowned.
            if (owner == null)
                return ShowModalOwned(GetNCadOwnerHwnd(), formToShow);
            else
                return ShowModalOwned(GetAvaloniaHwnd(owner), formToShow);
        }

        /// <summary>
        /// Presents a modal <see cref="Window" /> in front of owner and
        /// optionally enables window position and size persistence.
        /// </summary>
        /// <param name="owner">Native handle of owner, required to enable proper application behavior and correct
        /// parent retrieval in child controls.</param>
        /// <param name="formToShow">Avalonia <see cref="Window"/> that must be presented as modal dialog.</param>
        /// <param name="persistSizeAndPosition">Must be <c>true</c> to use size and window position persistence.</param>
        /// <returns><c>null</c>; the call returns right after the window is shown.</returns>
        public static bool? ShowModalWindow(IntPtr owner, Window formToShow, bool persistSizeAndPosition)
        {
            EnsureWindowCanBeShown(formToShow, true);

            if (persistSizeAndPosition)
            {
                EventHandler onOpened = (sender, e) => OnFormLoad_Persistence(formToShow);
                EventHandler<WindowClosingEventArgs> onClosing = (sender, e) => OnFormClosed_Persistence(formToShow);
                EventHandler onClosed = null;
                onClosed = (sender, e) => { formToShow.Closed -= onClosed; formToShow.Closing -= onClosing; formToShow.Opened -= onOpened; };
                formToShow.Opened += onOpened;
                formToShow.Closing += onClosing;
                formToShow.Closed += onClosed;
            }

            // Zero means the CAD main window.
            if (owner == IntPtr.Zero)
                return ShowModalOwned(GetNCadOwnerHwnd(), formToShow);
            else
                return ShowModalOwned(owner, formToShow);
        }

        /// <summary>
        /// Presents a modeless <see cref="Window" /> in front of nanoCAD's main window.
        /// </summary>
        /// <param name="formToShow">Avalonia window that must be presented as modeless window.</param>
        /// <exception cref="ArgumentNullException">window is null.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="formToShow"/>is already visible.</exception>
        public static void ShowModelessWindow(Window formToShow) { ShowModelessWindow(null, formToShow, true); }

        /// <summary>
        /// Presents a modeless <see cref="Window" /> in front of <paramref name="owner"/>.
        /// </summary>
        /// <param name="owner">Owner of presented window.</param>
        /// <param name="formToShow">Avalonia window that must be presented as modeless window.</param>
        /// <exception cref="ArgumentNullException">window is null.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="formToShow"/>is already visible.</exception>
        public static void ShowModelessWindow(Window owner, Window formToShow) { ShowModelessWindow(owner, formToShow, true); }

        /// <summary>
        /// Presents a modeless <see cref="Window" /> in front of <paramref name="owner"/>.
        /// </summary>
        /// <param name="owner">Native owner handle. If <see cref="IntPtr.Zero"/>, nanoCAD's main window is used.</param>
        /// <param name="formToShow">Avalonia window that must be presented as modeless window.</param>
        /// <exception cref="ArgumentNullException"><paramref name="formToShow"/> is null.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="formToShow"/>is already visible.</exception>
        public static void ShowModelessWindow(IntPtr owner, Window formToShow) { ShowModelessWindow(owner, formToShow, true); }

        /// <summary>
        /// Presents a modeless <see cref="Window" /> in front of <paramref name="owner"/> and optionally
        /// activates window position and size persistence.
        /// </summary>
        /// <param name="owner">Owner of presented window.</param>
        /// <param name="formToShow">Avalonia window that must be presented as modeless window.</param>
        /// <param name="persistSizeAndPosition">Must be <c>true</c> to use size and window position persistence.</param>
        /// <exception cref="ArgumentNullException">window is null.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="formToShow"/> is already visible.</exception>
        public static void ShowModelessWindow(Window owner, Window formToShow, bool persistSizeAndPosition)
        {
            EnsureWindowCanBeShown(formToShow, false);

            if (persistSizeAndPosition)
            {
                EventHandler onOpened = (sender, e) => OnFormLoad_Persistence(formToShow);
                EventHandler<WindowClosingEventArgs> onClosing = (sender, e) => OnFormClosed_Persistence(formToShow);
                EventHandler onClosed = null;
                onClosed = (sender, e) => { formToShow.Closed -= onClosed; formToShow.Closing -= onClosing; formToShow.Opened -= onOpened; };
                formToShow.Opened += onOpened;
                formToShow.Closing += onClosing;
                formToShow.Closed += onClosed;
            }

            if (owner == null)
                ShowModelessOwned(GetNCadOwnerHwnd(), formToShow);
            else
                ShowModelessOwned(GetAvaloniaHwnd(owner), formToShow);
        }

        /// <summary>
        /// Presents a modeless <see cref="Window" /> in front of <paramref name="owner"/> and optionally
        /// activates window position and size persistence.
        /// </summary>
        /// <param name="owner">Native owner handle.</param>
        /// <param name="formToShow">Avalonia window that must be presented as modeless window.</param>
        /// <param name="persistSizeAndPosition">Must be <c>true</c> to use size and window position persistence.</param>
        /// <exception cref="ArgumentNullException"><paramref name="formToShow"/> is null.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="formToShow"/> is already visible.</exception>
        public static void ShowModelessWindow(IntPtr owner, Window formToShow, bool persistSizeAndPosition)
        {
            // Perform basic argument checking.
            EnsureWindowCanBeShown(formToShow, false);

            if (persistSizeAndPosition)
            {
                EventHandler onOpened = (sender, e) => OnFormLoad_Persistence(formToShow);
                EventHandler<WindowClosingEventArgs> onClosing = (sender, e) => OnFormClosed_Persistence(formToShow);
                EventHandler onClosed = null;
                onClosed = (sender, e) => { formToShow.Closed -= onClosed; formToShow.Closing -= onClosing; formToShow.Opened -= onOpened; };
                formToShow.Opened += onOpened;
                formToShow.Closing += onClosing;
                formToShow.Closed += onClosed;
            }

            if (owner == IntPtr.Zero)
                ShowModelessOwned(GetNCadOwnerHwnd(), formToShow);
            else
                ShowModelessOwned(owner, formToShow);
        }

        /// <summary>
        /// Displays <paramref name="dialog"/> as modal <see cref="IAvaloniaDialog"/> and awaits for its completition.
        /// </summary>
        /// <param name="dialog">Dialog that must be shown.</param>
        /// <returns><see cref="DialogResult"/> that is specific to current application.</returns>
        public static DialogResult ShowModalDialog(Window dialog) { return ShowModalDialog(null, dialog); }

        /// <summary>
        /// Displays <paramref name="dialog"/> with <paramref name="owner"/> as its owner and awaits it completition.
        /// </summary>
        /// <param name="owner">Owner window that is required for correct application behavior in modal mode. If the value is <c>null</c>,
        /// the owner is set to nanoCAD main window.</param>
        /// <param name="dialog">Dialog that must be shown.</param>
        /// <returns><see cref="DialogResult"/> that is specific to current application.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="dialog"/> is null.</exception>
        public static DialogResult ShowModalDialog(Window owner, Window dialog)
        {
            EnsureWindowCanBeShown(dialog, true);

            DialogResult result = DialogResult.None;
            // Closed cancels this token. That ends the nested dispatcher loop below and lets the
            // method return the result captured there.
            var cts = new System.Threading.CancellationTokenSource();

            EventHandler onOpened = (sender, e) =>
            {
                OnFormLoad_Persistence(dialog);
            };

            EventHandler<WindowClosingEventArgs> onClosing = (sender, e) =>
            {
                OnFormClosed_Persistence(dialog);
            };

            EventHandler onClosed = null;
            onClosed = (sender, e) =>
            {
                // capture result and signal completion
                result = ExtractResult(dialog);
                cts.Cancel();
                dialog.Closed -= onClosed; dialog.Closing -= onClosing; dialog.Opened -= onOpened;
            };

            dialog.Opened += onOpened;
            dialog.Closing += onClosing;
            dialog.Closed += onClosed;

            // ShowModalWindow returns at once. The wait happens in the dispatcher loop that
            // follows, which keeps processing UI messages until the token is cancelled.
            ShowModalWindow(owner, dialog);

            // consume main loop until cancellation to keep UI responsive
            Dispatcher.UIThread.MainLoop(cts.Token);

            // Stays None unless the dialog implements IAvaloniaDialog.
            return result;
        }

        /// <summary>
        /// Displays <paramref name="dialog"/> as modeless <see cref="Window"/> and awaits its completition.
        /// </summary>
        /// <param name="dialog">Dialog that must be shown.</param>
        /// <returns>Instance of <see cref="DialogResult"/> that was set on <paramref name="dialog"/>.</returns>
        public static DialogResult ShowModelessDialog(Window dialog) { return ShowModelessDialog(null, dialog); }

        /// <summary>
        /// Presents <paramref name="dialog"/> as a modeless dialog with <paramref name="owner"/> as its parent and awaits its completition.
        /// </summary>
        /// <param name="owner">Owner window. If the value is <c>null</c>, the owner is set to nanoCAD main window.</param>
        /// <param name="dialog">Avalonia window that must be presented as modeless window.</param>
        /// <returns>Instance of <see cref="DialogResult"/> that was set on <paramref name="dialog"/>.</returns>
        public static DialogResult ShowModelessDialog(Window owner, Window dialog)
        {
            EnsureWindowCanBeShown(dialog, false);

            DialogResult result = DialogResult.None;
            var cts = new System.Threading.CancellationTokenSource();

            EventHandler onOpened = (sender, e) =>
            {
                OnFormLoad_Persistence(dialog);
            };

            EventHandler<WindowClosingEventArgs> onClosing = (sender, e) =>
            {
                OnFormClosed_Persistence(dialog);
            };

            EventHandler onClosed = null;
            onClosed = (sender, e) =>
            {
                // capture result and signal completion
                result = ExtractResult(dialog);
                cts.Cancel();
                dialog.Closed -= onClosed; dialog.Closing -= onClosing; dialog.Opened -= onOpened;
            };

            dialog.Opened += onOpened;
            dialog.Closing += onClosing;
            dialog.Closed += onClosed;

            // This blocks the caller in the same way as ShowModalDialog, but no window is disabled
            // while it waits.
            ShowModelessWindow(owner, dialog);

            // consume main loop until cancellation to keep UI responsive
            Dispatcher.UIThread.MainLoop(cts.Token);

            return result;
        }

        public static void DoDragDrop(Control source, object data, DragDropEffects allowedEffects, DropTarget target)
        {
            // The drag starts on the first pointer move over source after this call. The handler
            // unsubscribes itself, so it runs only once.
            source.PointerMoved += OnDragStart;

            void OnDragStart(object s, PointerEventArgs e)
            {
                source.PointerMoved -= OnDragStart;

                double overlayHalo = 2.0; // pixels

                Rect bounds = target._targetControl.Bounds;

                var rectOverlay = new Border
                {
                    Background = null!,
                    Width = bounds.Width + overlayHalo * 2,
                    Height = bounds.Height + overlayHalo * 2
                };

                Point topLeft = bounds.TopLeft;
                Canvas.SetLeft(rectOverlay, topLeft.X - overlayHalo);
                Canvas.SetTop(rectOverlay, topLeft.Y - overlayHalo);

                DragDrop.SetAllowDrop(rectOverlay, true);

                // attach platform drop handling to the target control

                var dropTargetImpl = new DropTargetImpl(target, allowedEffects);
                // The target accepts drops only while this drag runs. DropTargetImpl is detached
                // when the DoDragDrop task completes, whatever its outcome.
                dropTargetImpl.Attach(target._targetControl);

                DragDrop.SetAllowDrop(target._targetControl, true);

                var dataTransferObj = new DataObject();
                // string is checked before string[]. Anything else goes under the "CustomData"
                // format.
                if (data is string textData)
                    dataTransferObj.Set(DataFormats.Text, textData);
                else if (data is string[] filesData)
                    dataTransferObj.Set(DataFormats.Files, filesData);
                else
                    dataTransferObj.Set("CustomData", data);

                DragDrop
                    .DoDragDrop(e, dataTransferObj, allowedEffects)
                    .ContinueWith(_ =>
                    {
                        dropTargetImpl.Detach(target._targetControl);
                    });
            }
        }
    }
}
