/*
 * Infers which edge of the primary screen holds the taskbar by comparing its working area with its
 * full bounds.
 */
using System.Windows.Forms;

namespace lanneren.Drive
{
    public class TaskBarHelper
    {

        public static TaskBarDock GetTaskBarDock()
        {
            // Checked in order; a working area equal to the bounds falls through to Bottom.
            if (Screen.PrimaryScreen.WorkingArea.Left > 0)
                return TaskBarDock.Left;
            else if (Screen.PrimaryScreen.WorkingArea.Top > 0)
                return TaskBarDock.Top;
            else if (Screen.PrimaryScreen.WorkingArea.Left == 0 && Screen.PrimaryScreen.WorkingArea.Width < Screen.PrimaryScreen.Bounds.Width)
                return TaskBarDock.Right;
            else
                return TaskBarDock.Bottom;
        }
    }
}
