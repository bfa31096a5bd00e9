/*
 * Numbers placement modes 0 to 4 with explicit values.
 */
namespace Pelvira.Symbols
{
    public enum Placement
    {
#pragma warning disable CS1591
        Auto = 0,
        Manual = 1,
        SemiAutomatic = 2,
        User = 3,
        ByRect = 4
#pragma warning restore CS1591
    }
}
