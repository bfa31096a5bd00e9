/*
 * Lookless WPF control whose look comes from a style keyed to its own type. It exposes a timeline
 * collection and an interval height as dependency properties so that a template can bind to them.
 */
namespace Pelvira.Wpf.Controls.McGanttChart
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Timeline header for setting current timeline
    /// </summary>
    public class McTimelineHeader : Control
    {

        /// <summary>
        /// Defaults to null, so a collection has to be supplied before a template can list
        /// anything.
        /// </summary>
        public static readonly DependencyProperty TimelinesProperty =
            DependencyProperty.Register("Timelines", typeof(ObservableCollection<Timeline>), typeof(McTimelineHeader), new PropertyMetadata(null));

        public ObservableCollection<Timeline> Timelines
        {
            get { return (ObservableCollection<Timeline>)GetValue(TimelinesProperty); }
            set { SetValue(TimelinesProperty, value); }
        }

        /// <summary>
        /// Defaults to 23.0; because it is a dependency property, it can be set in a style or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty TimelineIntervalHeightProperty =
            DependencyProperty.Register("TimelineIntervalHeight", typeof(double), typeof(McTimelineHeader), new PropertyMetadata(23.0));


        public double TimelineIntervalHeight
        {
            get { return (double)GetValue(TimelineIntervalHeightProperty); }
            set { SetValue(TimelineIntervalHeightProperty, value); }
        }

        static McTimelineHeader()
        {
            // Overriding the default style key makes WPF look up the theme style for
            // McTimelineHeader instead of the base Control style; without such a style the control
            // renders nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McTimelineHeader), 
                new FrameworkPropertyMetadata(typeof(McTimelineHeader)));
        }

        public McTimelineHeader()
        {
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var template = Template; 
        }
    }
}
