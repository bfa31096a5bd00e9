/*
 * Combines the chart and calendar control contracts with window lifetime. Each window is created
 * under an owner at a given rectangle, destroyed separately, and exposes its own handle.
 */
using System;
using System.Windows.Forms;

namespace Pelvira.GanttChart
{
    public interface IWpfNetBaseCtrl : IWpfNetChartCtrl, IWpfNetCalendarCtrl, IDisposable
    {
        bool CreateChartWindow(IWin32Window owner, int x, int y, int width, int height);
        void DestroyChartWindow();

        bool CreateCalendarWindow(IWin32Window owner, int x, int y, int width, int height);
        void DestroyCalendarWindow();

        IntPtr GetChartWindowHandle();
        IntPtr GetCalendarWindowHandle();
    }
}
