/*
 * Numbers clamp closure types 0 to 3 explicitly, with int as the base type.
 */
namespace Pelvira.ReinforcementsObsolete
{
    public enum ClampClosuresTypes : int
    {
#pragma warning disable CS1591
        Open = 0,
        Streight = 1,
        Tangent = 2,
        Bisector = 3,
#pragma warning restore CS1591
    }
}
