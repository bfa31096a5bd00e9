/*
 * Numbers leader orientations, with horizontal at 0 and vertical at 1.
 */
namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// leader orientation
    /// </summary>
    public enum SpecLeaderOrientation
    {
#pragma warning disable CS1591
        SL_ORIENT_HORZ = 0,
        SL_ORIENT_VERT = 1
#pragma warning restore CS1591
    }
}
