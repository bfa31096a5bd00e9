/*
 * Linear dimension kinds 1–4, with the same values as DynamicLinearDimensionType; none is zero.
 */
namespace Pelvira.Dimensions
{
    public enum McLinearDimensionType
    {
        Simple = 1,
        Horizontal = 2,
        Vertical = 3,
        Aligned = 4
    }
}
