/*
 * Declares the shared vocabulary of the Gantt chart: duration, dependence, scale and change-action
 * enumerations, the event-argument classes with their handler delegates, and the interfaces of the
 * schedule helper and resolver. McGanttScheduleBase holds the task dictionary, cached calendar and
 * variant start date that SetProjectData hands in. Its GetTask and GetDay read that state and give
 * null instead of failing when nothing is set or found. The second namespace block adds the
 * language list, the variants dialog model, and McTimeSpanGrid. That grid reports which cell's
 * time period was edited once an edit is committed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Pelvira.GanttChart;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    // Enumerations, event arguments and handlers of the Gantt chart that its files name and no
    // file defines.

    /// <summary>
    /// Duration units. The first thirteen keep the order of McNetGanttJobDurationType, which the
    /// chart casts to and from; Hour, Day and Week name the astronomic units that
    /// Task.IsNormaDurationType treats as calendar time, Month and Quarter add calendar months.
    /// </summary>
    public enum TaskDurationType
    {
        /// <summary>
        /// Values are implicit: AstroSecond is 0, NormaDay 8, NormaYear 12, Month 13 and Quarter
        /// 14. Inserting a member shifts every later number.
        /// </summary>
        AstroSecond, AstroMinute, AstroHour, AstroDay, AstroWeek,
        NormaSecond, NormaMinute, NormaHour, NormaDay, NormaWeek, NormaMonth, NormaQuarter, NormaYear,
        Month, Quarter,
        /// <summary>
        /// These are aliases sharing values with AstroHour, AstroDay and AstroWeek. A switch cannot
        /// label both names of a pair, and ToString may print either name.
        /// </summary>
        Hour = AstroHour, Day = AstroDay, Week = AstroWeek
    }

    public enum DependenceType { FinishStart, StartStart, FinishFinish, StartFinish }

    public enum TaskSchedulingType { Auto, Manual }

    /// <summary>Chart scales: the coarse level first, the fine level second.</summary>
    public enum ScaleType { WeeksDays, MonthsWeeks, QuartersMonths, YearsQuarters, Day }

    public enum TimelineType { Hours, Days, Weeks, Months, Quarters, Years }

    /// <summary>
    /// Matches GanttChartPanelViewTaskChangedType except for IsSchedulingError. Because of that
    /// extra member, ScheduleDone is 7 here but 6 there, so converting between the two by cast
    /// mismatches from that point on.
    /// </summary>
    public enum TaskChangedEventArgsAction { Start, Finish, Position, Duration, DurationType, Completed, IsSchedulingError, ScheduleDone }

    /// <summary>
    /// Each value names one action carried by GanttChartSetTasksArgs.ActionType.
    /// </summary>
    public enum GanttChartSetTasksActionType { Reset, Add, SelectionErase, SelectionMoveUp, SelectionMoveDown, SelectionMoveLeft, SelectionMoveRight, Expand, Collapse }

    public enum GanttChartPanelViewTaskChangedType { Start, Finish, Position, Duration, DurationType, Completed, ScheduleDone }

    public enum GanttChartPanelViewDependenceChangedType { Create, Remove, DelayChanged }

    public enum GanttChartViewTaskDateChangedType { Start, Finish, Position }

    public enum McCalendarPanelCalendarChangedAction
    {
        /// <summary>
        /// None is 0, the value of a default-initialised action.
        /// </summary>
        None, AddWeek, RemoveWeek, AddDay, RemoveDay, WeekNameChanged, WeekDateChanged, DayNameChanged, DayDateChanged,
        WeekTimePeriodChanged, DayTimePeriodChanged, ParameterChanged
    }

    public class TaskChangedEventArgs : EventArgs
    {
        public TaskChangedEventArgs(TaskChangedEventArgsAction action) { Action = action; }
        public TaskChangedEventArgsAction Action { get; private set; }
    }

    /// <summary>One action of a SetTasks call.</summary>
    public class GanttChartSetTasksArgs
    {
        /// <summary>
        /// Together with the ids below, this describes one step; ScheduleCalculate marks whether
        /// the step asks for the schedule to be recomputed.
        /// </summary>
        public GanttChartSetTasksActionType ActionType { get; set; }
        public bool ScheduleCalculate { get; set; }
        public uint ActionId { get; set; }
        public uint ParentId { get; set; }
        public uint GrandParentId { get; set; }
        /// <summary>
        /// Not initialised, so it is null unless the creator assigns a list.
        /// </summary>
        public List<uint> SelectedIds { get; set; }
    }

    /// <summary>Vertical scroll state of the task rows (position, range, page).</summary>
    public class ScrollInfo
    {
        public int nMin { get; set; }
        public int nMax { get; set; }
        public int nPage { get; set; }
        public int nPos { get; set; }
    }

    /// <summary>Everything SetProjectData takes: variants, calendars, active variant and scale.</summary>
    public class McGanttProjectData
    {
        /// <summary>
        /// Stores the lists passed in without copying, so later changes to them show through this
        /// object.
        /// </summary>
        public McGanttProjectData(List<ScheduleVariant> variants, List<Calendar> calendars, List<Calendar> defaultCalendars, string activeVariantName, ScaleType chartScaleType)
        {
            Variants = variants;
            Calendars = calendars;
            DefaultCalendars = defaultCalendars;
            ActiveVariantName = activeVariantName;
            ChartScaleType = chartScaleType;
        }

        public List<ScheduleVariant> Variants { get; private set; }
        public List<Calendar> Calendars { get; private set; }
        public List<Calendar> DefaultCalendars { get; private set; }
        public string ActiveVariantName { get; private set; }
        public ScaleType ChartScaleType { get; private set; }
    }

    public class GanttChartPanelViewTaskChangedEventArgs : EventArgs
    {
        public GanttChartPanelViewTaskChangedType ChangedType { get; set; }
        public Task Task { get; set; }
    }

    public class GanttChartPanelViewDependenceChangedEventArgs : EventArgs
    {
        public GanttChartPanelViewDependenceChangedType ChangedType { get; set; }
        public uint FromId { get; set; }
        public uint ToId { get; set; }
        public DependenceType DependenceType { get; set; }
        /// <summary>
        /// Together with DurationUnit, this carries a dependence delay as a number and a unit, like
        /// McsDelayDependenceDialogViewModel's Duration and DurationUnit.
        /// </summary>
        public double Duration { get; set; }
        public TaskDurationType DurationUnit { get; set; }
    }

    public class GanttChartPanelViewSelectedItemIdsChangedEventArgs : EventArgs
    {
        public IList<uint> SelectedTasksIds { get; set; }
    }

    public class GanttChartScaleTypeChangedEventArgs : EventArgs
    {
        public GanttChartScaleTypeChangedEventArgs(ScaleType scaleType) { ScaleType = scaleType; }
        public ScaleType ScaleType { get; private set; }
    }

    public class GanttChartVariantChangedEventArgs : EventArgs
    {
        public GanttChartVariantChangedEventArgs(ScheduleVariant variant) { Variant = variant; }
        public ScheduleVariant Variant { get; private set; }
    }

    public class VariantDataChangedEventArgs : EventArgs
    {
        public VariantDataChangedEventArgs(string name, ScheduleVariant variant) { Name = name; Variant = variant; }
        public string Name { get; private set; }
        public ScheduleVariant Variant { get; private set; }
    }

    public class CalendarChangedEventArgs : EventArgs
    {
        public CalendarChangedEventArgs(Calendar calendar) { Calendar = calendar; }
        public Calendar Calendar { get; private set; }
        /// <summary>
        /// Set apart from the constructor and false by default, so the raiser must turn it on when
        /// the periods changed.
        /// </summary>
        public bool TimePeriodsChanged { get; set; }
    }

    public class GanttChartViewTaskDateChangedArgs : RoutedEventArgs
    {
        /// <summary>
        /// Each routed argument class takes its RoutedEvent in the constructor; the payload
        /// properties are filled in afterwards.
        /// </summary>
        public GanttChartViewTaskDateChangedArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public uint TaskId { get; set; }
        public DateTime NewDate { get; set; }
        public GanttChartViewTaskDateChangedType Type { get; set; }
    }

    public class GanttChartViewTaskCompletedChangedArgs : RoutedEventArgs
    {
        public GanttChartViewTaskCompletedChangedArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public uint TaskId { get; set; }
        public double NewCompleted { get; set; }
    }

    public class GanttCahrtViewDependenceCreatedArgs : RoutedEventArgs
    {
        public GanttCahrtViewDependenceCreatedArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public uint FromId { get; set; }
        public uint ToId { get; set; }
        public DependenceType DependenceType { get; set; }
    }

    public class GanttChartViewDependenceDelayChangedEventArgs : RoutedEventArgs
    {
        public GanttChartViewDependenceDelayChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public Dependence Dependence { get; set; }
    }

    public class GanttChartViewSelectedItemIdsChangedEventArgs : RoutedEventArgs
    {
        public GanttChartViewSelectedItemIdsChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public IList<uint> SelectedItemIds { get; set; }
    }

    public class GanttChartViewItemScrollChangedEventArgs : RoutedEventArgs
    {
        public GanttChartViewItemScrollChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public int TopItemIndex { get; set; }
    }

    public class GanttChartPanelViewItemScrollChangedEventArgs : RoutedEventArgs
    {
        public GanttChartPanelViewItemScrollChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public int TopItemIndex { get; set; }
    }

    public class McCalendarPanelCalendarChangedEventArgs : RoutedEventArgs
    {
        public McCalendarPanelCalendarChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        /// <summary>
        /// Not initialised, so it is null unless the raiser assigns a list.
        /// </summary>
        public List<McCalendarPanelCalendarChangedAction> ChangedActions { get; set; }
        public Calendar Calendar { get; set; }
    }

    /// <summary>
    /// Each delegate pairs a sender with one of the routed argument classes above.
    /// </summary>
    public delegate void GanttChartViewTaskDataChangedEventHandler(object sender, GanttChartViewTaskDateChangedArgs e);
    public delegate void GanttChartViewTaskCompletedChangedEventHandler(object sender, GanttChartViewTaskCompletedChangedArgs e);
    public delegate void GanttChartViewDependenceCreatedEventHandler(object sender, GanttCahrtViewDependenceCreatedArgs e);
    public delegate void GanttChartViewDependenceDelayChangedEventHandler(object sender, GanttChartViewDependenceDelayChangedEventArgs e);
    public delegate void GanttChartViewSelectedItemIdsChangedEventHandler(object sender, GanttChartViewSelectedItemIdsChangedEventArgs e);
    public delegate void GanttHCartViewScrollChangedEventHandler(object sender, GanttChartViewItemScrollChangedEventArgs e);
    public delegate void GanttChartPanelViewItemScrollChangedEventHandler(object sender, GanttChartPanelViewItemScrollChangedEventArgs e);
    public delegate void McCalendarPanelCalendarChangedEventHandler(object sender, McCalendarPanelCalendarChangedEventArgs e);

    /// <summary>Schedule checks and date computations over one variant's tasks and calendar.</summary>
    public interface IMcGanttScheduleHelper
    {
        /// <summary>
        /// Same signature as McGanttScheduleBase.SetProjectData, so a class deriving from the base
        /// and implementing this interface gets this member from the base.
        /// </summary>
        void SetProjectData(IDictionary<uint, Task> tasks, McCalendarDictionary calendarDictionary, DateTime startVariantDate);
        uint GetTopParenTask(uint taskId);
        bool CheckCreateDependence(uint fromId, uint toId, DependenceType dependenceType, out string errorMessage);
        void CheckSchedulingError(uint taskId, bool isCheckParent, bool isCheckChild);
        bool DependenceExists(uint fromId, uint toId, bool isExtend);
        Dependence GetLimitDependence(uint taskId, bool isFinish, bool isIncludeParentTask);
        DateTime CalcLimitDateTime(Dependence dependence);
        DateTime CalcLimitDateTime(Dependence dependence, DateTime startVariantDate);
        DateTime AdjustmentStartDateTime(DateTime startDateTime);
        DateTime AdjustmentFinishDateTime(DateTime finishDateTime);
        DateTime CalculationEndDateTime(DateTime startDateTime, double duration, TaskDurationType durationType);
        DateTime CalculationStartDateTime(DateTime endDateTime, double duration, TaskDurationType durationType);
        double CalcTaskDuration(DateTime startDateTime, DateTime finishDateTime, TaskDurationType durationType);
        double RoundTaskDuration(double duration, TaskDurationType durationType);
        /// <summary>
        /// Returns a List here, while IMcGanttScheduleResolver.GetNonWorkingDays returns an array
        /// for the same arguments.
        /// </summary>
        List<DateTime> GetNonWorkingDays(DateTime startDateTime, DateTime finishDateTime, TaskDurationType durationType);
    }

    /// <summary>Recomputes task positions, durations and completion after a change.</summary>
    public interface IMcGanttScheduleResolver
    {
        /// <summary>
        /// Must be called before the Solve methods, since McGanttScheduleBase reads tasks and days
        /// only from what it was given here.
        /// </summary>
        void SetProjectData(IDictionary<uint, Task> tasks, McCalendarDictionary calendarDictionary, DateTime startVariantDate);
        void SolveDuration(uint taskId);
        void SolvePosition(uint taskId);
        void SolveCompleted(uint taskId);
        void SolveBranchDown(uint taskId);
        DateTime[] GetNonWorkingDays(DateTime start, DateTime finish, TaskDurationType durationType);
    }

    /// <summary>The project data both the helper and the resolver work on.</summary>
    public abstract class McGanttScheduleBase
    {
        /// <summary>
        /// Holds references, not copies: changes the caller makes to the dictionary or calendar are
        /// seen by the helper and resolver.
        /// </summary>
        protected IDictionary<uint, Task> _taskStorge;
        protected McCalendarDictionary _calendarDictionary;
        protected DateTime _startVariantDate;

        /// <summary>
        /// Calling it again replaces all three values at once; the calendar cache moves with the
        /// McCalendarDictionary passed in.
        /// </summary>
        public void SetProjectData(IDictionary<uint, Task> tasks, McCalendarDictionary calendarDictionary, DateTime startVariantDate)
        {
            _taskStorge = tasks;
            _calendarDictionary = calendarDictionary;
            _startVariantDate = startVariantDate;
        }

        protected Task GetTask(uint taskId)
        {
            // Returns null before SetProjectData has run or for an unknown id, so callers must
            // check the result.
            Task task = null;
            if (_taskStorge != null)
                _taskStorge.TryGetValue(taskId, out task);
            return task;
        }

        /// <summary>The calendar day of the date, or null without a calendar or a matching day.</summary>
        protected Day GetDay(DateTime date)
        {
            Day day;
            // Strips the time of day first, so every moment of a date shares one cache entry in
            // McCalendarDictionary. Null is returned both without a calendar and without a
            // matching day.
            return _calendarDictionary != null && _calendarDictionary.TryGetDay(date.Date, out day) ? day : null;
        }
    }
}

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>Languages of the duration unit words.</summary>
    public enum LanguageID { LANGUAGE_NONE, LANGUAGE_RUSSIAN, LANGUAGE_ENGLISH, LANGUAGE_SPAIN }

    /// <summary>The schedule variants edited in the variants dialog.</summary>
    public class McVariantsDialogViewModel : Pelvira.Wpf.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Keeps the caller's collection itself, so edits made through the dialog change it
        /// directly.
        /// </summary>
        public McVariantsDialogViewModel(System.Collections.ObjectModel.ObservableCollection<ScheduleVariant> variants)
        {
            Variants = variants;
        }

        public System.Collections.ObjectModel.ObservableCollection<ScheduleVariant> Variants { get; private set; }
    }

    /// <summary>Where a time period was edited in a McTimeSpanGrid.</summary>
    public class McTimeSpanGridTimePeriodChangedEventArgs : EventArgs
    {
        public McTimeSpanGridTimePeriodChangedEventArgs(int columnIndex, int rowIndex)
        {
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
        }

        public int ColumnIndex { get; private set; }
        public int RowIndex { get; private set; }
    }

    /// <summary>A grid of time periods, one column a day; reports the cell whose period was edited.</summary>
    public class McTimeSpanGrid : System.Windows.Controls.DataGrid
    {
        /// <summary>
        /// Raised with the edited cell's column and row.
        /// </summary>
        public event EventHandler<McTimeSpanGridTimePeriodChangedEventArgs> TimePeriodChanged;

        protected override void OnCellEditEnding(System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            // The base call runs first so handlers of CellEditEnding can cancel the edit; a
            // cancelled edit raises nothing.
            base.OnCellEditEnding(e);
            // ColumnIndex is the column's DisplayIndex, its on-screen position, which follows
            // column reordering. IndexFromContainer gives -1 for a row this grid did not generate.
            if (!e.Cancel)
                TimePeriodChanged?.Invoke(this, new McTimeSpanGridTimePeriodChangedEventArgs(e.Column.DisplayIndex, ItemContainerGenerator.IndexFromContainer(e.Row)));
        }
    }
}
