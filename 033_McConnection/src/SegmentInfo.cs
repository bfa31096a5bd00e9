/*
 * Enumerations for trace grip ends and the ways of attaching to a trace.
 */
using McUnits;

namespace McConnection
{
    internal enum TraceGripTags
    {
        Unknown,
        Start,
        End,
    }
    internal enum AttachToTraceTypes
    {
        None,
        Axis,
        Edge,
    }
}
