using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace lanneren.Drive
{
    /// <summary>
    /// Brings a window to the front (user32). Where user32 is absent nothing happens.
    /// </summary>
    public static class WindowHelper
    {
        public enum ShowWindowCommands { Hide = 0, Normal = 1, Minimized = 2, Maximized = 3, Show = 5, Restore = 9 }

        public static void SetFocus(IntPtr handle, ShowWindowCommands command = ShowWindowCommands.Normal)
        {
            try
            {
                ShowWindow(handle, command);
                SetForegroundWindow(handle);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { }
        }

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }

    /// <summary>
    /// A window handle as owner of a message box.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    /// <summary>
    /// The region of a rectangle with rounded corners (as gdi32 CreateRoundRectRgn), built with GDI+ so it
    /// works wherever System.Drawing does. The caller hands the handle to Region.FromHrgn.
    /// </summary>
    public static class FormHelper
    {
        public static IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse)
        {
            int w = Math.Min(nWidthEllipse, nRightRect - nLeftRect), h = Math.Min(nHeightEllipse, nBottomRect - nTopRect);
            using (var path = new GraphicsPath())
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                if (w < 1 || h < 1)
                    path.AddRectangle(Rectangle.FromLTRB(nLeftRect, nTopRect, nRightRect, nBottomRect));
                else
                {
                    path.AddArc(nLeftRect, nTopRect, w, h, 180, 90);
                    path.AddArc(nRightRect - w, nTopRect, w, h, 270, 90);
                    path.AddArc(nRightRect - w, nBottomRect - h, w, h, 0, 90);
                    path.AddArc(nLeftRect, nBottomRect - h, w, h, 90, 90);
                    path.CloseFigure();
                }
                using (var region = new Region(path))
                    return region.GetHrgn(graphics);
            }
        }
    }

    /// <summary>
    /// Shows a hidden control or hides a shown one with a window animation (user32 AnimateWindow);
    /// where that is not available the visibility is switched at once.
    /// </summary>
    public static class ControlAnimator
    {
        public enum Effect { Roll, Slide, Center, Blend }

        private const int AW_HOR_POSITIVE = 0x1, AW_HOR_NEGATIVE = 0x2, AW_VER_POSITIVE = 0x4, AW_VER_NEGATIVE = 0x8,
            AW_CENTER = 0x10, AW_HIDE = 0x10000, AW_ACTIVATE = 0x20000, AW_SLIDE = 0x40000, AW_BLEND = 0x80000;

        /// <param name="delta">Direction in degrees: 0 right, 90 down, 180 left, 270 up.</param>
        public static void Animate(this Control control, Effect effect, int duration, int delta)
        {
            int flags = effect == Effect.Slide ? AW_SLIDE : effect == Effect.Center ? AW_CENTER : effect == Effect.Blend ? AW_BLEND : 0;
            if (control.Visible) { flags |= AW_HIDE; delta += 180; }
            else if (control.TopLevelControl == control) flags |= AW_ACTIVATE;
            int[] directions = { AW_HOR_POSITIVE, AW_HOR_POSITIVE | AW_VER_POSITIVE, AW_VER_POSITIVE, AW_HOR_NEGATIVE | AW_VER_POSITIVE,
                AW_HOR_NEGATIVE, AW_HOR_NEGATIVE | AW_VER_NEGATIVE, AW_VER_NEGATIVE, AW_HOR_POSITIVE | AW_VER_NEGATIVE };
            flags |= directions[(delta % 360 + 360) % 360 / 45];
            bool animated = false;
            try { animated = AnimateWindow(control.Handle, duration, flags); }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { }
            if (!animated) control.Visible = !control.Visible;
            else control.Visible = (flags & AW_HIDE) == 0;
        }

        [DllImport("user32.dll")]
        private static extern bool AnimateWindow(IntPtr hWnd, int dwTime, int dwFlags);
    }
}
