/*
 * Hosts a Gantt chart view inside a user control with layout-size properties, a bubbling scroll
 * notification and a start-date picker for the panel view model. The constructor links the view
 * model and the inner GanttChartView. SetScroll collects rapid scroll requests behind a short
 * one-shot timer and then applies the latest one on the UI thread. The picker's binding is removed
 * while its calendar is open and restored after the chosen date has been written to the view
 * model.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Pelvira.MacroInterface;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Логика взаимодействия для GanttChartControl.xaml
    /// </summary>
    public partial class GanttChartControl
    {
        /// <summary>
        /// Each of the three size properties defaults to 0.0 until set.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register(nameof(HeaderHeight), typeof(double), typeof(GanttChartControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty RowHeightProperty = DependencyProperty.Register(nameof(RowHeight), typeof(double), typeof(GanttChartControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty ToolBarHeightProperty = DependencyProperty.Register(nameof(ToolBarHeight), typeof(double), typeof(GanttChartControl), new PropertyMetadata(0.0));

        /// <summary>
        /// Bubbles up from this control, so ancestors can handle it without a reference to the
        /// inner view.
        /// </summary>
        public static readonly RoutedEvent ItemScrollChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(ItemScrollChanged), RoutingStrategy.Bubble,
                typeof(GanttChartPanelViewItemScrollChangedEventHandler), typeof(GanttChartControl));
        
        /// <summary>
        /// Set while a deferred scroll is pending, and cleared by the elapsed handler so that the
        /// next SetScroll builds a new timer.
        /// </summary>
        private Timer _scrollTimer;
        /// <summary>
        /// Holds only the most recent request, so earlier calls within the delay are overwritten.
        /// </summary>
        private ScrollInfo _scrollInfo;
        private readonly McGanttChartPanelViewModel _ganttPanelViewModel;
        
        public static readonly ImageSource ManagerVariantsImageSource =
            McImageService.GetCommonImage(CommonBitmaps.HomeSaveQuery);

        public static readonly ImageSource ManagerCalendarsImageSource =
            McImageService.GetCommonImage(CommonBitmaps.PickSetEre);

        public static readonly ImageSource DeleteDependenciesImageSource =
            McImageService.GetCommonImage(CommonBitmaps.DelMlTemplateInfo);

        public double HeaderHeight
        {
            get { return (double) GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        public double RowHeight
        {
            get { return (double) GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        public double ToolBarHeight
        {
            get { return (double) GetValue(ToolBarHeightProperty); }
            set { SetValue(ToolBarHeightProperty, value); }
        }

        public event GanttChartPanelViewItemScrollChangedEventHandler ItemScrollChanged
        {
            add { AddHandler(ItemScrollChangedEvent, value); }
            remove { RemoveHandler(ItemScrollChangedEvent, value); }
        }

        public GanttChartControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The view model is stored and given the inner view only when it is an
        /// McGanttChartPanelViewModel; any other type only becomes the DataContext.
        /// </summary>
        public GanttChartControl(System.ComponentModel.INotifyPropertyChanged viewModel) : this()
        {
            DataContext = viewModel;
            if (this.GanttChartView != null && viewModel is McGanttChartPanelViewModel vm)
            {
                _ganttPanelViewModel = vm;
                vm.GanttChartViewModel = GanttChartView;
            }
        }

        /// <summary>
        /// A one-shot 5 ms timer that is restarted on each call, so only the last of a quick burst
        /// is applied. Calls at 0, 3 and 6 ms restart the timer each time, and it fires at about 11
        /// ms with the third ScrollInfo.
        /// </summary>
        public void SetScroll(ScrollInfo scrollInfo)
        {
            _scrollInfo = scrollInfo;
            if (_scrollTimer == null)
            {
                _scrollTimer = new Timer
                {
                    AutoReset = false,
                    Interval = 5
                };
                _scrollTimer.Elapsed += ScrollTimerOnElapsed;
                _scrollTimer.Start();
            }
            else
            {
                _scrollTimer.Stop();
                _scrollTimer.Start();
            }
        }
        
        /// <summary>
        /// Runs on a thread-pool thread, so the view is updated through the Dispatcher at
        /// Background priority. The lambda reads _scrollInfo when it runs, which is the latest
        /// value at that moment.
        /// </summary>
        private void ScrollTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (_scrollTimer != null)
            {
                _scrollTimer.Elapsed -= ScrollTimerOnElapsed;
                _scrollTimer = null;
                if (GanttChartView != null)
                {
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() => { GanttChartView.SetScrollInfo(_scrollInfo); }));
                }
            }
        }

        /// <summary>
        /// Turns the inner view's scroll event into this control's routed event, carrying the same
        /// top item index.
        /// </summary>
        private void OnRaiseItemScrollChanged(int topItemIndex)
        {
            RaiseEvent(new GanttChartPanelViewItemScrollChangedEventArgs(ItemScrollChangedEvent)
            {
                TopItemIndex = topItemIndex
            });
        }

        private void GanttChartView_OnItemScrollChanged(object sender, GanttChartViewItemScrollChangedEventArgs e)
        {
            OnRaiseItemScrollChanged(e.TopItemIndex);
        }

        /// <summary>
        /// Removing the binding stops dates picked in the open calendar from reaching the view
        /// model before it closes.
        /// </summary>
        private void StartVariantDatePicker_CalendarOpened(object sender, RoutedEventArgs e)
        {
            if (sender is DatePicker datePicker)
            {
                BindingOperations.ClearBinding(datePicker, DatePicker.SelectedDateProperty);
            }
        }

        /// <summary>
        /// Prefers the view model stored by the constructor and falls back to the DataContext. If
        /// no date is selected, the view model is left as it was, and the restored binding shows
        /// its value again.
        /// </summary>
        private void StartVariantDatePicker_OnCalendarClosed(object sender, RoutedEventArgs e)
        {
            if (sender is DatePicker datePicker)
            {
                var panelViewModel = _ganttPanelViewModel ?? DataContext as McGanttChartPanelViewModel;
                if (datePicker.SelectedDate.HasValue && panelViewModel != null)
                {
                    panelViewModel.StartVariantDate =
                        datePicker.SelectedDate.Value;
                }

                datePicker.SetBinding(DatePicker.SelectedDateProperty,
                    new Binding(nameof(McGanttChartPanelViewModel.StartVariantDate)));
            }
        }
    }
}
