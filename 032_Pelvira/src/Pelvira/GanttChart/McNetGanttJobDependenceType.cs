/*
 * Job link types numbered 0–3 in declaration order; FinishStart is 0.
 */
namespace Pelvira.GanttChart
{
    public enum McNetGanttJobDependenceType
    {
        FinishStart,
        StartStart,
        FinishFinish,
        StartFinish
    }
}
