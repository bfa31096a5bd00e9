/*
 * Models a working calendar and does duration arithmetic on it. A Day holds a list of working
 * TimePeriods, and a Week groups Days for a date range. McCalendarDictionary wraps a Calendar and
 * keeps each Day it finds, so asking for the same date again returns the same Day object without
 * asking the Calendar. NonWorkDateTimePeriodCollection walks dates through that cache and emits
 * the gaps between each day's periods. McCalendarHelper converts between durations and hours:
 * astronomic units use fixed hour counts, and norma units use the calendar's HoursInDay times its
 * day counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    // The working-time model of a Gantt calendar (weeks, days, time periods) and the duration
    // arithmetic on it, which the chart's files call and no file defines.

    /// <summary>Unit counts of a calendar and the lookup of the day that stands for a date.</summary>
    public interface IMcCalendar
    {
        /// <summary>
        /// Working hours in one norma day. NormaUnitHours multiplies it by DaysInWeek, DaysInMonth,
        /// DaysInQuarter or DaysInYear to size the larger norma units.
        /// </summary>
        int HoursInDay { get; }
        int DaysInWeek { get; }
        int DaysInMonth { get; }
        int DaysInQuarter { get; }
        int DaysInYear { get; }
        /// <summary>
        /// Returns false when the calendar has no day for the date. McGanttScheduleBase.GetDay
        /// turns that false into a null Day.
        /// </summary>
        bool TryGetDay(DateTime date, out Day day);
    }

    /// <summary>A span of working time within one day.</summary>
    public class TimePeriod : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Together with MaxTime this bounds a day from 0:00 to 24:00; both serve as the open ends
        /// in WorkTimeToEndWorkDay and WorkTimeFromBeginWorkDay.
        /// </summary>
        public static readonly TimeSpan MinTime = TimeSpan.Zero;
        /// <summary>
        /// NonWorkDateTimePeriodCollection adds this value to a date to reach the next midnight,
        /// which ends the last gap of the day.
        /// </summary>
        public static readonly TimeSpan MaxTime = TimeSpan.FromHours(24);

        TimeSpan _from;
        TimeSpan _to;

        public TimePeriod() { }

        public TimePeriod(TimeSpan from, TimeSpan to)
        {
            _from = from;
            _to = to;
        }

        public TimeSpan From
        {
            get { return _from; }
            // Duration is derived from both ends, so changing either end also announces Duration.
            set { _from = value; OnPropertyChanged("From"); OnPropertyChanged("Duration"); }
        }

        public TimeSpan To
        {
            get { return _to; }
            set { _to = value; OnPropertyChanged("To"); OnPropertyChanged("Duration"); }
        }

        public TimeSpan Duration
        {
            // A period whose To is not after its From counts as zero. Most checks in this file
            // filter on Duration > 0, so such a period is skipped rather than counted negative.
            get { return _to > _from ? _to - _from : TimeSpan.Zero; }
        }

        public object Clone() { return new TimePeriod(_from, _to); }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A day of a week (by DayOfWeek) or an exception day (by Date) with its working periods.</summary>
    public class Day : INotifyPropertyChanged, ICloneable
    {
        string _name;
        DateTime _date;

        /// <summary>
        /// A Monday with no date (DateTime.MinValue) and no periods, so IsWorkingDay is false.
        /// </summary>
        public Day() : this(string.Empty, DayOfWeek.Monday, DateTime.MinValue, new List<TimePeriod>()) { }

        public Day(DayOfWeek dayOfWeek, IEnumerable<TimePeriod> timePeriods) : this(string.Empty, dayOfWeek, DateTime.MinValue, timePeriods) { }

        /// <summary>
        /// The DayOfWeek is taken from the date, so an exception day always matches its own
        /// weekday.
        /// </summary>
        public Day(string name, DateTime date, IEnumerable<TimePeriod> timePeriods) : this(name, date.DayOfWeek, date, timePeriods) { }

        public Day(string name, DayOfWeek dayOfWeek, DateTime date, IEnumerable<TimePeriod> timePeriods)
        {
            _name = name;
            DayOfWeek = dayOfWeek;
            _date = date;
            // The sequence is copied into a new collection, but the TimePeriod objects are the
            // caller's. Only Clone makes separate period objects.
            TimePeriods = new ObservableCollection<TimePeriod>(timePeriods);
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; OnPropertyChanged("Date"); }
        }

        public DayOfWeek DayOfWeek { get; set; }

        public ObservableCollection<TimePeriod> TimePeriods { get; private set; }

        /// <summary>Sum of the periods' durations.</summary>
        public TimeSpan WorkingHours
        {
            // Example: periods 8:00–12:00 and 13:00–17:00 sum to 8 hours. Overlapping periods are
            // each added in full, so their overlap counts twice.
            get { return TimePeriods.Aggregate(TimeSpan.Zero, (sum, tp) => sum + tp.Duration); }
        }

        public bool IsWorkingDay
        {
            get { return WorkingHours > TimeSpan.Zero; }
        }

        public TimeSpan BeginOfWorkingDay
        {
            // The earliest From among periods of positive length, or 0:00 when there is none. The
            // example day above gives 8:00.
            get { return TimePeriods.Where(tp => tp.Duration > TimeSpan.Zero).Select(tp => tp.From).DefaultIfEmpty(TimeSpan.Zero).Min(); }
        }

        public TimeSpan EndOfWorkingDay
        {
            // The latest To among periods of positive length. The example day gives 17:00, and a
            // day without working time gives 0:00.
            get { return TimePeriods.Where(tp => tp.Duration > TimeSpan.Zero).Select(tp => tp.To).DefaultIfEmpty(TimeSpan.Zero).Max(); }
        }

        /// <summary>True when the time falls in a period; the flags say whether its start and end count.</summary>
        public static bool IsWorkTime(Day day, TimeSpan time, bool includeBegin, bool includeEnd)
        {
            // Example with the period 8:00–12:00: at 12:00, includeEnd true gives true and
            // includeEnd false gives false, unless another period holds 12:00. Zero-length periods
            // never match.
            return day.TimePeriods.Any(tp => tp.Duration > TimeSpan.Zero
                && (includeBegin ? time >= tp.From : time > tp.From)
                && (includeEnd ? time <= tp.To : time < tp.To));
        }

        /// <summary>Working time from the given time to the end of the day.</summary>
        public static TimeSpan WorkTimeToEndWorkDay(Day day, TimeSpan time)
        {
            // Each period is clipped to the span from time to 24:00 by WorkTimeInTimePeriod.
            return WorkTimeInTimePeriod(day, time, TimePeriod.MaxTime);
        }

        /// <summary>Working time from the start of the day to the given time.</summary>
        public static TimeSpan WorkTimeFromBeginWorkDay(Day day, TimeSpan time)
        {
            return WorkTimeInTimePeriod(day, TimePeriod.MinTime, time);
        }

        /// <summary>Working time between two times of the day.</summary>
        public static TimeSpan WorkTimeInTimePeriod(Day day, TimeSpan from, TimeSpan to)
        {
            // Each period is clipped to the span from from to to, and only positive remainders are
            // added. Example: with 8–12 and 13–17, from 10:00 to 14:00 gives 2 h plus 1 h = 3 h.
            // An inverted period has end ≤ begin after clipping and adds nothing.
            var sum = TimeSpan.Zero;
            foreach (var tp in day.TimePeriods)
            {
                var begin = tp.From > from ? tp.From : from;
                var end = tp.To < to ? tp.To : to;
                if (end > begin)
                    sum += end - begin;
            }
            return sum;
        }

        /// <summary>Index of the period holding the time, else of the first period after it, else of the last.</summary>
        public static int IndexOfTimePeriod(Day day, TimeSpan time)
        {
            // Returns the first period whose To is at or after time, which matches the summary
            // only when the periods are sorted by From. Example with 8–12 and 13–17: 12:00 gives
            // 0, 12:30 gives 1, 18:00 gives the last index 1. An empty day returns -1.
            for (int i = 0; i < day.TimePeriods.Count; i++)
                if (time <= day.TimePeriods[i].To)
                    return i;
            return day.TimePeriods.Count - 1;
        }

        public object Clone()
        {
            // Deep copy: each period is cloned, so editing the copy leaves this day untouched.
            return new Day(_name, DayOfWeek, _date, TimePeriods.Select(tp => (TimePeriod)tp.Clone()).ToList());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A working week valid between two dates; the default week holds for every other date.</summary>
    public class Week : INotifyPropertyChanged, ICloneable
    {
        string _name;
        bool _isDefault;
        DateTime _from;
        DateTime _to;

        /// <summary>A week of seven days without working time.</summary>
        public Week(DateTime from, DateTime to)
            : this(string.Empty, false, from, to, Enumerable.Range(0, 7).Select(i => new Day((DayOfWeek)((i + 1) % 7), new List<TimePeriod>()))) { }

        public Week(string name, bool isDefault, DateTime from, DateTime to, IEnumerable<Day> days)
        {
            _name = name;
            _isDefault = isDefault;
            _from = from;
            _to = to;
            // Like Day.TimePeriods, the collection is new but the Day objects are the caller's.
            Days = new ObservableCollection<Day>(days);
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; OnPropertyChanged("IsDefault"); }
        }

        public DateTime From
        {
            get { return _from; }
            set { _from = value; OnPropertyChanged("From"); }
        }

        public DateTime To
        {
            get { return _to; }
            set { _to = value; OnPropertyChanged("To"); }
        }

        /// <summary>
        /// From the two-date constructor, Days runs Monday to Sunday: (i + 1) % 7 maps 0..5 to
        /// Monday..Saturday and 6 to Sunday.
        /// </summary>
        public ObservableCollection<Day> Days { get; private set; }

        public object Clone()
        {
            return new Week(_name, _isDefault, _from, _to, Days.Select(d => (Day)d.Clone()).ToList());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A calendar with its days looked up once per date.</summary>
    public class McCalendarDictionary : IMcCalendar
    {
        /// <summary>
        /// Keyed by the exact DateTime passed in, time of day included; GetDay in
        /// McGanttScheduleBase passes date.Date. Only hits are stored, so a date without a day asks
        /// the Calendar again on every lookup. Nothing in this class ever clears the cache.
        /// </summary>
        readonly Dictionary<DateTime, Day> _days = new Dictionary<DateTime, Day>();

        public McCalendarDictionary(Calendar calendar)
        {
            Calendar = calendar;
        }

        public Calendar Calendar { get; private set; }
        public int HoursInDay { get { return Calendar.HoursInDay; } }
        public int DaysInWeek { get { return Calendar.DaysInWeek; } }
        public int DaysInMonth { get { return Calendar.DaysInMonth; } }
        public int DaysInQuarter { get { return Calendar.DaysInQuarter; } }
        public int DaysInYear { get { return Calendar.DaysInYear; } }

        public bool TryGetDay(DateTime date, out Day day)
        {
            if (_days.TryGetValue(date, out day))
                return true;
            // A null Calendar yields false here rather than an exception.
            if (Calendar == null || !Calendar.TryGetDay(date, out day))
                return false;
            _days[date] = day;
            return true;
        }
    }

    /// <summary>A span between two moments.</summary>
    public class DateTimePeriod
    {
        public DateTimePeriod(DateTime from, DateTime to)
        {
            From = from;
            To = to;
        }

        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }

    /// <summary>The non-working time of a calendar, as periods between two moments.</summary>
    public class NonWorkDateTimePeriodCollection
    {
        readonly McCalendarDictionary _calendar;

        public NonWorkDateTimePeriodCollection(McCalendarDictionary calendar)
        {
            _calendar = calendar;
        }

        /// <summary>The non-working periods of the days from start to finish; adjacent ones are joined.</summary>
        public IList<DateTimePeriod> GetRange(DateTime start, DateTime finish)
        {
            var result = new List<DateTimePeriod>();
            // The loop runs from start's date to finish's date inclusive. Stopping before
            // DateTime.MaxValue.Date keeps date.AddDays(1) from throwing
            // ArgumentOutOfRangeException on the last day.
            for (var date = start.Date; date <= finish.Date && date < DateTime.MaxValue.Date; date = date.AddDays(1))
            {
                Day day;
                // Tracks the end of the working time seen so far in this day; the next gap starts
                // here.
                var free = TimePeriod.MinTime;
                if (_calendar.TryGetDay(date, out day))
                {
                    // Periods are taken in order of From with zero-length ones skipped. The gap
                    // before each one is emitted.
                    foreach (var tp in day.TimePeriods.Where(p => p.Duration > TimeSpan.Zero).OrderBy(p => p.From))
                    {
                        Add(result, date + free, date + tp.From);
                        // free only moves forward, so a period nested inside an earlier one
                        // neither creates a gap nor pulls free back.
                        if (tp.To > free)
                            free = tp.To;
                    }
                }
                // Closes the day with the gap up to midnight. A date the calendar has no day for
                // becomes one whole non-working period. Example: 8–12 and 13–17 give 0–8, 12–13
                // and 17–24, and that last one merges with the next day's 0–8.
                Add(result, date + free, date + TimePeriod.MaxTime);
            }
            return result;
        }

        static void Add(List<DateTimePeriod> periods, DateTime from, DateTime to)
        {
            // Drops empty or inverted gaps, such as 0:00–0:00 when the first period starts at
            // midnight.
            if (to <= from)
                return;
            var last = periods.LastOrDefault();
            // A gap that starts exactly where the previous one ends extends it in place, which is
            // how nights and whole non-working days chain into one period.
            if (last != null && last.To == from)
                last.To = to;
            else
                periods.Add(new DateTimePeriod(from, to));
        }
    }

    /// <summary>Duration arithmetic: astronomic units count calendar time, norma units count working time.</summary>
    public static class McCalendarHelper
    {
        /// <summary>Drops the periods without duration.</summary>
        public static void RemoveZeroDuration(IList<TimePeriod> timePeriods)
        {
            // Walks backwards so that RemoveAt never shifts an item not yet visited. Null entries
            // are removed too.
            for (int i = timePeriods.Count - 1; i >= 0; i--)
                if (timePeriods[i] == null || timePeriods[i].Duration == TimeSpan.Zero)
                    timePeriods.RemoveAt(i);
        }

        /// <summary>Orders the periods by their start.</summary>
        public static void SortTimePeriods(IList<TimePeriod> timePeriods)
        {
            // Sorts into a copy first and then writes back through the indexer, so callers holding
            // the same list see the new order. OrderBy is stable, so periods with equal From keep
            // their relative order.
            var sorted = timePeriods.OrderBy(tp => tp.From).ToList();
            for (int i = 0; i < sorted.Count; i++)
                timePeriods[i] = sorted[i];
        }

        /// <summary>Joins the first two sorted periods that touch or overlap; false when none do.</summary>
        public static bool UnionTimePeriods(IList<TimePeriod> timePeriods)
        {
            // Expects input sorted by From. Touching counts: 8–12 and 12–14 become 8–14, while
            // 8–17 and 10–12 stay 8–17. The first period is changed in place, which raises its
            // PropertyChanged. Joining every pair takes repeated calls until the method returns
            // false.
            for (int i = 0; i + 1 < timePeriods.Count; i++)
            {
                if (timePeriods[i + 1].From <= timePeriods[i].To)
                {
                    if (timePeriods[i + 1].To > timePeriods[i].To)
                        timePeriods[i].To = timePeriods[i + 1].To;
                    timePeriods.RemoveAt(i + 1);
                    return true;
                }
            }
            return false;
        }

        public static TimeSpan DoubleHoursToTimeSpan(double hours)
        {
            // Rounds to the nearest tick: 1.5 gives 90 minutes and 0.25 gives 15 minutes.
            return TimeSpan.FromTicks((long)Math.Round(hours * TimeSpan.TicksPerHour));
        }

        /// <summary>Hours of calendar time in one unit (a month counts 30 days, a quarter 91, a year 365).</summary>
        static double AstroUnitHours(TaskDurationType durationType)
        {
            // Same-named astronomic and norma units share a size. AstroDay, NormaDay and any value
            // not listed fall to the default of 24 hours.
            switch (durationType)
            {
                case TaskDurationType.AstroSecond:
                case TaskDurationType.NormaSecond:
                    return 1.0 / 3600.0;
                case TaskDurationType.AstroMinute:
                case TaskDurationType.NormaMinute:
                    return 1.0 / 60.0;
                case TaskDurationType.AstroHour:
                case TaskDurationType.NormaHour:
                    return 1.0;
                case TaskDurationType.AstroWeek:
                case TaskDurationType.NormaWeek:
                    return 24.0 * 7;
                case TaskDurationType.NormaMonth:
                case TaskDurationType.Month:
                    return 24.0 * 30;
                case TaskDurationType.NormaQuarter:
                case TaskDurationType.Quarter:
                    return 24.0 * 91;
                case TaskDurationType.NormaYear:
                    return 24.0 * 365;
                default:
                    return 24.0;
            }
        }

        /// <summary>Hours of working time in one norma unit of the calendar.</summary>
        static double NormaUnitHours(IMcCalendar calendar, TaskDurationType durationType)
        {
            // NormaDay and every astronomic unit fall to the default of one working day. Example:
            // HoursInDay 8 and DaysInWeek 5 make a NormaWeek 40 hours.
            switch (durationType)
            {
                case TaskDurationType.NormaSecond:
                    return 1.0 / 3600.0;
                case TaskDurationType.NormaMinute:
                    return 1.0 / 60.0;
                case TaskDurationType.NormaHour:
                    return 1.0;
                case TaskDurationType.NormaWeek:
                    return (double)calendar.HoursInDay * calendar.DaysInWeek;
                case TaskDurationType.NormaMonth:
                    return (double)calendar.HoursInDay * calendar.DaysInMonth;
                case TaskDurationType.NormaQuarter:
                    return (double)calendar.HoursInDay * calendar.DaysInQuarter;
                case TaskDurationType.NormaYear:
                    return (double)calendar.HoursInDay * calendar.DaysInYear;
                default:
                    return calendar.HoursInDay;
            }
        }

        public static double AstroDurationToAstroHours(double duration, TaskDurationType durationType)
        {
            return duration * AstroUnitHours(durationType);
        }

        public static double AstroHoursToAstroDuration(double hours, TaskDurationType durationType)
        {
            return hours / AstroUnitHours(durationType);
        }

        /// <summary>Working hours of a norma duration; 0 without a calendar.</summary>
        public static double NormaDurationToNormaHours(IMcCalendar calendar, double duration, TaskDurationType durationType)
        {
            // Example: 2 NormaWeek with 8 hours a day and 5 days a week gives 80 hours.
            return calendar == null ? 0.0 : duration * NormaUnitHours(calendar, durationType);
        }

        /// <summary>Norma duration of working hours; 0 without a calendar or working time in the unit.</summary>
        public static double NormaHoursToNormaDuration(IMcCalendar calendar, double hours, TaskDurationType durationType)
        {
            if (calendar == null)
                return 0.0;
            var unit = NormaUnitHours(calendar, durationType);
            // The unit is 0 when, for example, HoursInDay is 0; returning 0 avoids an infinite or
            // NaN result.
            return unit > 0 ? hours / unit : 0.0;
        }

        public static double DurationToHours(IMcCalendar calendar, double duration, TaskDurationType durationType)
        {
            // Task.IsNormaDurationType picks the branch. Only the norma branch needs the calendar;
            // the astronomic branch ignores it, so a null calendar still converts astronomic
            // units.
            return Task.IsNormaDurationType(durationType)
                ? NormaDurationToNormaHours(calendar, duration, durationType)
                : AstroDurationToAstroHours(duration, durationType);
        }

        public static double HoursToDuration(IMcCalendar calendar, double hours, TaskDurationType durationType)
        {
            return Task.IsNormaDurationType(durationType)
                ? NormaHoursToNormaDuration(calendar, hours, durationType)
                : AstroHoursToAstroDuration(hours, durationType);
        }
    }
}
