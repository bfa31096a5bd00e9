/*
 * Disposable Gantt chart control contract. A callback and jobs are set, jobs are changed and
 * selected by uint index, duration text is parsed and formatted, and durations and non-working
 * days are computed between dates. Scroll, chart and project settings are applied the same way.
 * Most calls report success as a bool and return values through out parameters.
 */
using System;
using System.Collections.Generic;

namespace Pelvira.GanttChart
{
    public interface IWpfNetChartCtrl : IDisposable
    {
        bool SetChartCallBack(McNetGanttChartCallBack pCallBack);
        bool SetJobs(List<McNetScheduleJob> jobsList, List<McNetChartSetJobsArgs> argList);
        bool Clear();
        bool ChangeJobData(McNetScheduleJob job);
        bool SelectJobs(List<uint> iSelectedList);
        /// <summary>
        /// Splits duration text into a number and a unit; GetDurationString takes that pair back to
        /// text. C# requires out parameters to be assigned even when the call returns false, so
        /// read them only after checking the result.
        /// </summary>
        bool ParseDurationString(string durationString, out double duration, out McNetGanttJobDurationType durationType);
        string GetDurationString(double duration, McNetGanttJobDurationType durationType);
        DateTime[] GetNonWorkingDays(DateTime start, DateTime finish, McNetGanttJobDurationType durationType);
        bool CalcDuration(DateTime start, DateTime finish, McNetGanttJobDurationType durationType, out double duration);

        bool InitScroll(McNetScrollInfo scrollInfo);
        bool InitChart(McNetVisualChartParameters chartInfo);
        bool SetProjectData(McNetScheduleProjectData projectData);

        // Duration convert
        bool ToMSPrjDuration(McNetScheduleCalendar activeCalendar, string pprDuration, out string msPrjDuration, out int msPrjDurationType);
        /// <summary>
        /// Unlike the overload above, this one takes no calendar; both give the target duration as
        /// a string plus an int type code.
        /// </summary>
        bool ToMSPrjDuration(string pprDuration, out string msPrjDuration, out int msPrjDurationType);
        bool ToMSPrjDependenceDelay(McNetScheduleCalendar activeCalendar, double pprDuration, McNetGanttJobDurationType pprDurationType, out int msPrjDuration, out int msPrjDurationType);
        bool ToMSPrjDependenceDelay(McNetScheduleCalendar activeCalendar, string pprDuration, out int msPrjDuration, out int msPrjDurationType);
        /// <summary>
        /// The ToPPR methods convert in the other direction and return the duration both as text
        /// and as a number with its unit.
        /// </summary>
        bool ToPPRDuration(McNetScheduleCalendar activeCalendar, string msPrjDuration, int msPrjDurationType, out string pprDurationStr, out double pprDuration, out McNetGanttJobDurationType pprDurationType);
        bool ToPPRDependenceDelay(McNetScheduleCalendar activeCalendar, int msPrjDuration, int msPrjDurationType, out string pprDurationStr, out double pprDuration, out McNetGanttJobDurationType pprDurationType);
        List<McNetScheduleWeekDay> ToPPRDays(McNetScheduleConvertDayParameters @params);
    }
}
