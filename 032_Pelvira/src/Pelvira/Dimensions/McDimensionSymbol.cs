/*
 * Dimension symbol codes, from None (0) to M (12), in declaration order with no gaps.
 */
namespace Pelvira.Dimensions
{
    public enum McDimensionSymbol
    {
        None = 0,
        Radius = 1,
        Diameter = 2,
        Square = 3,
        Metric = 4,
        LeftGradient = 5,
        RightGradient = 6,
        LeftConicity = 7,
        RightConicity = 8,
        SRadius = 9,
        SDiameter = 10,
        P = 11,
        M = 12
    }
}
