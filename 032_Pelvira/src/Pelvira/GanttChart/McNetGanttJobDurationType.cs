/*
 * Duration units 0–12: Astro units, second to week, take 0–4, and Norma units, second to year,
 * take 5–12.
 */
namespace Pelvira.GanttChart
{
    public enum McNetGanttJobDurationType
    {
        AstroSecond,
        AstroMinute,
        AstroHour,
        AstroDay,
        AstroWeek,
        NormaSecond,
        NormaMinute,
        NormaHour,
        NormaDay,
        NormaWeek,
        NormaMonth,
        NormaQuarter,
        NormaYear
    }
}
