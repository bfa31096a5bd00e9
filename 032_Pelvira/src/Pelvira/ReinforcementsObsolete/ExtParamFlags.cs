/*
 * Places each group of flags in its own hex digit: Axis and Side in 0x0F, segments in 0xF0, Body
 * and Ankers in 0xF00, FailIfOutside in 0x1000.
 */
namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>
    /// флаги используемые при построении
    /// </summary>
    public enum ExtParamFlags
    {
#pragma warning disable CS1591
        Axis = 0x01,
        Side = 0x02,
        BaseSegments = 0x10,
        IntermediateSegments = 0x20,
        Body = 0x0100,
        Ankers = 0x0200,
        FailIfOutside = 0x1000
#pragma warning restore CS1591
    }

}
