/*
 * Numbers relative marker positions 0 to 5; both is its own value, 3, not forward | backward.
 */
namespace Pelvira.Symbols
{
    public enum Relative_markers_position
    {
#pragma warning disable CS1591
        Relative_markers_position_mixed = 0,
        Relative_markers_position_forward = 1,
        Relative_markers_position_backward = 2,
        Relative_markers_position_both = 3,
        Relative_markers_position_hidden = 4,
        Relative_markers_position_circullar = 5
#pragma warning restore CS1591
    }
}
