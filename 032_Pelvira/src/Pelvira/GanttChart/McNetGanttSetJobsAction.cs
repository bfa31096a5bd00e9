/*
 * Job list actions numbered 0–8: reset, add, erasing or moving the selection, expand and collapse.
 */
namespace Pelvira.GanttChart
{
    public enum McNetGanttSetJobsAction
    {
        Reset,
        Add,
        SelectionErase,
        SelectionMoveUp,
        SelectionMoveDown,
        SelectionMoveLeft,
        SelectionMoveRight,
        Expand,
        Collapse
    }
}
