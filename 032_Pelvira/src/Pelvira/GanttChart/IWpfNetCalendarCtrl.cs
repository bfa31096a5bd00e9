/*
 * Calendar control contract: a callback and a calendar are each set, and each call reports
 * success.
 */
using System;

namespace Pelvira.GanttChart
{
    public interface IWpfNetCalendarCtrl : IDisposable
    {
        bool SetCalendarCallBack(McNetCalendarPanelCallBack pCallBack);

        bool SetCalendar(McNetScheduleCalendar calendar);
    }
}
