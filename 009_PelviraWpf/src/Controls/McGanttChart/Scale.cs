/*
 * Maps calendar dates to horizontal offsets on a two-level Gantt time scale and back, and keeps
 * the scale's label intervals in step with its date range. A scale is built only through
 * GetScaleCollection, which puts a coarse timeline at Collection[0] and a finer one at
 * Collection[1], fills both for a range starting today, and refreshes their content.
 * SetTimelineRange later moves either edge of the range. Extending an edge generates, labels and
 * merges new intervals into both timelines, while reducing it trims them. After the edges change,
 * FullTimelineWidth is recomputed, which can raise TimelineRangeChanged. Offsets are measured from
 * StartTimeline in units of the finer timeline, each unit WidthTimelineInterval wide, so the
 * conversions need Collection to be filled.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    /// <summary>
    /// Класс, реализующий масштаб временной шкалы
    /// </summary>
    public class Scale
    {
        DateTime _startTimeline; //начало временного интервала шкалы
        DateTime _finishTimeline; //завершение временного интервала шкалы

        /// <summary>
        /// Конструктор шкалы времени, предполагает устанавливать его начальное значение как текущую дату,
        /// а конечное значение как начало временного интервала + значение DefaultDuration.
        /// </summary>
        /// <param name="scaleType">Тип шкалы времени</param>
        /// <param name="width">Ширина меток шкали</param>
        private Scale(ScaleType scaleType, double width)
        {
            // Collection stays null here; GetScaleCollection creates it, and the offset
            // conversions need it filled before use.
            ScaleType = scaleType;
            // Start is today's date at midnight, and the finish lies DefaultDuration (730 days)
            // later.
            StartTimeline = DateTime.Today;
            FinishTimeline = StartTimeline + DefaultDuration;
            WidthTimelineInterval = width;
        }

        /// <summary>
        /// Конструктор шкалы времени, предполагает кастомное задание его начального и конечного значения,
        /// </summary>
        /// <param name="scaleType">Тип шкалы времени</param>
        /// <param name="start">Начало вренемного интервала</param>
        /// <param name="finish">Завершение временного интервала</param>
        /// <param name="width">Ширина меток шкалы</param>
        private Scale(ScaleType scaleType, DateTime start, DateTime finish, double width)
        {
            ScaleType = scaleType;
            StartTimeline = start;
            FinishTimeline = finish;
            WidthTimelineInterval = width;
        }

        /// <summary>
        /// Список графиков двух уровней, один является верхним уровнем, а второй нижним
        /// </summary>
        public ObservableCollection<Timeline> Collection { get; set; }

        /// <summary>
        /// ТИп шкалы
        /// </summary>
        public ScaleType ScaleType { get; set; }

        /// <summary>
        /// Начала временного интервала шкалы
        /// </summary>
        public DateTime StartTimeline
        {
            get => _startTimeline;
            set
            {
                _startTimeline = value;
            }
        }

        /// <summary>
        /// Конец временного интервала шкалы
        /// </summary>
        public DateTime FinishTimeline
        {
            get => _finishTimeline;
            set
            {
                _finishTimeline = value;
            }
        }

        /// <summary>
        /// Длительность временного интервала
        /// </summary>
        public TimeSpan DurationTimeline { get => FinishTimeline - StartTimeline; }

        /// <summary>
        /// Ширина интервала шкалы (временного интевала не графика)
        /// </summary>
        public double WidthTimelineInterval { get; set; }

        /// <summary>
        /// Holds the last width accepted by the setter below; it stays 0 until SetTimelineRange
        /// first changes the range.
        /// </summary>
        private double _fullTimelineWidth;
        /// <summary>
        /// Полная ширина логического отображения шкалы
        /// </summary>
        public double FullTimelineWidth
        {
            get => _fullTimelineWidth; private set
            {
                // Changes of one unit or less are ignored entirely, keeping the old value and
                // raising no event; a stored 300 with a new value of 300.8 stays 300.
                if (Math.Abs(_fullTimelineWidth - value) > 1)
                {
                    _fullTimelineWidth = value;
                    OnRaiseFullTimelineWidthChanged();
                }
            }
        }

        /// <summary>
        /// Событие при котором окрестие фрейма с графиком должно переходить на крайнее положение
        /// </summary>
        public event EventHandler TimelineRangeChanged = (a, b) => { };

        /// <summary>
        /// Событие, возвращающее новое значение соотвутствующего поля, генерируется только среди входе увеличения полной ширины
        /// логического представления графика
        /// </summary>
        void OnRaiseFullTimelineWidthChanged() => TimelineRangeChanged(this, new EventArgs());

        /// <summary>
        /// Смартно расширяет шкалу на новый начальный диапозон.
        /// </summary>
        /// <param name="start">Новый стартовый рубеж</param>
        void ExtendStartTimeline(DateTime start)
        {
            // New intervals cover only the gap from the new start up to the current StartTimeline,
            // so StartTimeline must still hold the old edge here; it is moved only at the end.
            ObservableCollection<TimelineInterval> topList = null;
            ObservableCollection<TimelineInterval> bottomList = null;
            // Collection[1] always gets the finer unit and Collection[0] the coarser, matching how
            // GetScaleCollection built them; an unrecognised ScaleType produces no intervals but
            // still moves the edge.
            switch (ScaleType)
            {
                case ScaleType.WeeksDays:
                    topList = Timeline.GenerateDaysIntervals(Collection[1], start, StartTimeline, WidthTimelineInterval);
                    bottomList = Timeline.GenerateWeeksIntervals(Collection[0], start, StartTimeline, WidthTimelineInterval);
                    break;
                case ScaleType.MonthsWeeks:
                    topList = Timeline.GenerateWeeksIntervals(Collection[1], start, StartTimeline, WidthTimelineInterval);
                    bottomList = Timeline.GenerateMonthsIntervals(Collection[0], start, StartTimeline, WidthTimelineInterval);
                    break;
                case ScaleType.QuartersMonths:
                    topList = Timeline.GenerateMonthsIntervals(Collection[1], start, StartTimeline, WidthTimelineInterval);
                    bottomList = Timeline.GenerateQuarterIntervals(Collection[0], start, StartTimeline, WidthTimelineInterval);
                    break;
                case ScaleType.YearsQuarters:
                    topList = Timeline.GenerateQuarterIntervals(Collection[1], start, StartTimeline, WidthTimelineInterval);
                    bottomList = Timeline.GenerateYearsIntervals(Collection[0], start, StartTimeline, WidthTimelineInterval);
                    break;
                default:
                    topList = new ObservableCollection<TimelineInterval>();
                    bottomList = new ObservableCollection<TimelineInterval>();
                    break;
            }

            // Freshly generated intervals are labelled from each interval's start date, in the
            // text format of the timeline they belong to, before they are merged in.
            foreach (var item in topList)
            {
                item.Content = Timeline.ContentToString(item.TimeInterval.Start, Collection[1].ScaleContentTextFormat);
            }
            foreach (var item in bottomList)
            {
                item.Content = Timeline.ContentToString(item.TimeInterval.Start, Collection[0].ScaleContentTextFormat);
            }
            // UnionTimelineInterval receives the existing and new lists together with the timeline
            // type, and its result replaces the Intervals list.
            Collection[1].Intervals = Timeline.UnionTimelineInterval(Collection[1].Intervals,
                topList, Collection[1].TimelineType);
            Collection[0].Intervals = Timeline.UnionTimelineInterval(Collection[0].Intervals,
                bottomList, Collection[0].TimelineType);
            StartTimeline = start;
        }

        /// <summary>
        /// Смартно уменьшает шкалу до нового начального диапозона.
        /// </summary>
        /// <param name="start">Новый стартовый рубеж</param>
        void ReduceStartTimeline(DateTime start)
        {
            // Both timelines are trimmed to the later start without generating anything, then the
            // edge is moved.
            Timeline.ReduceStartTimeline(Collection[0], start);
            Timeline.ReduceStartTimeline(Collection[1], start);
            StartTimeline = start;
        }

        /// <summary>
        /// Смартно расширяет шкалу на новый конечный диапозон.
        /// </summary>
        /// <param name="finish">Новый конечный рубеж</param>
        void ExtendFinishTimeline(DateTime finish)
        {
            ObservableCollection<TimelineInterval> topList = null;
            ObservableCollection<TimelineInterval> bottomList = null;
            // Generation normally starts from the old finish; if a preceding ReduceStartTimeline
            // pushed StartTimeline past it, as when Jan 1–Mar 1 becomes Apr 1–May 1, it starts
            // from the new StartTimeline instead, so the gap from Mar 1 to Apr 1 is not filled.
            var startDate = StartTimeline < FinishTimeline ? FinishTimeline : StartTimeline;
            switch (ScaleType)
            {
                case ScaleType.WeeksDays:
                    topList = Timeline.GenerateDaysIntervals(Collection[1], startDate, finish, WidthTimelineInterval);
                    bottomList = Timeline.GenerateWeeksIntervals(Collection[0], startDate, finish, WidthTimelineInterval);
                    break;
                case ScaleType.MonthsWeeks:
                    topList = Timeline.GenerateWeeksIntervals(Collection[1], startDate, finish, WidthTimelineInterval);
                    bottomList = Timeline.GenerateMonthsIntervals(Collection[0], startDate, finish, WidthTimelineInterval);
                    break;
                case ScaleType.QuartersMonths:
                    topList = Timeline.GenerateMonthsIntervals(Collection[1], startDate, finish, WidthTimelineInterval);
                    bottomList = Timeline.GenerateQuarterIntervals(Collection[0], startDate, finish, WidthTimelineInterval);
                    break;
                case ScaleType.YearsQuarters:
                    topList = Timeline.GenerateQuarterIntervals(Collection[1], startDate, finish, WidthTimelineInterval);
                    bottomList = Timeline.GenerateYearsIntervals(Collection[0], startDate, finish, WidthTimelineInterval);
                    break;
                default:
                    topList = new ObservableCollection<TimelineInterval>();
                    bottomList = new ObservableCollection<TimelineInterval>();
                    break;
            }

            foreach (var item in topList)
            {
                item.Content = Timeline.ContentToString(item.TimeInterval.Start, Collection[1].ScaleContentTextFormat);
            }
            foreach (var item in bottomList)
            {
                item.Content = Timeline.ContentToString(item.TimeInterval.Start, Collection[0].ScaleContentTextFormat);
            }
            Collection[1].Intervals = Timeline.UnionTimelineInterval(Collection[1].Intervals,
                topList, Collection[1].TimelineType);
            Collection[0].Intervals = Timeline.UnionTimelineInterval(Collection[0].Intervals,
                bottomList, Collection[0].TimelineType);
            // Set last, after both timelines were merged, in the same way as ExtendStartTimeline.
            FinishTimeline = finish;
        }

        /// <summary>
        /// Смартно уменьшает шкалу до нового конечного диапозона.
        /// </summary>
        /// <param name="finish">Новый конечный рубеж</param>
        void ReduceFinishTimeline(DateTime finish)
        {
            // Trims both timelines to the earlier finish, then records it.
            Timeline.ReduceFinishTimeline(Collection[0], finish);
            Timeline.ReduceFinishTimeline(Collection[1], finish);
            FinishTimeline = finish;
        }

        /// <summary>
        /// Обновляет основные графики коллекции при выполнении каких-либо операций над ними
        /// </summary>
        void UpdateContent()
        {
            // A scale whose Collection is still null is left untouched.
            if (Collection is null) return;
            foreach (var item in Collection)
            {
                item.UpdateContent();
            }
        }

        /// <summary>
        /// Устанавливает новый диапозов шкалы
        /// </summary>
        /// <param name="start">Начало диапазона</param>
        /// <param name="finish">Конец диапазона</param>
        public void SetTimelineRange(DateTime start, DateTime finish)
        {
            // A reversed range is ignored with no change and no event; equal dates are accepted.
            if (start > finish) return;
            bool updateWidth = false;
            // Only the date part counts, so a start of Jan 5 15:30 is treated as Jan 5; a later
            // start trims and an earlier one extends.
            if (start.Date != StartTimeline)
            {
                if (start.Date > StartTimeline)
                    ReduceStartTimeline(start.Date);
                else
                    ExtendStartTimeline(start.Date);
                updateWidth = true;
            }
            // The finish is handled after the start because ExtendFinishTimeline reads the
            // StartTimeline just set.
            if (finish.Date != FinishTimeline)
            {
                if (finish.Date > FinishTimeline)
                    ExtendFinishTimeline(finish.Date);
                else
                    ReduceFinishTimeline(finish.Date);
                updateWidth = true;
            }
            // The width is measured to the day after FinishTimeline so the final day is included;
            // for a Days scale of width 30 running Jan 1 to Jan 10, Jan 11 lies 10 days out and
            // the width is 300.
            if (updateWidth)
                FullTimelineWidth = DateTimeToDouble(FinishTimeline.AddDays(1));
        }

        /// <summary>
        /// Переводит определенную дату в смещение относительно шкалы
        /// </summary>
        /// <param name="date">Дата</param>
        /// <returns>Смещение</returns>
        public double DateTimeToDouble(DateTime date)
        {
            double res = 0.0;
            // Dates at or before the start clamp to offset 0, so nothing is placed left of the
            // scale.
            if (date <= StartTimeline) return 0;
            // Requires Collection to be non-null and non-empty; the last timeline, the finer
            // level, decides the unit.
            var last = Collection.LastOrDefault();
            switch (last.TimelineType)
            {
                case TimelineType.Hours:
                    // Hours and Days scale the raw elapsed span directly; 3 days at width 30 give
                    // 90.
                    res = (date - StartTimeline).TotalHours * WidthTimelineInterval;
                    break;
                case TimelineType.Days:
                    res = (date - StartTimeline).TotalDays * WidthTimelineInterval;
                    break;
                case TimelineType.Weeks:
                    // Coarser units divide elapsed days by the timeline's DaysOfTimelineInterval;
                    // with 7 there and width 40, 14 days give 2 units, an offset of 80.
                    res = ((date - StartTimeline).TotalDays / last.DaysOfTimelineInterval) * WidthTimelineInterval;
                    break;
                case TimelineType.Months:
                    res = ((date - StartTimeline).TotalDays / last.DaysOfTimelineInterval) * WidthTimelineInterval;
                    break;
                case TimelineType.Quarters:
                    res = ((date - StartTimeline).TotalDays / last.DaysOfTimelineInterval) * WidthTimelineInterval;
                    break;
                case TimelineType.Years:
                    res = ((date - StartTimeline).TotalDays / last.DaysOfTimelineInterval) * WidthTimelineInterval;
                    break;
            }
            // Any TimelineType not listed above falls through with offset 0.
            return res;
        }

        /// <summary>
        /// Переводит смещение относительно шкалы в определенную дату
        /// </summary>
        /// <param name="length">Смещение</param>
        /// <returns>Дата</returns>
        public DateTime DoubleToDateTime(double length)
        {
            // DateTime.MinValue is returned unchanged when the finer timeline is Years or any
            // other type not handled below.
            DateTime res = DateTime.MinValue;
            // As in DateTimeToDouble, the finer timeline decides the unit, and Collection must
            // hold at least one timeline.
            TimelineType last = Collection.LastOrDefault().TimelineType;
            switch (last)
            {
                case TimelineType.Hours:
                    // Whole units become hours and the fractional remainder is rounded to minutes.
                    var hourse = Math.Truncate(length / WidthTimelineInterval);
                    var minutes = Math.Round(((length / WidthTimelineInterval) - hourse)* 60);
                    res = StartTimeline + new TimeSpan((int)hourse, (int)minutes, 0);
                    break;
                case TimelineType.Days:
                    // Width 30 and length 45 give 1.5 units, that is 1 day plus round(0.5*24) = 12
                    // hours after StartTimeline.
                    var days = Math.Truncate(length / WidthTimelineInterval);
                    var hours = Math.Round(((length / WidthTimelineInterval) - days) * 24);
                    res = StartTimeline + new TimeSpan((int)days, (int)hours, 0, 0);
                    break;
                case TimelineType.Weeks:
                    // Week, month and quarter units are turned into days with fixed counts of 7,
                    // 30 and 90; width 40 and length 50 give n = 1.25, which is 8.75 days, so 8
                    // days and 18 hours.
                    double n = (length / WidthTimelineInterval);
                    var w = Math.Truncate(n * 7);
                    var wh = Math.Round((n * 7 - w) * 24);
                    res = StartTimeline + new TimeSpan((int)w, (int)wh, 0, 0);
                    break;
                case TimelineType.Months:
                    double m = (length / WidthTimelineInterval);
                    var mD = Math.Truncate(m * 30);
                    var mH = Math.Round((m * 30 - mD) * 24);
                    res = StartTimeline + new TimeSpan((int)mD, (int)mH, 0, 0);
                    break;
                case TimelineType.Quarters:
                    double q = (length / WidthTimelineInterval);
                    var qD = Math.Truncate(q * 90);
                    var qH = Math.Round((q * 90 - qD) * 24);
                    res = StartTimeline + new TimeSpan((int)qD, (int)qH, 0, 0);
                    break;
                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// Смещение задачи от начала шкалы
        /// </summary>
        /// <param name="task">Задача</param>
        /// <returns>Смещение</returns>
        public double GetLeftTask(Task task)
        {
            // A null task sits at offset 0; otherwise its start goes through DateTimeToDouble,
            // which clamps starts before the scale to 0.
            if (task is null) return 0;
            return DateTimeToDouble(task.Start);
        }

        /// <summary>
        /// Ширина задачи
        /// </summary>
        /// <param name="task">Задача</param>
        /// <returns>Ширина</returns>
        public double GetWidthTask(Task task)
        {
            if (task is null) return 0;
            // Each edge is clamped separately, so a task ending before StartTimeline gets width 0
            // and one straddling the start is measured from offset 0.
            var res = DateTimeToDouble(task.Finish) - DateTimeToDouble(task.Start);
            // A nonzero width below 16, such as 7.5 for a 6-hour task on a Days scale of width 30,
            // becomes 16; a zero width stays 0.
            if (res != 0 && res < 16) res = 16;
            return res;
        }

        /// <summary>
        /// Возвращает связанную коллекцию графиков, которая обладает свойством с первичным инициализацией на ближайшие 2 года 
        /// </summary>
        /// <param name="type">Тип шкалы</param>
        /// <param name="width">Ширина метки</param>
        /// <returns>Коллекция графиков</returns>
        public static Scale GetScaleCollection(ScaleType type, double width)
        {
            // The range starts as today through today plus DefaultDuration, so both timelines are
            // generated for that span before any SetTimelineRange call.
            Scale scale = new Scale(type, width);
            scale.Collection = new ObservableCollection<Timeline>();
            scale.ScaleType = type;
            switch (type)
            {
                case ScaleType.WeeksDays:
                    // Collection[0] is always the coarser level and Collection[1] the finer one,
                    // which the extend methods and the offset conversions rely on.
                    scale.Collection.Add(new Timeline(7, 7, scale.WidthTimelineInterval) { TimelineType = TimelineType.Weeks, ScaleContentTextFormat = "dd.MM.yyyy" });
                    scale.Collection[0].Intervals = Timeline.GenerateWeeksIntervals(scale.Collection[0], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);
                    scale.Collection.Add(new Timeline(1, 1, scale.WidthTimelineInterval) { TimelineType = TimelineType.Days, ScaleContentTextFormat = "ddd" });
                    scale.Collection[1].Intervals = Timeline.GenerateDaysIntervals(scale.Collection[1], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);

                    break;
                case ScaleType.MonthsWeeks:
                    scale.Collection.Add(new Timeline(7, 1, scale.WidthTimelineInterval) { TimelineType = TimelineType.Months, ScaleContentTextFormat = "MMMM yyyy" });
                    scale.Collection[0].Intervals = Timeline.GenerateMonthsIntervals(scale.Collection[0], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);
                    scale.Collection.Add(new Timeline(7, 1, scale.WidthTimelineInterval) { TimelineType = TimelineType.Weeks, ScaleContentTextFormat = "dd" });
                    scale.Collection[1].Intervals = Timeline.GenerateWeeksIntervals(scale.Collection[1], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);

                    break;
                case ScaleType.QuartersMonths:
                    scale.Collection.Add(new Timeline(3 * 30, 3, scale.WidthTimelineInterval) { TimelineType = TimelineType.Quarters, ScaleContentTextFormat = "" });
                    scale.Collection[0].Intervals = Timeline.GenerateQuarterIntervals(scale.Collection[0], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);
                    scale.Collection.Add(new Timeline(30, 1, scale.WidthTimelineInterval) { TimelineType = TimelineType.Months, ScaleContentTextFormat = "MMMM" });
                    scale.Collection[1].Intervals = Timeline.GenerateMonthsIntervals(scale.Collection[1], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);

                    break;
                case ScaleType.YearsQuarters:
                    scale.Collection.Add(new Timeline(4 * 90, 4, scale.WidthTimelineInterval) { TimelineType = TimelineType.Years, ScaleContentTextFormat = "yyyy" });
                    scale.Collection[0].Intervals = Timeline.GenerateYearsIntervals(scale.Collection[0], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);
                    scale.Collection.Add(new Timeline(3 * 30, 1, scale.WidthTimelineInterval) { TimelineType = TimelineType.Quarters, ScaleContentTextFormat = "CustomQuarter" });
                    scale.Collection[1].Intervals = Timeline.GenerateQuarterIntervals(scale.Collection[1], scale.StartTimeline, scale.FinishTimeline, scale.WidthTimelineInterval);
                    break;
                // An unknown type leaves Collection empty, which the offset conversions cannot
                // work with.
                default:
                    break;
            }
            // Each timeline refreshes its content once both levels are filled.
            scale.UpdateContent();
            return scale;
        }

        /// <summary>
        /// Автоматическое смещение на малой шкале относительно минимальной даты назначенной на эту шкалу
        /// </summary>
        /// <param name="type">Тип шкалы</param>
        /// <returns>Временной интервал корректировки</returns>
        public static TimeSpan PrefixStartTimeline(ScaleType type)
        {
            // Coarser scale types get a longer start padding of 2, 7, 14 and 30 days in turn;
            // unknown types get none.
            switch (type)
            {
                case ScaleType.WeeksDays:
                    return new TimeSpan(2, 0, 0, 0);
                case ScaleType.MonthsWeeks:
                    return new TimeSpan(7, 0, 0, 0);
                case ScaleType.QuartersMonths:
                    return new TimeSpan(14, 0, 0, 0);
                case ScaleType.YearsQuarters:
                    return new TimeSpan(30, 0, 0, 0);
                default:
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Автоматическое смещение на малой шкале относительно максимальной даты назначенной на эту шкалу.
        /// </summary>
        /// <param name="type">Тип шкалы</param>
        /// <returns>Временной интервал корректировки</returns>
        public static TimeSpan PrefixFinishTimeline(ScaleType type)
        {
            // For each type the finish padding is five times the start padding: 10, 35, 70 and 150
            // days.
            switch (type)
            {
                case ScaleType.WeeksDays:
                    return new TimeSpan(10, 0, 0, 0);
                case ScaleType.MonthsWeeks:
                    return new TimeSpan(35, 0, 0, 0);
                case ScaleType.QuartersMonths:
                    return new TimeSpan(70, 0, 0, 0);
                case ScaleType.YearsQuarters:
                    return new TimeSpan(150, 0, 0, 0);
                default:
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Длительность шкалы по умолчанию (24 месяца)
        /// </summary>
        public static TimeSpan DefaultDuration
        {
            get
            {
                // Counted from year 1, whose first two years have no leap day, so the span is
                // always 730 days whatever today's date is.
                return DateTime.MinValue.AddMonths(24) - DateTime.MinValue;
            }
        }
    }
}
