/*
 * Measurement kinds with single-bit values but no Flags attribute, so a combined value prints as a
 * number rather than as names.
 */
using Pelvira.CustomObjectBase;
using Pelvira.DataServices;

namespace Pelvira.DatabaseServices
{
    public enum MeasureSchema
    {
        Empty = 0,
        Property = 0x0001,
        Distance = 0x0002,
        Angle = 0x0004,
        Perimeter = 0x0008,
        Area = 0x0010,
        Text = 0x0020,
        Calc = 0x0040,
        Notes = 0x0080,
        AreaCpx = 0x0100
    }
}
