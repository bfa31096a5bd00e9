/*
 * Bit flags for auto-snap display; None is 0, so Marker|Magnet gives 5.
 */
using System;

namespace Pelvira.DatabaseServices
{
    [Flags]
    public enum AutoSnapMode
    {
        None = 0,
        Marker = 1,
        Tooltips = 2,
        Magnet = 4,
        Polar = 8,
        Snap = 0x10,
        TooltipsForTracking = 0x20,
    }
}
