/*
 * Chart time scales from days/weeks up to quarters/years, numbered 0 to 3.
 */
namespace Pelvira.GanttChart
{
    public enum McNetGanttChartScaleType
    {
        DaysWeeks = 0,
        WeeksMonths = 1,
        MonthsQuarters = 2,
        QuartersYears = 3
    }
}
