/*
 * Describes a link between two tasks, identified by their ids, with a dependence type. The
 * endpoints and type are fixed at construction, while the delay amount and its unit stay settable.
 * McGanttConverter maps it to and from McNetScheduleDepend.
 */
using System;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class Dependence
    {
        public Dependence(UInt32 fromId, UInt32 toId,
            DependenceType dependenceType, double delayDuration, TaskDurationType delayDurationUnit)
        {
            From = fromId;
            To = toId;
            DependenceType = dependenceType;
            DelayDuration = delayDuration;
            DelayDurationUnit = delayDurationUnit;
        }
        
        public DependenceType DependenceType { get; private set; }

        public UInt32 From { get; private set; }

        public UInt32 To { get; private set; }

        public double DelayDuration { get; set; }

        public TaskDurationType DelayDurationUnit { get; set; }      
    }
}
