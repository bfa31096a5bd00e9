/*
 * Numbers leader ordering modes 0 to 2, with auto at 0.
 */
namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// leader ordering
    /// </summary>
    public enum SpecLeaderOrder
    {
#pragma warning disable CS1591
        SL_ORDER_AUTO = 0,
        SL_ORDER_STRAIGHT = 1,
        SL_ORDER_INVERSE = 2
#pragma warning restore CS1591
    }
}
