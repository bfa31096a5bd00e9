/*
 * Holds the inclusive bounds that TextBoxTimeRangeRule checks, as dependency properties so they
 * can be set or styled in markup; MinTime defaults to zero and MaxTime to 24 hours.
 */
using System;
using System.Windows;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class TimeSpanRangeChecker : DependencyObject
    {
        public static readonly DependencyProperty MinTimeProperty =
            DependencyProperty.Register("MinTime", typeof(TimeSpan), typeof(TimeSpanRangeChecker), new PropertyMetadata(TimeSpan.Zero));

        public TimeSpan MinTime
        {
            get { return (TimeSpan)GetValue(MinTimeProperty); }
            set { SetValue(MinTimeProperty, value); }
        }

        /// <summary>
        /// Because the check is inclusive, a span equal to this 24-hour default still passes.
        /// </summary>
        public static readonly DependencyProperty MaxTimeProperty =
            DependencyProperty.Register("MaxTime", typeof(TimeSpan), typeof(TimeSpanRangeChecker), new PropertyMetadata(new TimeSpan(24, 00, 00)));
 
        public TimeSpan MaxTime
        {
            get { return (TimeSpan)GetValue(MaxTimeProperty); }
            set { SetValue(MaxTimeProperty, value); }
        }

    }
}
