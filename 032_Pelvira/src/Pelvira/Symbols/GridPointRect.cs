/*
 * Numbers nine rectangle grid point choices: Base is 0, the Min/Max corner names take 1 to 4, and
 * the TopLeft to BottomRight names take 5 to 8.
 */
namespace Pelvira.Symbols
{
    /// <summary>
    /// rectangle grid point methods
    /// </summary>
    public enum GridPointRect
    {
#pragma warning disable CS1591
        GridPointRect_Base = 0,
        GridPointRect_MinX_MinY = 1,
        GridPointRect_MinX_MaxY = 2,
        GridPointRect_MaxX_MaxY = 3,
        GridPointRect_MaxX_MinY = 4,
        GridPointRect_TopLeft = 5,
        GridPointRect_TopRight = 6,
        GridPointRect_BottomLeft = 7,
        GridPointRect_BottomRight = 8
#pragma warning restore CS1591
    };
}
