/*
 * Numbers insertion modes 0 to 2 implicitly.
 */
namespace Pelvira.Symbols.Tables
{
    public enum InsertionModeEnum
    {
#pragma warning disable CS1591
        InSingleCell = 0,
        CellByCell,
        Over
#pragma warning restore CS1591
    }
}
