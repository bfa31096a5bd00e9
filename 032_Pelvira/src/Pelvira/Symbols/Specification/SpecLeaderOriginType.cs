/*
 * Numbers leader origin types 0 to 2, with SL_ORIGIN_NOLEADER at 2.
 */
namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// leader origin type
    /// </summary>
    public enum SpecLeaderOriginType
    {
#pragma warning disable CS1591
        SL_ORIGIN_LINE = 0,
        SL_ORIGIN_POINT = 1,
        SL_ORIGIN_NOLEADER = 2
#pragma warning restore CS1591
    }
}
