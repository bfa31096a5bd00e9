/*
 * Job scheduling is automatic (0) or manual (1).
 */
namespace Pelvira.GanttChart
{
    public enum McNetGanttJobSchedulingType
    {
        Auto,
        Manual
    }
}
