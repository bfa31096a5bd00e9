/*
 * Numbers axis grid types, with Unknown at 0, Rectangular at 1 and Polar at 2.
 */
namespace Pelvira.Symbols
{
    public enum AxisGridType
    {
#pragma warning disable CS1591
        AxisGridType_Unknown = 0,
        AxisGridType_Rectangular = 1,
        AxisGridType_Polar = 2
#pragma warning restore CS1591
    }
}
