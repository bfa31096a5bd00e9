/*
 * Holds a calendar: a named set of weeks, each with one Day per weekday, plus date-specific
 * exception days and three day and hour counts. TryGetDay resolves a date by checking exception
 * days first, then weeks whose period contains the date, then the default week. RemoveUnnecessary
 * tidies every day's time periods through McCalendarHelper. Setters raise PropertyChanged for
 * binding. BeginEdit, CancelEdit and EndEdit snapshot and restore the name and the three counts,
 * but not the week or day collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class Calendar : IMcCalendar, INotifyPropertyChanged, ICloneable, IEditableObject
    {
        #region Конструкторы, Приватные поля
        private String _name;
        /// <summary>
        /// Previous name: the Name setter sets it on each real change, and BeginEdit sets it to the
        /// name at edit start. It is exposed as OldName.
        /// </summary>
        private String _oldName;
        /// <summary>
        /// Name captured by BeginEdit. CancelEdit restores from here rather than from _oldName,
        /// because _oldName moves with every Name change during the edit.
        /// </summary>
        private String _editName;
        private ObservableCollection<Week> _weeks;
        private ObservableCollection<Day> _days;

        private int _hoursInDay;
        private int _oldHoursInDay;
        private int _daysInWeek;
        private int _OldDaysInWeek;
        private int _daysInMonth;
        private int _OldDaysInMonth;
        /// <summary>
        /// True from BeginEdit until EndEdit or CancelEdit; it keeps a second BeginEdit from
        /// overwriting the snapshot.
        /// </summary>
        private bool _isEditState;

        public Calendar()
        {
            _name = String.Empty;
            _weeks = new ObservableCollection<Week>();
            _days = new ObservableCollection<Day>();
            _hoursInDay = 0;
            _daysInWeek = 0;
            _daysInMonth = 0;

            // Both handlers are empty, so changes to the collections raise no PropertyChanged from
            // the calendar itself.
            _weeks.CollectionChanged += WeeksOnCollectionChanged;
            _days.CollectionChanged += DaysOnCollectionChanged;
        }

        /// <summary>
        /// Copies the given sequences into new observable collections; the Week and Day objects
        /// themselves are shared, not copied. The counts start at zero and must be set afterwards,
        /// as Clone and the converter do.
        /// </summary>
        public Calendar(String name, IEnumerable<Week> weeks, IEnumerable<Day> days)
        {
            _name = name;
            _weeks = new ObservableCollection<Week>(weeks);
            _days = new ObservableCollection<Day>(days);
            _hoursInDay = 0;
            _daysInWeek = 0;
            _daysInMonth = 0;

            _weeks.CollectionChanged += WeeksOnCollectionChanged;
            _days.CollectionChanged += DaysOnCollectionChanged;
        }
        #endregion

        #region Публичные свойства
        public String Name
        {
            get { return _name; }
            set
            {
                // Assigning the same name does nothing, so _oldName keeps the name from before the
                // last real change.
                if (_name != value)
                {
                    _oldName = _name;
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<Week> Weeks
        {
            get { return _weeks; }
        }

        public ObservableCollection<Day> Days
        {
            get { return _days; }
        }

        public String OldName
        {
            get { return _oldName; }
        }
        #endregion

        #region Обработчики событий
        private void DaysOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
        }

        private void WeeksOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
        }
        #endregion

        /// <summary>
        /// Returns true only when no week day and no exception day has IsWorkingDay set. A calendar
        /// with no weeks and no days also gives true. Time periods are not inspected.
        /// </summary>
        public bool IskWorkTimeZeroOrEmpty()
        {
            foreach (var week in Weeks)
            {              
                foreach (var day in week.Days)
                {
                    if (day.IsWorkingDay)
                    {
                        return false;
                    }
                }
            }

            foreach (var day in Days)
            {
                if (day.IsWorkingDay)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Treats week days and exception days alike, skipping null entries. It drops zero-length
        /// periods and sorts the rest. It then calls UnionTimePeriods repeatedly until it reports
        /// no further merge.
        /// </summary>
        public void RemoveUnnecessary()
        {
            if (Weeks == null || Days == null)
            {
                return;
            }

            foreach (Week week in Weeks)
            {
                if (week != null)
                {
                    foreach (Day day in week.Days)
                    {
                        if (day != null)
                        {
                            McCalendarHelper.RemoveZeroDuration(day.TimePeriods);
                            McCalendarHelper.SortTimePeriods(day.TimePeriods);
                            while (McCalendarHelper.UnionTimePeriods(day.TimePeriods)) { }
                        }
                    }
                }
            }

            foreach (Day day in Days)
            {
                if (day != null)
                {
                    McCalendarHelper.RemoveZeroDuration(day.TimePeriods);
                    McCalendarHelper.SortTimePeriods(day.TimePeriods);
                    while (McCalendarHelper.UnionTimePeriods(day.TimePeriods)) { }
                }
            }
        }
        
        public Int32 HoursInDay
        {
            get
            {
                return _hoursInDay;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                _hoursInDay = value;
                OnPropertyChanged("HoursInDay");
            }
        }

        public Int32 DaysInWeek
        {
            get
            {
                return _daysInWeek;
            }
            set
            {
                _daysInWeek = value;
                OnPropertyChanged("DaysInWeek");
            }
        }

        public Int32 DaysInMonth
        {
            get
            {
                return _daysInMonth;
            }
            set
            {
                _daysInMonth = value;

                // DaysInQuarter and DaysInYear are computed from this value, so their change is
                // announced here too; with 22 days in a month they read 66 and 264.
                OnPropertyChanged("DaysInMonth");
                OnPropertyChanged("DaysInQuarter");
                OnPropertyChanged("DaysInYear");
            }
        }

        public Int32 DaysInQuarter
        {
            get
            {
                return _daysInMonth * 3;
            }
        }

        public Int32 DaysInYear
        {
            get
            {
                return _daysInMonth * 12;
            }
        }
        /// <summary>
        /// An exception day matching the exact date is taken first, else a matching week's same
        /// weekday, else the default week's same weekday. On failure, day is set to a new Day and
        /// the method returns false.
        /// </summary>
        public Boolean TryGetDay(DateTime date, out Day day)
        {
            day = null;
            // Matching needs From <= date and To >= date, so weeks whose period contains the date
            // match.
            var weeksAroundDate = this.Weeks.Where(item => item.@From <= date && item.To >= date).ToList();

            // Uses exact DateTime equality, so a date carrying a time of day only matches a Day
            // whose Date has the same time. Last() lets the later of duplicate entries win.
            var daysAroundDate = this.Days.Where(item => item.Date == date).ToList();
            if (daysAroundDate.Any())
            {
                day = daysAroundDate.Last();
            }

            // When some week contains the date but the last such week has no Day for that weekday,
            // the default week is not tried and the method returns false.
            if (day == null && weeksAroundDate.Any())
            {
                // Week days carry no date, only their weekday.
                day = weeksAroundDate.Last().Days.FirstOrDefault(item => item.DayOfWeek == date.DayOfWeek);
            }
            else if (day == null)
            {
                // The default week is found by its flag, not by its period; if several are
                // flagged, the first is used.
                var defaultWeek = Weeks.FirstOrDefault(item => item.IsDefault);
                if (defaultWeek != null)
                {
                    day = defaultWeek.Days.FirstOrDefault(iterDay => iterDay.DayOfWeek == date.DayOfWeek);
                }
            }

            if (day != null)
            {                    
                return true;
            }

            day = new Day();
            return false;
        }

        #region Интерфейсы
        /// <summary>
        /// Deep-copies weeks and exception days through their own Clone, then copies the three
        /// counts. Edit state and OldName are not carried over.
        /// </summary>
        public virtual object Clone()
        {
            var cloneWeeks = new ObservableCollection<Week>();

            foreach (Week week in Weeks)
            {
                cloneWeeks.Add((Week)week.Clone());
            }

            var cloneDays = new ObservableCollection<Day>();
            foreach (Day day in Days)
            {
                cloneDays.Add((Day)day.Clone());
            }
            var calendar = new Calendar(Name, cloneWeeks, cloneDays) { HoursInDay = HoursInDay, DaysInWeek = DaysInWeek, DaysInMonth = DaysInMonth};
         
            return calendar;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Only the first call of an edit session takes the snapshot; nested calls keep it.
        /// </summary>
        public void BeginEdit()
        {
            if (!_isEditState)
            {
                _oldName = _name;
                _editName = _name;
                _oldHoursInDay = _hoursInDay;
                _OldDaysInWeek = _daysInWeek;
                _OldDaysInMonth = _daysInMonth;
                _isEditState = true;
            }
        }

        /// <summary>
        /// Keeps the current values and just closes the session, so a later CancelEdit does
        /// nothing.
        /// </summary>
        public void EndEdit()
        {
            if (_isEditState)
            {
                _isEditState = false;
            }
        }

        /// <summary>
        /// Writes the fields directly, so no PropertyChanged is raised for the restored values;
        /// Weeks and Days stay as edited.
        /// </summary>
        public void CancelEdit()
        {
            if (_isEditState)
            {
                _name = _editName;
                _hoursInDay = _oldHoursInDay;
                _daysInWeek = _OldDaysInWeek;
                _daysInMonth = _OldDaysInMonth;
                _isEditState = false;
            }
        }      
        #endregion
    }
}
