/*
 * Reuses 0 and 1 across three pairs of names, so AxisGridKind_X equals AxisGridKind_First and
 * AxisGridKind_Radial.
 */
namespace Pelvira.Symbols
{
    public enum AxisGridKind
    {
#pragma warning disable CS1591
        AxisGridKind_First = 0,
        AxisGridKind_Last = 1,

        AxisGridKind_X = 0,
        AxisGridKind_Y = 1,

        AxisGridKind_Radial = 0,
        AxisGridKind_Angular = 1
#pragma warning restore CS1591
    }
}
