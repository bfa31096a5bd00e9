using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>A line from one point to another with an arrow head at the end.</summary>
    public class ArrowLine : FrameworkElement
    {
        public const double DefaultArrowWidth = 8.0;

        private Point _start, _end;

        public Brush Stroke { get; set; } = Brushes.Black;

        public void Redraw(Point start, Point end)
        {
            _start = start;
            _end = end;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            var pen = new Pen(Stroke, 1.0);
            dc.DrawLine(pen, _start, _end);
            Vector dir = _end - _start;
            if (dir.Length <= 0)
                return;
            dir.Normalize();
            Vector side = new Vector(-dir.Y, dir.X) * (DefaultArrowWidth / 2);
            Point back = _end - dir * DefaultArrowWidth;
            var head = new StreamGeometry();
            using (StreamGeometryContext ctx = head.Open())
            {
                ctx.BeginFigure(_end, true, true);
                ctx.LineTo(back + side, true, false);
                ctx.LineTo(back - side, true, false);
            }
            head.Freeze();
            dc.DrawGeometry(Stroke, pen, head);
        }
    }

    /// <summary>
    /// The arrow of a dependence: from the end (or start) of one task bar to the bar of the other, as a
    /// horizontal step, a vertical run and the arrow into the target bar.
    /// </summary>
    public class DependenceView : ArrowLine
    {
        public Dependence Dependence { get; set; }

        public void SetPoint(Point start, Point finish)
        {
            Redraw(start, finish);
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A transparent box over the bound lets the arrow be hit by the mouse.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            base.OnRender(dc);
        }
    }

    /// <summary>A shaded non-working period behind the task bars.</summary>
    public class TimeIntervalViewModel : IMcVirtualCanvasChild
    {
        public TimeIntervalViewModel(double left, double width, double height, DateTimePeriod period)
        {
            Bound = new Rect(left, 0, width, height);
            Period = period;
        }

        public event EventHandler BoundChanged = (a, b) => { };
        public Rect Bound { get; private set; }
        public DateTimePeriod Period { get; private set; }
        public UIElement Visual { get; private set; }

        public UIElement CreateVisual(McVirtualCanvas parent)
        {
            Visual = new Rectangle { Width = Bound.Width, Height = Bound.Height, Fill = new SolidColorBrush(Color.FromArgb(40, 128, 128, 128)) };
            return Visual;
        }

        public void DisposeVisual() { Visual = null; }
    }

    /// <summary>The vertical line of the variant's start date.</summary>
    public class StartDateViewModel : IMcVirtualCanvasChild
    {
        public StartDateViewModel(double offset, double height)
        {
            Bound = new Rect(offset, 0, 1, height);
        }

        public event EventHandler BoundChanged = (a, b) => { };
        public Rect Bound { get; private set; }
        public UIElement Visual { get; private set; }

        public UIElement CreateVisual(McVirtualCanvas parent)
        {
            Visual = new Rectangle { Width = Bound.Width, Height = Bound.Height, Fill = Brushes.Red };
            return Visual;
        }

        public void DisposeVisual() { Visual = null; }
    }

    /// <summary>The delay (or overlap, when negative) of a dependence, typed as a duration string.</summary>
    public class McsDelayDependenceDialogViewModel : ViewModelBase
    {
        private string _durationString;

        public string DurationString
        {
            get { return _durationString; }
            set
            {
                if (_durationString == value)
                    return;
                _durationString = value;
                NotifyPropertyChanged("DurationString");
            }
        }

        /// <summary>The typed duration; 0 when the text is no duration.</summary>
        public double Duration => ScheduleDurationHelper.Instance.ParseDurationString(DurationString, out double duration, out TaskDurationType type) ? duration : 0.0;

        /// <summary>The unit of the typed duration; NormaDay when the text is no duration.</summary>
        public TaskDurationType DurationUnit => ScheduleDurationHelper.Instance.ParseDurationString(DurationString, out double duration, out TaskDurationType type) ? type : TaskDurationType.NormaDay;

        public void SetDurationString(string durationString)
        {
            DurationString = durationString;
        }
    }

    /// <summary>Window helpers of the Gantt chart's dialogs.</summary>
    public static class GanttWpfHelper
    {
        /// <summary>Centres the window over the native parent window.</summary>
        public static void SetWindowToCenterParent(IntPtr parent, Window window)
        {
            if (parent == IntPtr.Zero || !GetWindowRect(parent, out RECT r))
                return;
            new WindowInteropHelper(window).Owner = parent;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.SourceInitialized += (s, e) =>
            {
                window.Left = (r.Left + r.Right - window.ActualWidth) / 2;
                window.Top = (r.Top + r.Bottom - window.ActualHeight) / 2;
            };
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
    }
}
