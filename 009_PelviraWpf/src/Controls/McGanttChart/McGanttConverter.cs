/*
 * Translates between the chart's own model (Calendar, Week, Day, TimePeriod, Task, Dependence,
 * ScheduleVariant, project data) and the McNet types of Pelvira.GanttChart, with one Convert
 * overload per type and direction. Object overloads return null for null input and build each
 * level by calling the overload for the level below, so a calendar passes through weeks, days and
 * periods in turn. Incoming calendars are normalized: a default week is picked or created, weeks
 * and days are sorted by Index, and each week gets all seven weekdays. Helpers cover weekday
 * numbering, time offsets from TimePeriod.StartUnixDateTime, duration-unit codes, weekday bitmasks
 * and the nth weekday of a month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.GanttChart;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public static class McGanttConverter
    {
        /// <summary>
        /// Numbers weekdays Monday first, from 1 to 7, whereas DayOfWeek puts Sunday at 0;
        /// Convert(int) is the inverse. 0 comes back only for a value outside the enum.
        /// </summary>
        public static int Convert(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return 1;
                case DayOfWeek.Tuesday:
                    return 2;
                case DayOfWeek.Wednesday:
                    return 3;
                case DayOfWeek.Thursday:
                    return 4;
                case DayOfWeek.Friday:
                    return 5;
                case DayOfWeek.Saturday:
                    return 6;
                case DayOfWeek.Sunday:
                    return 7;
            }

            return 0;
        }


        /// <summary>
        /// Weeks and exception days each get an Index equal to their list position (the third week
        /// gets 2). The inbound Convert(McNetScheduleCalendar) sorts on these to restore the order.
        /// </summary>
        public static McNetScheduleCalendar Convert(Calendar calendar)
        {
            if (calendar != null)
            {
                var netWeeks = new List<McNetScheduleWeek>(calendar.Weeks.Count);
                foreach (Week week in calendar.Weeks)
                {
                    netWeeks.Add(Convert(week));
                }

                foreach (McNetScheduleWeek netScheduleWeek in netWeeks)
                {
                    netScheduleWeek.Index = netWeeks.IndexOf(netScheduleWeek);
                }

                var netDays = new List<McNetScheduleWeekDay>(calendar.Days.Count);
                foreach (Day day in calendar.Days)
                {
                    netDays.Add(Convert(day));
                }
                
                foreach (McNetScheduleWeekDay netScheduleWeekDay in netDays)
                {
                    netScheduleWeekDay.Index = netDays.IndexOf(netScheduleWeekDay);
                }

                var netCalendar = new McNetScheduleCalendar(calendar.Name, netWeeks, netDays,
                    calendar.HoursInDay, calendar.DaysInWeek, calendar.DaysInMonth);

                return netCalendar;
            }

            return null;
        }

        public static McNetScheduleWeek Convert(Week week)
        {
            if (week != null)
            {
                var netDays = new List<McNetScheduleWeekDay>(week.Days.Count);
                foreach (Day day in week.Days)
                {
                    netDays.Add(Convert(day));
                }

                // From and To pass through unchanged. Index is left for Convert(Calendar) to set.
                var netWeek = new McNetScheduleWeek(week.Name, week.IsDefault, week.From, week.To, netDays);

                return netWeek;
            }

            return null;
        }

        public static McNetScheduleWeekDay Convert(Day day)
        {
            if (day != null)
            {
                var netPeriods = new List<McNetSchedulePeriod>(day.TimePeriods.Count);
                foreach (TimePeriod timePeriod in day.TimePeriods)
                {
                    // Zero-length periods are dropped here, so they never reach the McNet side.
                    if (timePeriod.Duration != TimeSpan.Zero)
                    {
                        netPeriods.Add(Convert(timePeriod));
                    }
                }

                // The weekday goes out as 1 to 7 via Convert(DayOfWeek). Name and date are passed
                // for week days and exception days alike.
                var netDay = new McNetScheduleWeekDay(day.Name, Convert(day.DayOfWeek), day.Date, netPeriods);

                return netDay;
            }

            return null;
        }

        public static McNetSchedulePeriod Convert(TimePeriod timePeriod)
        {
            if (timePeriod != null)
            {
                // Each bound goes through the Convert overload matching its type, which adds or
                // subtracts TimePeriod.StartUnixDateTime.
                var netTimePeriod = new McNetSchedulePeriod(Convert(timePeriod.From), Convert(timePeriod.To));

                return netTimePeriod;
            }

            return null;
        }

        public static McNetScheduleJob Convert(Task task)
        {
            if (task != null)
            {
                // DurationType is cast by numeric value, so TaskDurationType and
                // McNetGanttJobDurationType must keep the same number for each member; the same
                // holds for the delay unit of dependences.
                var netJob = new McNetScheduleJob
                {
                    Id = task.Id,
                    ParentId = task.ParentId,
                    Name = task.Name,
                    Start = task.Start,
                    Finish = task.Finish,
                    Completed = task.Completed,
                    SchedulingType = task.SchedulingType,
                    Index = task.Index,
                    Duration = task.Duration,
                    DurationType = (McNetGanttJobDurationType)task.DurationType
                };

                return netJob;
            }

            return null;
        }

        public static McNetScheduleVariant Convert(ScheduleVariant variant)
        {
            if (variant != null)
            {
                var netDepends = new List<McNetScheduleDepend>(variant.Depends.Count); 
                foreach (Dependence dependence in variant.Depends)
                {
                    netDepends.Add(Convert(dependence));
                }

                var netScheduleVariant = new McNetScheduleVariant(variant.Name, variant.Date, netDepends, String.Empty)
                {
                    CalendarName = variant.CalendarName
                };

                return netScheduleVariant;
            }

            return null;
        }

        public static McNetScheduleDepend Convert(Dependence dependence)
        {
            if (dependence != null)
            {
                var netDepend = new McNetScheduleDepend(dependence.From, dependence.To,
                                                        dependence.DependenceType,
                                                        dependence.DelayDuration,
                                                        (McNetGanttJobDurationType)dependence.DelayDurationUnit);

                return netDepend;
            }

            return null;
        }

        public static Task Convert(McNetScheduleJob job)
        {
            if (job != null)
            {
                // Child ids are filled only on this inbound path, and every incoming task is made
                // visible.
                var task = new Task
                {
                    Id = job.Id,
                    ParentId = job.ParentId,
                    ChildrenIds = job.ChildIds,
                    Name = job.Name,
                    Start = job.Start,
                    Finish = job.Finish,
                    Completed = job.Completed,
                    SchedulingType = job.SchedulingType,
                    Index = job.Index,
                    IsVisiable = true,
                    Duration = job.Duration,
                    DurationType = (TaskDurationType)job.DurationType
                };

                return task;
            }

            return null;
        }

        public static GanttChartSetTasksArgs Convert(McNetChartSetJobsArgs netArgs)
        {
            if (netArgs != null)
            {
                var goodArgs = new GanttChartSetTasksArgs
                {
                                         ActionType = netArgs.TypeAction,
                                         ScheduleCalculate = netArgs.ScheduleCalculated,
                                         ActionId = netArgs.ActionTaskId,
                                         ParentId = netArgs.ParentId,
                                         GrandParentId = netArgs.GrandParentId,
                                         SelectedIds = netArgs.SelectedTaskIdList
                                     };

                return goodArgs;
            }

            return null;
        }

        public static ScrollInfo Convert(McNetScrollInfo netScrollInfo)
        {
            if (netScrollInfo != null)
            {
                var scrollInfo = new ScrollInfo
                                     {
                                         cbSize = netScrollInfo.cbSize,
                                         fMask = netScrollInfo.fMask,
                                         nMin = netScrollInfo.nMin,
                                         nMax = netScrollInfo.nMax,
                                         nPage = netScrollInfo.nPage,
                                         nPos = netScrollInfo.nPos,
                                         nTrackPos = netScrollInfo.nTrackPos
                                     };

                return scrollInfo;
            }

            return null;
        }

        public static ScheduleVariant Convert(McNetScheduleVariant netScheduleVariant)
        {
            if (netScheduleVariant != null)
            {
                var depends = new List<Dependence>(netScheduleVariant.Depends.Count);
                foreach (McNetScheduleDepend netDepend in netScheduleVariant.Depends)
                {
                    depends.Add(new Dependence(netDepend.IdFrom, netDepend.IdTo, netDepend.Type,
                        netDepend.DelayDuration, (TaskDurationType)netDepend.DelayDurationType));
                }

                // Date.Date drops the time of day, so a variant stamped 14:30 comes back at
                // midnight of the same day.
                var scheduleVariant = new ScheduleVariant(netScheduleVariant.Name,
                                                          netScheduleVariant.Date.Date,
                                                          depends,
                                                          netScheduleVariant.CalendarName);

                return scheduleVariant;
            }

            return null;
        }

        /// <summary>
        /// Variants, regular calendars and default calendars are converted independently; a null
        /// entry in any list becomes a null element.
        /// </summary>
        public static McGanttProjectData Convert(McNetScheduleProjectData netProjectData)
        {
            if (netProjectData != null)
            {
                var variants = new List<ScheduleVariant>(netProjectData.Variants.Count);
                foreach (McNetScheduleVariant netVariant in netProjectData.Variants)
                {
                    variants.Add(Convert(netVariant));
                }

                var calendars = new List<Calendar>(netProjectData.Calendars.Count);
                foreach (McNetScheduleCalendar netCalendar in netProjectData.Calendars)
                {
                    calendars.Add(Convert(netCalendar));
                }

                var defaultCalendars = new List<Calendar>(netProjectData.DefaultCalendars.Count);
                foreach (McNetScheduleCalendar netCalendar in netProjectData.DefaultCalendars)
                {
                    defaultCalendars.Add(Convert(netCalendar));
                }

                var scaleType = netProjectData.ChartScaleType;
                var projectData = new McGanttProjectData(variants, calendars, defaultCalendars, netProjectData.ActiveVariantName, scaleType);

                return projectData;
            }

            return null;
        }

        /// <summary>
        /// Mutates the incoming calendar before reading it: one week is normalized as the default,
        /// and its Weeks and Days lists are re-sorted in place.
        /// </summary>
        public static Calendar Convert(McNetScheduleCalendar netCalendar)
        {
            if (netCalendar != null)
            {
                var weeks = new List<Week>();
                // The default week is the first week flagged IsDefault, else the first week.
                // Failing both, a new empty week named from the resources is created and added to
                // netCalendar.Weeks.
                var isDefaultWeek = netCalendar.Weeks.FirstOrDefault(item => item.IsDefault);

                if (isDefaultWeek == null)
                {
                    isDefaultWeek = netCalendar.Weeks.FirstOrDefault();
                }

                if (isDefaultWeek == null)
                {
                    isDefaultWeek = new McNetScheduleWeek(McGanttChartResources.McGanttChart_Default, true, DateTime.MinValue, DateTime.MinValue, new List<McNetScheduleWeekDay>());
                    netCalendar.Weeks.Add(isDefaultWeek);
                }

                isDefaultWeek.IsDefault = true;
                // Index -2 sorts the default week ahead of weeks numbered from 0 by
                // Convert(Calendar). The MinValue dates keep it out of TryGetDay's period match
                // for any later date.
                isDefaultWeek.Index = -2;
                isDefaultWeek.DateFrom = DateTime.MinValue;
                isDefaultWeek.DateTo = DateTime.MinValue;

                // The comparer returns 0 when either week is null, and List.Sort is not stable, so
                // weeks with equal Index may come out in any order.
                netCalendar.Weeks.Sort((firstNetWeek, secondNetWeek) => (firstNetWeek != null && secondNetWeek != null) ? firstNetWeek.Index - secondNetWeek.Index : 0);

                foreach (McNetScheduleWeek week in netCalendar.Weeks)
                {
                    weeks.Add(Convert(week));
                }


                netCalendar.Days.Sort((firstNetDay, secondNetDay) => (firstNetDay != null && secondNetDay != null) ? firstNetDay.Index - secondNetDay.Index : 0);

                var days = new List<Day>();
                foreach (McNetScheduleWeekDay netDay in netCalendar.Days)
                {
                    // Calendar-level days are exception days, so they keep their name and date
                    // (isSingleDay true).
                    days.Add(Convert(netDay, true));
                }

                var calendar = new Calendar(netCalendar.Name, weeks, days)
                {
                    HoursInDay = netCalendar.HoursInDay,
                    DaysInWeek = netCalendar.DaysInWeek,
                    DaysInMonth = netCalendar.DaysInMonth
                };

                return calendar;
            }

            return null;
        }

        /// <summary>
        /// Week days are built as weekday-only Days and ordered by Date. A default week is then
        /// rebuilt to exactly seven days by MakeDefault, and any other week gets its missing
        /// weekdays added by ExtendWeek.
        /// </summary>
        public static Week Convert(McNetScheduleWeek netWeek)
        {
            if (netWeek != null)
            {
                var days = new List<Day>(7);
                foreach (McNetScheduleWeekDay netDay in netWeek.Days)
                {
                    days.Add(Convert(netDay, false));
                }

                var week = new Week(netWeek.Name, netWeek.IsDefault, netWeek.DateFrom, netWeek.DateTo, days.OrderBy(day=>day.Date));

                if (netWeek.IsDefault)
                {
                    week = MakeDefault(week);
                }
                else 
                {
                    ExtendWeek(week);
                }

                return week;
            }

            return null;
        }

        /// <summary>
        /// isSingleDay picks the Day shape: true keeps name and date for an exception day. False
        /// keeps only the weekday, mapped back from 1 to 7, and the periods.
        /// </summary>
        public static Day Convert(McNetScheduleWeekDay netDay, bool isSingleDay)
        {
            if (netDay != null)
            {
                var timePeriods = new List<TimePeriod>(7);
                foreach (McNetSchedulePeriod netPeriod in netDay.Periods)
                {
                    timePeriods.Add(Convert(netPeriod));
                }

                if (isSingleDay)
                {
                    var singleDay = new Day(netDay.Name, netDay.Date, timePeriods);

                    return singleDay;
                }
                else
                {
                    var day = new Day(Convert(netDay.DayOfWeek), timePeriods);

                    return day;
                }
            }

            return null;
        }

        public static TimePeriod Convert(McNetSchedulePeriod netTimePeriod)
        {
            if (netTimePeriod != null)
            {
                var timePeriod = new TimePeriod(Convert(netTimePeriod.TimeFrom), Convert(netTimePeriod.TimeTo));

                return timePeriod;
            }

            return null;
        }
        
        /// <summary>
        /// Inverse of Convert(DayOfWeek): 1 to 6 equal the enum values Monday to Saturday, and 7
        /// means Sunday. Any other number, 0 included, falls back to Monday, so Sunday round-trips
        /// only as 7.
        /// </summary>
        public static DayOfWeek Convert(int netDayOfWeek)
        {
            switch (netDayOfWeek)
            {
                case (int)DayOfWeek.Monday:
                    return DayOfWeek.Monday;
                case (int)DayOfWeek.Tuesday:
                    return DayOfWeek.Tuesday;
                case (int)DayOfWeek.Wednesday:
                    return DayOfWeek.Wednesday;
                case (int)DayOfWeek.Thursday:
                    return DayOfWeek.Thursday;
                case (int)DayOfWeek.Friday:
                    return DayOfWeek.Friday;
                case (int)DayOfWeek.Saturday:
                    return DayOfWeek.Saturday;
                case 7:
                    return DayOfWeek.Sunday;
            }

            return DayOfWeek.Monday;
        }

        /// <summary>
        /// Returns a new Week holding the seven weekdays in Monday-to-Sunday order. It reuses the
        /// first existing Day for each weekday, overwriting its Date, and adds an empty unnamed Day
        /// for each missing weekday; further Days for the same weekday are dropped.
        /// </summary>
        private static Week MakeDefault(Week week)
        {
            if (week != null)
            {
                DayOfWeek[] dayOfWeeks = new[] {
                        DayOfWeek.Monday,
                        DayOfWeek.Tuesday,
                        DayOfWeek.Wednesday,
                        DayOfWeek.Thursday,
                        DayOfWeek.Friday,
                        DayOfWeek.Saturday,
                        DayOfWeek.Sunday
                };

                var days = new List<Day>(7);

                for(int i = 0; i < dayOfWeeks.Length; i++)
                {
                    var originalDay = week.Days.FirstOrDefault(item => item.DayOfWeek == dayOfWeeks[i]);

                    if (originalDay != null)
                    {
                        // Dates count up from DateTime.MinValue, which is a Monday, so Monday gets
                        // MinValue and Sunday gets MinValue plus six days, and each Date's weekday
                        // matches its Day.
                        originalDay.Date = DateTime.MinValue.AddDays(i);
                        days.Add(originalDay);
                    }
                    else 
                    {
                        days.Add(new Day(String.Empty, dayOfWeeks[i], DateTime.MinValue.AddDays(i), new List<TimePeriod>()));
                    }
                }

                var defaultWeek = new Week(week.Name, true, week.From, week.To, days);

                return defaultWeek;
            }

            return null;
        }

        /// <summary>
        /// Unlike MakeDefault, this edits the week in place and keeps its existing Days, duplicates
        /// included. Only weekdays with no Day at all get an empty one, appended in the set's
        /// enumeration order rather than weekday order.
        /// </summary>
        private static void ExtendWeek(Week week)
        {
            if (week != null)
            {
                HashSet<DayOfWeek> daysOfWeeks = new HashSet<DayOfWeek>
                    {
                        DayOfWeek.Monday,
                        DayOfWeek.Tuesday,
                        DayOfWeek.Wednesday,
                        DayOfWeek.Thursday,
                        DayOfWeek.Friday,
                        DayOfWeek.Saturday,
                        DayOfWeek.Sunday
                    };

                HashSet<DayOfWeek> weekDays = new HashSet<DayOfWeek>();
                foreach (Day day in week.Days)
                {
                    weekDays.Add(day.DayOfWeek);
                }

                daysOfWeeks.ExceptWith(weekDays);

                foreach (DayOfWeek dayOfWeek in daysOfWeeks)
                {
                    week.Days.Add(new Day(dayOfWeek, new List<TimePeriod>()));
                }
            }
        }
        
        /// <summary>
        /// Turns an offset into a point in time counted from TimePeriod.StartUnixDateTime.
        /// Convert(DateTime) subtracts it back, so an 8-hour TimeSpan round-trips unchanged.
        /// </summary>
        public static DateTime Convert(TimeSpan timeSpan)
        {
            return TimePeriod.StartUnixDateTime + timeSpan;
        }

        public static TimeSpan Convert(DateTime dateTime)
        {
            return dateTime - TimePeriod.StartUnixDateTime;
        }

        /// <summary>
        /// Each Astro unit gets the code one above its Norma counterpart (NormaHour 5, AstroHour
        /// 6). Seconds share the minute codes, month, quarter and year all give 11, and any other
        /// value gives 21.
        /// </summary>
        public static int PPRToMSPrjDurationUnit(TaskDurationType durationType)
        {
            switch (durationType)
            {
                case TaskDurationType.AstroSecond:
                case TaskDurationType.AstroMinute:
                    return 4; //"эллапсед мин."

                case TaskDurationType.NormaMinute:
                case TaskDurationType.NormaSecond:
                    return 3; //"мин."

                case TaskDurationType.AstroHour:
                    return 6; //"эллапсед час."

                case TaskDurationType.NormaHour:
                    return 5; //"час."

                case TaskDurationType.AstroDay:
                    return 8; //"эллапсед дн."

                case TaskDurationType.NormaDay:
                    return 7; //"дн."

                case TaskDurationType.AstroWeek:
                    return 10; //"эллапсед нед."

                case TaskDurationType.NormaWeek:
                    return 9; //"нед."

                case TaskDurationType.NormaMonth:
                case TaskDurationType.NormaQuarter:
                case TaskDurationType.NormaYear:
                    return 11;
            }

            return 21;//"?"
        }

        /// <summary>
        /// Reverses codes 3 to 11, so seconds come back as minutes and quarter or year as
        /// NormaMonth. Any other code, 21 included, becomes AstroHour.
        /// </summary>
        public static TaskDurationType MSPrjToPPRDurationType(int msPrjDurationType)
        {
            switch (msPrjDurationType)
            {
                case 3:
                    return TaskDurationType.NormaMinute;
                case 4:
                    return TaskDurationType.AstroMinute;
                case 5:
                    return TaskDurationType.NormaHour;
                case 6:
                    return TaskDurationType.AstroHour;
                case 7:
                    return TaskDurationType.NormaDay;
                case 8:
                    return TaskDurationType.AstroDay;
                case 9:
                    return TaskDurationType.NormaWeek;
                case 10:
                    return TaskDurationType.AstroWeek;
                case 11:
                    return TaskDurationType.NormaMonth;
            }

            return TaskDurationType.AstroHour;
        }

        /// <summary>
        /// Bit value 1 is Sunday, doubling up to 64 for Saturday; higher bits are ignored. The list
        /// follows bit order, Sunday first: 62 = 2+4+8+16+32 gives Monday to Friday, and 0 gives an
        /// empty list.
        /// </summary>
        public static List<DayOfWeek> GetDaysOfWeek(int daysOfWeek)
        {
            var resultDays = new List<DayOfWeek>();
            if ((daysOfWeek & 1) > 0)
            {
                resultDays.Add(DayOfWeek.Sunday);
            }

            if ((daysOfWeek & 2) > 0)
            {
                resultDays.Add(DayOfWeek.Monday);
            }

            if ((daysOfWeek & 4) > 0)
            {
                resultDays.Add(DayOfWeek.Tuesday);
            }

            if ((daysOfWeek & 8) > 0)
            {
                resultDays.Add(DayOfWeek.Wednesday);
            }

            if ((daysOfWeek & 16) > 0)
            {
                resultDays.Add(DayOfWeek.Thursday);
            }

            if ((daysOfWeek & 32) > 0)
            {
                resultDays.Add(DayOfWeek.Friday);
            }

            if ((daysOfWeek & 64) > 0)
            {
                resultDays.Add(DayOfWeek.Saturday);
            }

            return resultDays;
        }

        /// <summary>
        /// Uses the same bit layout as GetDaysOfWeek for a single day: with 65, Sunday and Saturday
        /// give true and Monday false.
        /// </summary>
        public static bool IsEnterInDaysOfWeek(int daysOfWeek, DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return (daysOfWeek & 1) != 0;

                case DayOfWeek.Monday:
                    return (daysOfWeek & 2) != 0;

                case DayOfWeek.Tuesday:
                    return (daysOfWeek & 4) != 0;

                case DayOfWeek.Wednesday:
                    return (daysOfWeek & 8) != 0;

                case DayOfWeek.Thursday:
                    return (daysOfWeek & 16) != 0;

                case DayOfWeek.Friday:
                    return (daysOfWeek & 32) != 0;

                case DayOfWeek.Saturday:
                    return (daysOfWeek & 64) != 0;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns only the day number of a weekday's occurrence in the month of firstDateInMonth.
        /// monthItem 3 to 9 selects Sunday to Saturday, and any other value leaves Monday.
        /// </summary>
        public static int GetDayInMonth(DateTime firstDateInMonth, int monthItem, int monthPosition)
        {
            // Any day of the month is accepted; it is moved back to the 1st.
            if (firstDateInMonth.Day != 1)
            {
                firstDateInMonth = new DateTime(firstDateInMonth.Year, firstDateInMonth.Month, 1);
            }

            var dayOfWeek = DayOfWeek.Monday;

            DateTime resDate = firstDateInMonth;
            switch (monthItem)
            {
                case 3:
                    dayOfWeek = DayOfWeek.Sunday;
                    break;

                case 4:
                    dayOfWeek = DayOfWeek.Monday;
                    break;

                case 5:
                    dayOfWeek = DayOfWeek.Tuesday;
                    break;

                case 6:
                    dayOfWeek = DayOfWeek.Wednesday;
                    break;

                case 7:
                    dayOfWeek = DayOfWeek.Thursday;
                    break;

                case 8:
                    dayOfWeek = DayOfWeek.Friday;
                    break;

                case 9:
                    dayOfWeek = DayOfWeek.Saturday;
                    break;
            }

            // Positions 0 to 3 count forward, stopping once monthPosition + 1 matches are seen. In
            // a month starting on a Wednesday, monthItem 4 (Monday) with position 1 passes Monday
            // the 6th and returns 13. The fourth occurrence falls by the 28th, so the walk stays
            // inside the month.
            if (monthPosition < 4)
            {
                int dayOfWeekCount = 0;
                while (true)
                {
                    if (resDate.DayOfWeek == dayOfWeek)
                    {
                        dayOfWeekCount++;
                    }

                    if (dayOfWeekCount == monthPosition + 1)
                    {
                        break;
                    }

                    resDate = resDate.AddDays(1);
                }
            }
            else
            {
                // Position 4 or more means the last occurrence: start at the month's last day and
                // step back. For a 31-day month ending on a Sunday, Friday gives 29.
                resDate = firstDateInMonth.AddMonths(1).AddDays(-1);
                while (resDate.DayOfWeek != dayOfWeek)
                {
                    resDate = resDate.AddDays(-1);
                }
            }

            return resDate.Day;
        }
    }
}
