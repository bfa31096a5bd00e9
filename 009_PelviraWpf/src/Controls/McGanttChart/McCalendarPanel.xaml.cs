/*
 * Edits a working calendar: weeks, standalone days, the time periods of each day and five numeric
 * parameters. SetCalendar clones the given calendar, pads its time periods and exposes the clone's
 * Weeks and Days collections. It also makes the clone the DataContext, so the parameter bindings
 * read from it. OnApplyTemplate finds the named template parts and wires their events to handlers
 * that edit the clone in place. Each accepted change appends an action code to the shared
 * _queueActions list. When the mouse leaves the control, the queued actions and a fresh clone go
 * out in one bubbling CalendarChanged event, and the queue is then cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    // These names are looked up with Template.FindName in OnApplyTemplate. Each lookup uses
    // as-casts and null checks, so a part not found in the template only leaves its features
    // unwired.
    [TemplatePart(Name = PARTRootTabControl, Type = typeof(TabControl))]
    [TemplatePart(Name = PARTWeeksTabItem, Type = typeof(TabItem))]
    [TemplatePart(Name = PARTDaysTabItem, Type = typeof(TabItem))]
    [TemplatePart(Name = PARTParametersTabItem, Type = typeof(TabItem))]
    [TemplatePart(Name = PARTWeeksDataGrid, Type = typeof(DataGrid))]
    [TemplatePart(Name = PARTDaysDataGrid, Type = typeof(DataGrid))]
    [TemplatePart(Name = PARTAddWeekContextMenuItem, Type = typeof(MenuItem))]
    [TemplatePart(Name = PARTRemoveWeekContextMenuItem, Type = typeof(MenuItem))]
    [TemplatePart(Name = PARTAddDayContextMenuItem, Type = typeof(MenuItem))]
    [TemplatePart(Name = PARTRemoveDayContextMenuItem, Type = typeof(MenuItem))]
    [TemplatePart(Name = PARTAddButton, Type = typeof(Button))]
    [TemplatePart(Name = PARTRemoveButton, Type = typeof(Button))]
    [TemplatePart(Name = PARTSelectWeekMcTimeSpanGrid, Type = typeof(McTimeSpanGrid))]
    [TemplatePart(Name = PARTSelectDayMcTimeSpanGrid, Type = typeof(McTimeSpanGrid))]
    [TemplatePart(Name = PARTHoursInDayTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PARTDaysInWeekTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PARTDaysInMonthTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PARTDaysInQuarterTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PARTDaysInYearTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PARTRootWeeksGrid, Type = typeof(Grid))]
    [TemplatePart(Name = PARTRootDaysGrid, Type = typeof(Grid))]
    public class McCalendarPanel : Control
    {
        #region DependencyProperty

        /// <summary>Белый список для недель календаря.</summary>
        public static readonly DependencyProperty WeeksProperty = 
            DependencyProperty.Register("Weeks", typeof(ObservableCollection<Week>),
                typeof(McCalendarPanel), new PropertyMetadata(new ObservableCollection<Week>(),WeeksPropertyChangedCallback));

        /// <summary>Белый список для дней календаря.</summary>
        public static readonly DependencyProperty DaysProperty =
            DependencyProperty.Register("Days", typeof(ObservableCollection<Day>),
                typeof(McCalendarPanel), new PropertyMetadata(new ObservableCollection<Day>(),DaysPropertyChangedCallback));

        /// <summary>Выбранная неделя.</summary>
        public static readonly DependencyProperty SelectWeekProperty =
            DependencyProperty.Register("SelectWeek", typeof(Week), typeof(McCalendarPanel),
                new PropertyMetadata(null));

        /// <summary>Выбранный день.</summary>
        public static readonly DependencyProperty SelectDayProperty =
            DependencyProperty.Register("SelectDay", typeof(Day), typeof(McCalendarPanel),
                new PropertyMetadata(null));

        /// <summary>Количество часов в одном дне.</summary>
        public static readonly DependencyProperty HoursInDayProperty =
            DependencyProperty.Register("HoursInDay", typeof(int),
                typeof(McCalendarPanel), new PropertyMetadata(0, ParametersChangedCallback));

        /// <summary>Количество дней в неделе.</summary>
        public static readonly DependencyProperty DaysInWeekProperty =
            DependencyProperty.Register("DaysInWeek", typeof(int),
                typeof(McCalendarPanel), new PropertyMetadata(0, ParametersChangedCallback));

        /// <summary>Количество дней в месяце.</summary>
        public static readonly DependencyProperty DaysInMonthProperty =
            DependencyProperty.Register("DaysInMonth", typeof(int),
                typeof(McCalendarPanel), new PropertyMetadata(0, ParametersChangedCallback));

        /// <summary>Количество дней в квартале.</summary>
        public static readonly DependencyProperty DaysInQuarterProperty =
            DependencyProperty.Register("DaysInQuarter", typeof(int),
                typeof(McCalendarPanel), new PropertyMetadata(0, ParametersChangedCallback));

        /// <summary>Количество дней в году.</summary>
        public static readonly DependencyProperty DaysInYearProperty =
            DependencyProperty.Register("DaysInYear", typeof(int),
                typeof(McCalendarPanel), new PropertyMetadata(0, ParametersChangedCallback));

        /// <summary>Источник изображения для добавления недели/дня.</summary>
        public static readonly DependencyProperty AddImageSourceProperty =
            DependencyProperty.Register("AddImageSource", typeof(ImageSource), typeof(McCalendarPanel),
                new PropertyMetadata(McImageService.GetCommonImage(477)));

        /// <summary>Источник изображения для удаления недели/дня.</summary>
        public static readonly DependencyProperty RemoveImageSourceProperty =
            DependencyProperty.Register("RemoveImageSource", typeof(ImageSource), typeof(McCalendarPanel),
                new PropertyMetadata(McImageService.GetCommonImage(584)));

        /// <summary>Высота строки списка дней.</summary>
        public static readonly DependencyProperty RowHeightProperty =
            DependencyProperty.Register("RowHeight", typeof(double), typeof(McCalendarPanel),
                new PropertyMetadata(17d));

        /// <summary>Минимальная ширина корневой сетки.</summary>
        public static readonly DependencyProperty MinRootGridWidthProperty =
            DependencyProperty.Register("MinRootGridWidth", typeof(double), typeof(McCalendarPanel), new PropertyMetadata(250d));

        /// <summary>Максимальная ширина корневой сетки.</summary>
        public static readonly DependencyProperty MaxRootGridWidthProperty =
            DependencyProperty.Register("MaxRootGridWidth", typeof(double), typeof(McCalendarPanel),
                new PropertyMetadata(250d));
        #endregion

        #region Внутренние переменные
        /// <summary>Внутренняя информация по календарю.</summary>
        private Calendar _calendar;

        // Stored when the template is applied. No handler reads it.
        private TabControl _rootTabControl;

        // The shared add and remove buttons check its IsSelected. When it is selected they act on
        // weeks; any other tab, or no such part in the template, makes them act on days.
        private TabItem _weeksTabItem;

        private TabItem _daysTabItem;

        private TabItem _parametersTabItem;

        // Kept so the date-picker handler can commit the cell at once, and so a rejected name edit
        // can be rolled back with CancelEdit.
        private DataGrid _weeksDataGrid;

        // Same role as the weeks grid, for the standalone days list.
        private DataGrid _daysDataGrid;

        private MenuItem _addWeekContextMenuItem;

        private MenuItem _removeWeekContextMenuItem;

        private MenuItem _addDayContextMenuItem;

        private MenuItem _removeDayContextMenuItem;

        private Button _addButton;

        private Button _removeButton;

        // Raises TimePeriodChanged with a column index into the selected week's Days and a row
        // index into that day's TimePeriods.
        private McTimeSpanGrid _selectWeekMcTimeSpanGrid;

        // Raises TimePeriodChanged with a row index into the selected day's TimePeriods. Its
        // column index is ignored.
        private McTimeSpanGrid _selectDayMcTimeSpanGrid;

        // All five parameter boxes share one LostFocus handler, which reloads a box from its
        // source when its binding holds an error.
        private TextBox _hoursInDayTextBox;
        private TextBox _daysInWeekTextBox;
        private TextBox _daysInMonthTextBox;
        private TextBox _daysInQuarterTextBox;
        private TextBox _daysInYearTextBox;

        // Its width, minus MinRootGridWidth, is written into MaxRootGridWidth on every size
        // change.
        private Grid _rootWeeksGrid;

        private Grid _rootDaysGrid;
        #endregion

        #region Сообщения

        /// <summary>
        /// Сообщение об изменении календаря.
        /// </summary>
        public static readonly RoutedEvent CalendarChangedEvent =
            EventManager.RegisterRoutedEvent("CalendarChanged", RoutingStrategy.Bubble,
                typeof(McCalendarPanelCalendarChangedEventHandler), typeof(McCalendarPanel));

        /// <summary>
        /// Сообщение об изменении календаря.
        /// </summary>
        public event McCalendarPanelCalendarChangedEventHandler CalendarChanged
        {
            // The CLR event wraps the routed event. A handler added here and one attached on an
            // ancestor for the bubbled event both receive the same raise.
            add { AddHandler(CalendarChangedEvent, value); }
            remove { RemoveHandler(CalendarChangedEvent, value); }
        }

        /// <summary>
        /// Обработчик изменения свойства <see cref="WeeksProperty"/>.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="eventArgs"></param>
        private static void WeeksPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            // Moves the CollectionChanged subscription from the old collection to the new one.
            // Only the current Weeks collection then feeds AddWeek and RemoveWeek into the queue,
            // and a null new value leaves nothing subscribed.
            var calendarPanel = dependencyObject as McCalendarPanel;
            if (calendarPanel != null)
            {
                var oldValue = eventArgs.OldValue as ObservableCollection<Week>;
                if (oldValue != null)
                {
                    oldValue.CollectionChanged -= calendarPanel.WeeksOnCollectionChanged;
                }

                var newValue = eventArgs.NewValue as ObservableCollection<Week>;
                if (newValue != null)
                {
                    newValue.CollectionChanged += calendarPanel.WeeksOnCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Обработчик изменения свойства <see cref="DaysProperty"/>.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="eventArgs"></param>
        private static void DaysPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            // Mirrors the weeks callback: only the current Days collection reports AddDay and
            // RemoveDay.
            var calendarPanel = dependencyObject as McCalendarPanel;
            if (calendarPanel != null)
            {
                var oldValue = eventArgs.OldValue as ObservableCollection<Day>;
                if (oldValue != null)
                {
                    oldValue.CollectionChanged -= calendarPanel.DaysOnCollectionChanged;
                }

                var newValue = eventArgs.NewValue as ObservableCollection<Day>;
                if (newValue != null)
                {
                    newValue.CollectionChanged += calendarPanel.DaysOnCollectionChanged;
                }
            }
        }

        // After SetCalendar this is the clone's own Weeks collection, so adding to or removing
        // from it edits the clone directly and also queues an action.
        public ObservableCollection<Week> Weeks
        {
            get
            {
                return (ObservableCollection<Week>)GetValue(WeeksProperty);
            }
            set
            {
                SetValue(WeeksProperty, value);
            }
        }

        // After SetCalendar this holds the clone's Days collection, so edits land in the clone.
        public ObservableCollection<Day> Days
        {
            get
            {
                return (ObservableCollection<Day>)GetValue(DaysProperty);
            }
            set
            {
                SetValue(DaysProperty, value);
            }
        }

        // Set by SetCalendar, AddItemInCalendar and RemoveItemInCalendar. The week time-span
        // handler indexes into its Days, and the remove path removes it.
        public Week SelectWeek
        {
            get
            {
                return (Week) GetValue(SelectWeekProperty);
            }
            set
            {
                SetValue(SelectWeekProperty, value);
            }
        }

        // The day time-span handler indexes into its TimePeriods, and the remove path removes it
        // from Days.
        public Day SelectDay
        {
            get
            {
                return (Day)GetValue(SelectDayProperty);
            }
            set
            {
                SetValue(SelectDayProperty, value);
            }
        }

        // AddTimeToTimePeriod uses it as the default length of a period. Its value arrives through
        // the one-way binding to the DataContext's HoursInDay.
        public int HoursInDay
        {
            get
            {
                return (int)GetValue(HoursInDayProperty);
            }
            set
            {
                SetValue(HoursInDayProperty, value);
            }
        }

        public int DaysInWeek
        {
            get
            {
                return (int)GetValue(DaysInWeekProperty);
            }
            set
            {
                SetValue(DaysInWeekProperty, value);
            }
        }

        public int DaysInMonth
        {
            get
            {
                return (int)GetValue(DaysInMonthProperty);
            }
            set
            {
                SetValue(DaysInMonthProperty, value);
            }
        }

        // Read through GetValue. The value reaches it only through the one-way binding set in the
        // constructor.
        public int DaysInQuarter
        {
            get
            {
                return (int)GetValue(DaysInQuarterProperty);
            }
            set
            {
            }
        }

        // Like DaysInQuarter, it is filled from the DataContext's DaysInYear through the
        // constructor's one-way binding.
        public int DaysInYear
        {
            get
            {
                return (int)GetValue(DaysInYearProperty);
            }
            set
            {
            }
        }

        public ImageSource AddImageSource
        {
            get
            {
                return (ImageSource)GetValue(AddImageSourceProperty);
            }
            set
            {
                SetValue(AddImageSourceProperty, value);
            }
        }

        public ImageSource RemoveImageSource
        {
            get
            {
                return (ImageSource)GetValue(RemoveImageSourceProperty);
            }
            set
            {
                SetValue(RemoveImageSourceProperty, value);
            }
        }

        public double RowHeight
        {
            get
            {
                return (double)GetValue(RowHeightProperty);
            }
            set
            {
                SetValue(RowHeightProperty, value);
            }
        }

        // Subtracted from a root grid's width to get MaxRootGridWidth. The default is 250.
        public double MinRootGridWidth
        {
            get
            {
                return (double)GetValue(MinRootGridWidthProperty);
            }
            set
            {
                SetValue(MinRootGridWidthProperty, value);
            }
        }

        // Recomputed whenever either root grid changes size. A 700-wide grid with the default
        // minimum of 250 gives 450, and a grid narrower than the minimum gives a negative value.
        public double MaxRootGridWidth
        {
            get
            {
                return (double)GetValue(MaxRootGridWidthProperty);
            }
            set
            {
                SetValue(MaxRootGridWidthProperty, value);
            }
        }
        #endregion

        // Points the default style key at this type, so the theme style for McCalendarPanel
        // supplies the template whose parts OnApplyTemplate looks up.
        static McCalendarPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McCalendarPanel),
                new FrameworkPropertyMetadata(typeof(McCalendarPanel)));
        }
        public McCalendarPanel()
        {
            // Created first because ParametersChangedCallback dereferences it whenever a bound
            // parameter changes, and the bindings set up below can cause such a change.
            _queueActions = new List<McCalendarPanelCalendarChangedAction>();
            // Replaces the collection instance shared by the metadata default with one per panel.
            // The change callbacks then attach this panel's CollectionChanged handlers to the new
            // collections.
            SetCurrentValue(WeeksProperty, new ObservableCollection<Week>());
            SetCurrentValue(DaysProperty, new ObservableCollection<Day>());
            // All five parameters flow from the calendar into the panel only; the calendar's
            // DaysInQuarter and DaysInYear are read-only (derived from DaysInMonth). The
            // bindings use relative paths, so they follow DataContext.
            SetBinding(HoursInDayProperty, new Binding("HoursInDay") { Mode = BindingMode.OneWay });
            SetBinding(DaysInWeekProperty, new Binding("DaysInWeek") { Mode = BindingMode.OneWay });
            SetBinding(DaysInMonthProperty, new Binding("DaysInMonth") { Mode = BindingMode.OneWay });
            SetBinding(DaysInQuarterProperty, new Binding("DaysInQuarter") { Mode = BindingMode.OneWay });
            SetBinding(DaysInYearProperty, new Binding("DaysInYear") { Mode = BindingMode.OneWay });
        }

        public void SetCalendar(Calendar calendar)
        {
            // With a calendar, the panel switches to a clone of it. Without one, it empties its
            // lists and zeroes the editable parameters.
            if (calendar != null)
            {
                // Устанавливаем текущий рабочий календарь как копию календаря.
                _calendar = calendar.Clone() as Calendar;
                // Runs before the clone's collections are assigned to Weeks and Days, while the
                // panel is not yet subscribed to them, so nothing done here is queued.
                NormalizeTimePeriods();

                // These assignments move the CollectionChanged subscriptions to the clone's
                // collections, so later additions and removals edit the clone and queue their
                // actions. They also add no actions, because the previous collections are
                // unsubscribed first.
                Weeks = _calendar.Weeks;
                Days = _calendar.Days;

                // FirstOrDefault gives null for an empty list, which leaves nothing selected.
                if (Weeks != null)
                {
                    SelectWeek = Weeks.FirstOrDefault();
                }
                if (Days != null)
                {
                    SelectDay = Days.FirstOrDefault();
                }

                // Set last. The five parameter bindings resolve against the DataContext and now
                // pull the clone's values, and any value change queues ParameterChanged once.
                DataContext = _calendar;
            }
            else
            {
                // Weeks still holds the previous clone's collection, so clearing it also empties
                // _calendar's weeks. The Reset this raises is queued as None, and _calendar and
                // DataContext keep the previous calendar.
                if (Weeks != null)
                {
                    Weeks.Clear();
                }
                else
                {
                    Weeks = new ObservableCollection<Week>();
                }
                if (Days != null)
                {
                    Days.Clear();
                }
                else
                {
                    Days = new ObservableCollection<Day>();
                }
                SelectWeek = null;
                SelectDay = null;

                // Each value change runs ParametersChangedCallback, which adds ParameterChanged
                // only if the queue does not already hold it.
                HoursInDay = 0;
                DaysInWeek = 0;
                DaysInMonth = 0;
            }
        }


        private void AddItemInCalendar(bool isWeek)
        {
            // The week branch needs a week flagged IsDefault to copy. The else branch builds a day
            // from scratch instead.
            if (isWeek && Weeks != null)
            {
                // Базовый образец недели, по нему будем создавать все новые дни.
                var baseWeek = Weeks.FirstOrDefault(item => item.IsDefault);
                // If no week is flagged IsDefault, no week is added.
                if (baseWeek != null)
                {
                    // Новое имя представляет из себя имя "по умолчанию" + число следующего элемента.
                    string addWeekName = McGanttChartResources.McGanttChart_NewWeek;
                    // The loop tries suffixes 1 to Count+1. Only Count names can collide, so one
                    // suffix is always free. For example, with names "N 1" and "N 3" among three
                    // weeks, 1 is taken and 2 is free, giving "N 2".
                    for (int i = 1; i <= Weeks.Count + 1; i++)
                    {
                        if (Weeks.FirstOrDefault(item => string.CompareOrdinal(item.Name, addWeekName + " " + i) == 0) == null)
                        {
                            addWeekName = addWeekName + " " + i;
                            break;
                        }
                    }

                    // The new week covers seven calendar days, from today through today plus six
                    // days.
                    var fromDate = DateTime.Today;
                    var toDate = fromDate.AddDays(6);

                    // The clone carries over the default week's days and periods. Only the name,
                    // range and flag change. IsDefault is cleared so the begin-edit and remove
                    // guards do not block the new week.
                    var newWeek = baseWeek.Clone() as Week;
                    if (newWeek != null)
                    {
                        newWeek.Name = addWeekName;
                        newWeek.From = fromDate;
                        newWeek.To = toDate;
                        newWeek.IsDefault = false;

                        // Adding raises CollectionChanged, which queues AddWeek before the
                        // selection moves to the new week.
                        Weeks.Add(newWeek);
                        SelectWeek = newWeek;
                    }
                }
            }
            else
            if (Days != null)
            {
                // Новое имя представляет из себя имя "по умолчанию" + число следующего элемента.
                string addDayName = McGanttChartResources.McGanttChart_NewDay;
                // Same free-suffix search as for weeks, over the Days list and the day name from
                // resources.
                for (int i = 1; i <= Days.Count + 1; i++)
                {
                    if (Days.FirstOrDefault(item => string.CompareOrdinal(item.Name, addDayName + " " + i) == 0) == null)
                    {
                        addDayName = addDayName + " " + i;
                        break;
                    }
                }
                // Steps forward from today to the first date that no existing day uses. If today
                // and tomorrow are taken, the new day falls on the day after tomorrow.
                var addDayDate = DateTime.Today;
                while (Days.FirstOrDefault(item => item.Date == addDayDate) != null)
                {
                    addDayDate = addDayDate.AddDays(1);
                }

                // The new day starts with a single zero-length period. It gets its trailing empty
                // slot only at the next NormalizeTimePeriods.
                var newDay = new Day(addDayName, addDayDate, new List<TimePeriod>());
                newDay.TimePeriods.Add(new TimePeriod(TimeSpan.Zero, TimeSpan.Zero));

                // Queues AddDay through the collection handler, then selects the new day.
                Days.Add(newDay);
                SelectDay = newDay;
            }
        }

        private void RemoveItemInCalendar(bool isWeek)
        {
            if (isWeek && Weeks != null)
            {
                // The default week is never removed. After a removal, selection falls to the first
                // remaining week, or to null when the list is empty.
                if (SelectWeek != null && !SelectWeek.IsDefault)
                {
                    Weeks.Remove(SelectWeek);
                    SelectWeek = Weeks.FirstOrDefault();
                }
            }
            else if (Days != null && SelectDay != null)
            {
                // Removing queues RemoveDay. Selection then moves to the first remaining day, or
                // to null when none remain.
                Days.Remove(SelectDay);
                SelectDay = Days.FirstOrDefault();
            }
        }

        private void AddEmptyTimePeriods()
        {
            // Pads each week so its days share one period count, one more than the longest day.
            // Days with 2, 0 and 1 periods become 3, 3 and 3. Max needs each week to have at least
            // one day, because an empty Days sequence throws InvalidOperationException.
            foreach (var week in _calendar.Weeks)
            {
                // Рассчитываем максимальное количество time-periods в рамках одной недели.
                int maxCountTimePeriodsInWeek = week.Days.Max(day => day.TimePeriods.Count) + 1;

                // Необходимо добавить ещё одно пустое time-period для каждого дня,
                // чтобы пользователь мог добавить новый элемент.

                foreach (var day in week.Days)
                {
                    // Starts at the day's current count, so a day that already has the maximum
                    // gets exactly one empty slot.
                    for (int i = day.TimePeriods.Count; i < maxCountTimePeriodsInWeek; i++)
                    {
                        day.TimePeriods.Add(new TimePeriod());
                    }
                }
            }

            // Выполняем аналогичные операции с днями, вне контекста недель.
            foreach (var day in _calendar.Days)
            {
                // Standalone days are not aligned with each other. Each gets exactly one extra
                // empty period, whatever its count.
                day.TimePeriods.Add(new TimePeriod());
            }
        }

        /// <summary>
        /// Проверка на уникальность имени недели.
        /// </summary>
        /// <param name="newWeekName"></param>
        /// <returns></returns>
        private bool IsUniqueWeekName(string newWeekName)
        {
            // A null or empty name is never unique, so clearing a name cell rolls the edit back.
            if (string.IsNullOrEmpty(newWeekName))
            {
                return false;
            }

            // The comparison ignores case under the current culture, so "Week" and "week" collide.
            // The edited row's Name still holds its old value during CellEditEnding, so an
            // unchanged name counts as a duplicate.
            int count = Weeks.Count(item => string.Compare(item.Name, newWeekName, StringComparison.CurrentCultureIgnoreCase) == 0);
            return count == 0;
        }

        /// <summary>
        /// Проверка на уникальность имени дня.
        /// </summary>
        /// <param name="newDayName"></param>
        /// <returns></returns>
        private bool IsUniqueDayName(string newDayName)
        {
            // Null or empty day names are rejected before any comparison.
            if (string.IsNullOrEmpty(newDayName))
            {
                return false;
            }

            // Case-insensitive, current-culture comparison over every day, including the one being
            // edited.
            int count = Days.Count(item => string.Compare(item.Name, newDayName, StringComparison.CurrentCultureIgnoreCase) == 0);
            return count == 0;
        }

        private void NormalizeTimePeriods()
        {
            // Needs _calendar to be set. It works on the clone: Calendar.RemoveUnnecessary runs
            // first, then the empty-slot padding.
            _calendar.RemoveUnnecessary();
            // SetCalendar, each accepted week cell edit and each time-period change all call this
            // same pair.
            AddEmptyTimePeriods();
        }

        /// <summary>
        /// Рассчитывает время оканчания дня в соответствии с _hoursInDay.
        /// </summary>
        /// <param name="timePeriod"></param>
        private void AddTimeToTimePeriod(TimePeriod timePeriod)
        {
            // Изначально, данные по дню имеют секунды в начальном времени
            // и 0 в первоначальных значениях.
            // Нужно эти нулевые значения выставить в соответствии с _hoursInDay.
            if (timePeriod.From > timePeriod.To)
            {
                // Если из-за добавления максимальных часов, 
                // применится "эффект кольца" - можем перескочить на другие сутки, то выполняем привязку к верху.
                if (timePeriod.From + new TimeSpan(HoursInDay, 0, 0) >= TimePeriod.MaxTime)
                {
                    // If From plus HoursInDay reaches or passes TimePeriod.MaxTime, the end is
                    // pinned to MaxTime instead of wrapping into the next day.
                    timePeriod.To = TimePeriod.MaxTime;
                }
                else
                {
                    // With HoursInDay 8, From 09:00 and To 00:00, To becomes 17:00. A period whose
                    // From is not after its To is left unchanged.
                    timePeriod.To = timePeriod.From + new TimeSpan(HoursInDay, 0, 0);
                }
            }
        }

        private void OnRaiseCalendarChanged()
        {
            // ChangedActions gets the queue list itself, not a copy. The Clear below runs as soon
            // as RaiseEvent returns, so handlers must read it synchronously, and a kept reference
            // later shows an empty list.
            RaiseEvent(new McCalendarPanelCalendarChangedEventArgs(CalendarChangedEvent)
            {
                ChangedActions = _queueActions,
                Calendar = _calendar.Clone() as Calendar
            });

            // Emptying the queue means the next raise reports only changes made after this one.
            _queueActions.Clear();
        }

        #region Weeks
        /// <summary>Событие, возникающие прежде чем начаться редактированию. Для базового образца "Рабочая неделя", редактирование отменяется.</summary>
        private void WeeksDataGridOnBeginningEdit(object sender, DataGridBeginningEditEventArgs eventArgs)
        {
            // Cancelling here keeps rows of the week flagged IsDefault read-only in the grid.
            DataGridRow dataGridRow = eventArgs.Row;
            if (dataGridRow != null)
            {
                var week = dataGridRow.Item as Week;
                if (week != null)
                {
                    if (week.IsDefault)
                    {
                        eventArgs.Cancel = true;
                    }
                }
            }
        }

        private void WeeksDataGridOnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs eventArgs)
        {
            // The date-picker subscription lasts for this edit only. CellEditEnding removes it.
            var datePicker = eventArgs.EditingElement.FindVisualChild<DatePicker>();
            if (datePicker != null)
            {
                datePicker.SelectedDateChanged += WeeksDatePickerOnSelectedDateChanged;
            }

            // Records the column by display position. Later it decides the queued action: 1 is the
            // name, 2 or 3 is a date, and anything else is None.
            _editColumnIndex = eventArgs.Column.DisplayIndex;

            // The editing element may be the TextBox itself or may contain one, so the lookup
            // falls back to a visual-tree search.
            TextBox textBox = (eventArgs.EditingElement as TextBox) ?? eventArgs.EditingElement.FindVisualChild<TextBox>();
            if (textBox != null)
            {
                // Событие задумано так, чтобы при активации элемента, сразу выдели весь текст.
                textBox.GotFocus += (s, e) => textBox.SelectAll();

                // Событие срабатывает, если текущий элемент получило фокус.
                textBox.Focus();
            }
        }

        private void WeeksDatePickerOnSelectedDateChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Committing as soon as a date is picked ends the cell edit, which runs CellEditEnding
            // without the user leaving the cell.
            _weeksDataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
        }

        private void WeeksDataGridOnCellEditEnding(object sender, DataGridCellEditEndingEventArgs eventArgs)
        {
            // The date picker is detached before the re-entry check, so a nested call still
            // removes the subscription.
            var datePicker = eventArgs.EditingElement.FindVisualChild<DatePicker>();
            if (datePicker != null)
            {
                datePicker.SelectedDateChanged -= WeeksDatePickerOnSelectedDateChanged;
            }

            // CancelEdit below raises CellEditEnding again. The flag makes that nested call return
            // at once, and the finally block resets the flag.
            if (_isManualEndEdit)
            {
                return;
            }

            try
            {
                _isManualEndEdit = true;
                var textBox = (eventArgs.EditingElement as TextBox) ?? eventArgs.EditingElement.FindVisualChild<TextBox>();
                // When no TextBox is found, or its text matches an existing week name, the edit is
                // cancelled and nothing is queued.
                if (textBox != null && IsUniqueWeekName(textBox.Text))
                {
                    // For example, editing display column 2 queues WeekDateChanged, and column 1
                    // queues WeekNameChanged.
                    _queueActions.Add(_editColumnIndex == 1
                        ? McCalendarPanelCalendarChangedAction.WeekNameChanged
                        : (_editColumnIndex == 2 || _editColumnIndex == 3)
                            ? McCalendarPanelCalendarChangedAction.WeekDateChanged
                            : McCalendarPanelCalendarChangedAction.None);

                    // Week edits re-run normalization on the clone after the action is queued.
                    NormalizeTimePeriods();
                }
                else
                {
                    // Если имя не уникальное, возвращаем начальное значения.
                    _weeksDataGrid.CancelEdit();
                }
            }
            finally
            {
                _isManualEndEdit = false;
            }
        }
        #endregion

        #region Days
        /// <summary>Событие обработки элемента редактирования для последующего отслеживания.</summary>
        private void DaysDataGridOnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs eventArgs)
        {
            // Same preparation as for weeks. The subscription is dropped in the days
            // CellEditEnding handler.
            var datePicker = eventArgs.EditingElement.FindVisualChild<DatePicker>();
            if (datePicker != null)
            {
                datePicker.SelectedDateChanged += DaysDatePickerOnSelectedDateChanged;
            }

            _editColumnIndex = eventArgs.Column.DisplayIndex;

            TextBox textBox = eventArgs.EditingElement as TextBox ??
                              eventArgs.EditingElement.FindVisualChild<TextBox>();
            if (textBox != null)
            {
                // Событие задумано так, чтобы при активации элемента, сразу выдели весь текст.
                textBox.GotFocus += (s, e) => textBox.SelectAll();

                // Событие срабатывает, если текущий элемент получило фокус.
                textBox.Focus();
            }
        }

        private void DaysDatePickerOnSelectedDateChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Picking a date commits the day cell at once, which runs
            // DaysDataGridOnCellEditEnding.
            _daysDataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
        }

        private void DaysDataGridOnCellEditEnding(object sender, DataGridCellEditEndingEventArgs eventArgs)
        {
            // Returns during the nested CellEditEnding that CancelEdit raises. In that nested call
            // the date picker stays subscribed until the outer call detaches it.
            if (_isManualEndEdit)
            {
                return;
            }

            var datePicker = eventArgs.EditingElement.FindVisualChild<DatePicker>();
            if (datePicker != null)
            {
                datePicker.SelectedDateChanged -= DaysDatePickerOnSelectedDateChanged;
            }

            try
            {
                _isManualEndEdit = true;
                var textBox = (eventArgs.EditingElement as TextBox) ?? eventArgs.EditingElement.FindVisualChild<TextBox>();
                // A day name that is null, empty or a case-insensitive duplicate rolls the cell
                // back.
                if (textBox != null && IsUniqueDayName(textBox.Text))
                {
                    // Column 1 maps to DayNameChanged, columns 2 and 3 to DayDateChanged, and any
                    // other column to None.
                    _queueActions.Add(_editColumnIndex == 1
                        ? McCalendarPanelCalendarChangedAction.DayNameChanged
                        : (_editColumnIndex == 2 || _editColumnIndex == 3)
                            ? McCalendarPanelCalendarChangedAction.DayDateChanged
                            : McCalendarPanelCalendarChangedAction.None);
                }
                else
                {
                    _daysDataGrid.CancelEdit();
                }
            }
            finally
            {
                _isManualEndEdit = false;
            }
        }
        #endregion

        #region Context menus

        private void RemoveButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Acts on weeks only while the weeks tab is selected. The days and parameters tabs
            // both route to days.
            RemoveItemInCalendar((_weeksTabItem != null && _weeksTabItem.IsSelected));
        }

        private void AddButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Uses the same tab test as the remove button.
            AddItemInCalendar((_weeksTabItem != null && _weeksTabItem.IsSelected));
        }

        private void AddWeekContextMenuItemOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // The context menu items name their target directly and ignore the selected tab.
            AddItemInCalendar(true);
        }

        private void RemoveWeekContextMenuItemOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            RemoveItemInCalendar(true);
        }

        private void AddDayContextMenuItemOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            AddItemInCalendar(false);
        }

        private void RemoveDayContextMenuItemOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            RemoveItemInCalendar(false);
        }
        #endregion

        private void WeeksOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Add maps to AddWeek and Remove to RemoveWeek. Replace, Move and Reset (from Clear)
            // are queued as None, and every change adds one entry, so duplicates accumulate.
            _queueActions.Add(eventArgs.Action == NotifyCollectionChangedAction.Add
                ? McCalendarPanelCalendarChangedAction.AddWeek
                : eventArgs.Action == NotifyCollectionChangedAction.Remove
                    ? McCalendarPanelCalendarChangedAction.RemoveWeek
                    : McCalendarPanelCalendarChangedAction.None);
        }

        private void DaysOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // The same mapping for days, including None for Reset when SetCalendar clears the
            // list.
            _queueActions.Add(eventArgs.Action == NotifyCollectionChangedAction.Add
                ? McCalendarPanelCalendarChangedAction.AddDay
                : eventArgs.Action == NotifyCollectionChangedAction.Remove
                    ? McCalendarPanelCalendarChangedAction.RemoveDay
                    : McCalendarPanelCalendarChangedAction.None);
        }

        private void SelectWeekMcTimeSpanGridOnTimePeriodChanged(object sender, McTimeSpanGridTimePeriodChangedEventArgs eventArgs)
        {
            // Columns at or past the selected week's day count are ignored. RowIndex is used
            // without a check, so it must fall within that day's periods, which
            // AddEmptyTimePeriods pads to the same length for every day of a week.
            if (SelectWeek != null && eventArgs.ColumnIndex < SelectWeek.Days.Count)
            {
                Day day = SelectWeek.Days[eventArgs.ColumnIndex];
                AddTimeToTimePeriod(day.TimePeriods[eventArgs.RowIndex]);
            }
            // Normalization and the queue entry happen even when no period was adjusted. Every
            // change adds another WeekTimePeriodChanged.
            NormalizeTimePeriods();

            _queueActions.Add(McCalendarPanelCalendarChangedAction.WeekTimePeriodChanged);            
        }

        private void SelectDayMcTimeSpanGridOnTimePeriodChanged(object sender, McTimeSpanGridTimePeriodChangedEventArgs eventArgs)
        {
            if (SelectDay != null)
            {
                // RowIndex indexes the selected day's periods directly and must be in range.
                AddTimeToTimePeriod(SelectDay.TimePeriods[eventArgs.RowIndex]);
            }
            NormalizeTimePeriods();

            // Queued on every change, so several edits before the mouse leaves yield several
            // entries.
            _queueActions.Add(McCalendarPanelCalendarChangedAction.DayTimePeriodChanged);
        }

        private static void ParametersChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            var calendarPanel = dependencyObject as McCalendarPanel;
            // Any of the five parameters queues ParameterChanged, and at most one such entry is
            // held between raises. This includes value changes that come from the bindings after
            // SetCalendar replaces the DataContext.
            if (calendarPanel != null && !calendarPanel._queueActions.Contains(McCalendarPanelCalendarChangedAction.ParameterChanged))
            {
                calendarPanel._queueActions.Add(McCalendarPanelCalendarChangedAction.ParameterChanged);
            }
        }

        private void ParametersTextBoxOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // When the text box's binding holds an error, such as text that fails conversion,
                // UpdateTarget reloads the source value. The invalid text is discarded when focus
                // leaves.
                var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                if (bindingExpression != null && bindingExpression.HasError)
                {
                    bindingExpression.UpdateTarget();
                }
            }
        }

        private void RootDaysGridOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (_rootDaysGrid != null)
            {
                // With a 600-wide days grid and the default minimum of 250, MaxRootGridWidth
                // becomes 350.
                MaxRootGridWidth = _rootDaysGrid.ActualWidth - MinRootGridWidth;
            }
        }

        private void RootWeeksGridOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (_rootWeeksGrid != null)
            {
                // Same calculation for the weeks grid. Whichever grid resized last sets the shared
                // value.
                MaxRootGridWidth = _rootWeeksGrid.ActualWidth - MinRootGridWidth;
            }
        }

        #region OverrideMetadata
        // ReSharper disable InconsistentNaming
        public const string PARTRootTabControl = "PART_RootTabControl";

        // Each constant must match the x:Name of an element in the control template, or FindName
        // returns null for it.
        public const string PARTWeeksTabItem = "PART_WeeksTabItem";

        public const string PARTDaysTabItem = "PART_DaysTabItem";

        public const string PARTParametersTabItem = "PART_ParametersTabItem";

        public const string PARTWeeksDataGrid = "PART_WeeksDataGrid";

        public const string PARTDaysDataGrid = "PART_DaysDataGrid";

        public const string PARTAddWeekContextMenuItem = "PART_AddWeekContextMenuItem";

        public const string PARTRemoveWeekContextMenuItem = "PART_RemoveWeekContextMenuItem";

        public const string PARTAddDayContextMenuItem = "PART_AddDayContextMenuItem";

        public const string PARTRemoveDayContextMenuItem = "PART_RemoveDayContextMenuItem";

        public const string PARTAddButton = "PART_AddButton";

        public const string PARTRemoveButton = "PART_RemoveButton";

        public const string PARTSelectWeekMcTimeSpanGrid = "PART_SelectWeekMcTimeSpanGrid";

        public const string PARTSelectDayMcTimeSpanGrid = "PART_SelectDayMcTimeSpanGrid";

        public const string PARTHoursInDayTextBox = "PART_HoursInDayTextBox";

        public const string PARTDaysInWeekTextBox = "PART_DaysInWeekTextBox";

        public const string PARTDaysInMonthTextBox = "PART_DaysInMonthTextBox";

        public const string PARTDaysInQuarterTextBox = "PART_DaysInQuarterTextBox";

        public const string PARTDaysInYearTextBox = "PART_DaysInYearTextBox";

        public const string PARTRootWeeksGrid = "PART_RootWeeksGrid";

        public const string PARTRootDaysGrid = "PART_RootDaysGrid";
        // ReSharper restore InconsistentNaming

        public override void OnApplyTemplate()
        {
            // The base call runs first so the template is applied before any lookup.
            base.OnApplyTemplate();

            // Without a template no parts are wired. The MouseLeave subscription inside this block
            // is also skipped, so CalendarChanged is never raised.
            if (Template != null)
            {
                // Основная вкладка для конструктора календарей.
                _rootTabControl = Template.FindName(PARTRootTabControl, this) as TabControl;

                // Вкладка создания, редактирования, удаления неделей.
                _weeksTabItem = Template.FindName(PARTWeeksTabItem, this) as TabItem;

                // Вкладка создания, редактирования, удаления дней.
                _daysTabItem = Template.FindName(PARTDaysTabItem, this) as TabItem;

                // Вкладка изменения параметров календаря.
                _parametersTabItem = Template.FindName(PARTParametersTabItem, this) as TabItem;

                // Внутренняя таблица для создания, редактирования, удаления недель.
                _weeksDataGrid = Template.FindName(PARTWeeksDataGrid, this) as DataGrid;

                // BeginningEdit is wired only for weeks, because only week rows have an IsDefault
                // flag that blocks editing.
                if (_weeksDataGrid != null)
                {
                    _weeksDataGrid.BeginningEdit += WeeksDataGridOnBeginningEdit;
                    _weeksDataGrid.PreparingCellForEdit += WeeksDataGridOnPreparingCellForEdit;
                    _weeksDataGrid.CellEditEnding += WeeksDataGridOnCellEditEnding;
                }

                // Внутренняя таблица для создания, редактирования, удаления дней.
                _daysDataGrid = Template.FindName(PARTDaysDataGrid, this) as DataGrid;

                if (_daysDataGrid != null)
                {
                    _daysDataGrid.PreparingCellForEdit += DaysDataGridOnPreparingCellForEdit;
                    _daysDataGrid.CellEditEnding += DaysDataGridOnCellEditEnding;
                }

                // Контекстное меню для добавления недели.
                _addWeekContextMenuItem = Template.FindName(PARTAddWeekContextMenuItem, this) as MenuItem;

                if (_addWeekContextMenuItem != null)
                {
                    _addWeekContextMenuItem.Click += AddWeekContextMenuItemOnClick;
                }

                // Контекстное меню для удаления недели.
                _removeWeekContextMenuItem = Template.FindName(PARTRemoveWeekContextMenuItem, this) as MenuItem;

                if (_removeWeekContextMenuItem != null)
                {
                    _removeWeekContextMenuItem.Click += RemoveWeekContextMenuItemOnClick;
                }

                // Контекстное меню для добавления дней.
                _addDayContextMenuItem = Template.FindName(PARTAddDayContextMenuItem, this) as MenuItem;

                if (_addDayContextMenuItem != null)
                {
                    _addDayContextMenuItem.Click += AddDayContextMenuItemOnClick;
                }

                // Контекстное меню для удаления дней.
                _removeDayContextMenuItem = Template.FindName(PARTRemoveDayContextMenuItem, this) as MenuItem;

                if (_removeDayContextMenuItem != null)
                {
                    _removeDayContextMenuItem.Click += RemoveDayContextMenuItemOnClick;
                }

                // Кнопка добавления недели/дня.
                _addButton = Template.FindName(PARTAddButton, this) as Button;

                // The add and remove buttons share one handler pair that picks weeks or days from
                // the selected tab.
                if (_addButton != null)
                {
                    _addButton.Click += AddButtonOnClick;
                }

                // Кнопка удаления недели/дня.
                _removeButton = Template.FindName(PARTRemoveButton, this) as Button;

                if (_removeButton != null)
                {
                    _removeButton.Click += RemoveButtonOnClick;
                }

                // Сетка обработки временных периодов по неделям.
                _selectWeekMcTimeSpanGrid = Template.FindName(PARTSelectWeekMcTimeSpanGrid, this) 
                    as McTimeSpanGrid;

                // This subscription is the only path by which a week period edit reaches
                // AddTimeToTimePeriod and the queue.
                if (_selectWeekMcTimeSpanGrid != null)
                {
                    _selectWeekMcTimeSpanGrid.TimePeriodChanged += SelectWeekMcTimeSpanGridOnTimePeriodChanged;
                }

                // Сетка обработки временных периодов по дням.
                _selectDayMcTimeSpanGrid = Template.FindName(PARTSelectDayMcTimeSpanGrid, this) 
                    as McTimeSpanGrid;

                if (_selectDayMcTimeSpanGrid != null)
                {
                    _selectDayMcTimeSpanGrid.TimePeriodChanged += SelectDayMcTimeSpanGridOnTimePeriodChanged;
                }

                #region Parameters 
                // Элемент для работы с "часами в день".
                _hoursInDayTextBox = Template.FindName(PARTHoursInDayTextBox, this) as TextBox;

                // The same LostFocus handler serves all five parameter boxes. It only repairs
                // binding errors and queues nothing itself.
                if (_hoursInDayTextBox != null)
                {
                    _hoursInDayTextBox.LostFocus += ParametersTextBoxOnLostFocus;
                }

                // Элемент для работы с "дней в неделе".
                _daysInWeekTextBox = Template.FindName(PARTDaysInWeekTextBox, this) as TextBox;

                if (_daysInWeekTextBox != null)
                {
                    _daysInWeekTextBox.LostFocus += ParametersTextBoxOnLostFocus;
                }

                // Элемент для работы с "дней в месяце".
                _daysInMonthTextBox = Template.FindName(PARTDaysInMonthTextBox, this) as TextBox;

                if (_daysInMonthTextBox != null)
                {
                    _daysInMonthTextBox.LostFocus += ParametersTextBoxOnLostFocus;
                }

                // Элемент для работы с "дней в квартале".
                _daysInQuarterTextBox = Template.FindName(PARTDaysInQuarterTextBox, this) as TextBox;

                if (_daysInQuarterTextBox != null)
                {
                    _daysInQuarterTextBox.LostFocus += ParametersTextBoxOnLostFocus;
                }

                // Элемент для работы с "дней в году".
                _daysInYearTextBox = Template.FindName(PARTDaysInYearTextBox, this) as TextBox;

                if (_daysInYearTextBox != null)
                {
                    _daysInYearTextBox.LostFocus += ParametersTextBoxOnLostFocus;
                }
                #endregion

                // Корневая сетка для недель.
                _rootWeeksGrid = Template.FindName(PARTRootWeeksGrid, this) as Grid;

                if (_rootWeeksGrid != null)
                {
                    _rootWeeksGrid.SizeChanged += RootWeeksGridOnSizeChanged;
                }

                // Корневая сетка для дней.
                _rootDaysGrid = Template.FindName(PARTRootDaysGrid, this) as Grid;
                
                // Both root grids write MaxRootGridWidth when they resize.
                if (_rootDaysGrid != null)
                {
                    _rootDaysGrid.SizeChanged += RootDaysGridOnSizeChanged;
                }

                // Выполняем генерацию сообщения об изменений календаря после того,
                // как курсор покинет область контрола.
                MouseLeave += OnMouseLeave;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs args)
        {
            // Raises only when something is queued and a calendar has been set. For example,
            // adding a week and renaming it, then moving the mouse out, sends AddWeek and
            // WeekNameChanged in one event.
            if (_queueActions.Count > 0 && _calendar != null)
            {
                OnRaiseCalendarChanged();
            }
        }
        #endregion

        #region Внутренние переменные
        /// <summary>
        /// Признак выполняемого завершения редактирования, защищает от повторного входа.
        /// </summary>
        private bool _isManualEndEdit;

        /// <summary>
        /// Индекс редактируемого столбца.
        /// </summary>
        private int _editColumnIndex;

        /// <summary>
        /// Элементы, которые нужно разместить сообщении об изменившемся календаре.
        /// </summary>
        private readonly List<McCalendarPanelCalendarChangedAction> _queueActions;
        #endregion
    }
}
