/*
 * Gives each measure kind its own bit from 0x1 to 0x100, so kinds can be OR-ed, as in
 * MeasureDistance | MeasureAngle = 0x6.
 */
namespace Pelvira.Symbols
{
    public enum MeasureShemaEnum
    {
#pragma warning disable CS1591
        MeasureEmpty = 0,
        MeasureProperty = 0x1,
        MeasureDistance = 0x2,
        MeasureAngle = 0x4,
        MeasurePerimeter = 0x8,
        MeasureArea = 0x10,
        MeasureText = 0x20,

        MeasureCalc = 0x40,
        MeasureNotes = 0x80,
        MeasureAreaCpx = 0x100
#pragma warning restore CS1591
    };
}
