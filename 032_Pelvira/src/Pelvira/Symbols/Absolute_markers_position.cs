/*
 * Numbers marker positions 0 to 7, with mixed at 0 and hidden at 7.
 */
namespace Pelvira.Symbols
{
    /// <summary>
    /// Положение элементов разметки
    /// </summary>
    public enum Absolute_markers_position
    {
#pragma warning disable CS1591
        Absolute_markers_position_mixed = 0,
        Absolute_markers_position_left = 1,
        Absolute_markers_position_right = 2,
        Absolute_markers_position_top = 3,
        Absolute_markers_position_bottom = 4,
        /// <summary>
        /// The combined positions take their own values, 5 and 6, not 3 | 4 or 1 | 2, so members
        /// can't be OR-ed like flags.
        /// </summary>
        Absolute_markers_position_top_and_bottom = 5,
        Absolute_markers_position_left_and_right = 6,
        Absolute_markers_position_hidden = 7
#pragma warning restore CS1591
    }
}
