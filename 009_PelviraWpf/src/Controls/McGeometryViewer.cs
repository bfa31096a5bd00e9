/*
 * Hosts a native child window in the WPF tree and hands it to an McPainter that draws the Image
 * geometry. BuildWindowCore creates a visible "static" child window at the control's current size
 * and initialises the painter on that handle. It then loads Image if one is set and fits the view.
 * Later Image changes replace the painter's images and refit, but only once the painter exists;
 * until then the value stays in the dependency property and is picked up at build time. WndProc
 * leaves painting to the painter and keeps it aligned when the window moves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pelvira.Winwpf;
using Pelvira.Painter;
using System.Runtime.InteropServices;
using System.Windows.Interop;

using Pelvira.Graphics;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Вьюпорт для отображения геомерии McGeometry
    /// </summary>
    public class McGeometryViewer: HwndHost
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr CreateWindowEx(int dwExStyle, String lpszClassName, String lpszWindowName, int style, int x, int y, int width, int height, IntPtr hwndParent, IntPtr hMenu, IntPtr hInst, IntPtr pvParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool DestroyWindow(IntPtr hwnd);

        // Constant and structure definitions
        private const int
        WS_CHILD = 0x40000000, //создаваемое окно дочернее
        WS_VISIBLE = 0x10000000; //создаваемое окно видимое


        // Constants
        private const int ID_VIEWPORT = 1;

        // Viewer handle.
        private IntPtr _hwndViewport;

        // Painter.
        private McPainter _painter;

        /// <summary>
        /// Ссылка на созданный вьюпорт
        /// </summary>
        public McPainter Painter
        {
            // Null until BuildWindowCore has created the window and the painter.
            get
            {
                return _painter;
            }
        }
        public static readonly DependencyProperty ImageProperty =
           DependencyProperty.Register(
           "Image",
           typeof(Pelvira.Graphics.McCxImage),
           typeof(McGeometryViewer),
           new PropertyMetadata(null, ImagePropertyChanged));

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool SetWindowPos(IntPtr hWnd,IntPtr hWndInsertAfter,int X, int Y, int cx, int cy,uint uFlags);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool ValidateRect(IntPtr hWnd, IntPtr pRect);

        private static void ImagePropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = d as McGeometryViewer;
            if (control == null)
            {
                return;
            }

            if (control._painter != null)
            {
                // Clearing before adding means the painter holds only the latest Image, which
                // FitAll then frames.
                control._painter.RemoveAllImages();
                control._painter.AddImage(e.NewValue as Pelvira.Graphics.McCxImage);
                control._painter.FitAll();
                control._painter.Update(true, true);
            }

        }

        /// <summary>
        /// Сохраняемая геометрия
        /// </summary>
        public Pelvira.Graphics.McCxImage Image
        {
            get { return (McCxImage)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // The hMenu argument carries ID_VIEWPORT, which Win32 uses as the child identifier of
            // a WS_CHILD window; the size is truncated from ActualWidth and ActualHeight.
            _hwndViewport = CreateWindowEx(0, "static", "",
                        WS_CHILD | WS_VISIBLE,
                        0, 0, (int)ActualWidth, (int)ActualHeight,
                        hwndParent.Handle, (IntPtr)ID_VIEWPORT, IntPtr.Zero, IntPtr.Zero);
            // If creation fails, no painter is made and a zero handle is returned, so later Image
            // changes find _painter null and do nothing.
            if (_hwndViewport != IntPtr.Zero)
            {
                // Create painter.
                _painter = new McPainter();

                _painter.Init(
                    _hwndViewport,
                    OverlayTypes.Manual,
                    DrawingModes.DiscardBack,
                    true);

                _painter.SetBkColor(
                    System.Drawing.Color.FromArgb(219, 230, 237));

                // Covers an Image set before the window existed, when ImagePropertyChanged had no
                // painter to pass it to.
                if (Image != null)
                {
                    _painter.AddImage(Image);
                    _painter.FitAll();
                }

                _painter.Update(true, true);
            }
            return new HandleRef(this, _hwndViewport);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }

        /// <summary>
        /// Window procedure.
        /// </summary>
        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Process messages
            switch (msg)
            {
                case Win32.WM_PAINT:
                    {
                        // Validating the whole client area (null rectangle) stops Windows
                        // resending WM_PAINT; the painter does the drawing itself.
                        ValidateRect(hwnd, IntPtr.Zero);
                        handled = true;
                        return IntPtr.Zero;
                    }

                case Win32.WM_ERASEBKGND:
                    {
                        // Returns zero directly instead of passing the message on to the base
                        // WndProc.
                        return IntPtr.Zero;
                    }

                case Win32.WM_WINDOWPOSCHANGED:
                    {
                        if (_painter != null)
                        {
                            // Moves the painter's output to match the viewport after a size or
                            // position change, then breaks out so the base WndProc still sees the
                            // message.
                            _painter.SyncPositionBy(_hwndViewport);
                        }
                        break;
                    }
            }

            return base.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }
    }
}
