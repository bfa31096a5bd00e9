/*
 * Numbers page modes 0 to 3 implicitly.
 */
namespace Pelvira.Symbols.Tables
{
    public enum PageModeEnum
    {
#pragma warning disable CS1591
        Single = 0,
        ByRowCount,
        ByHeight,
        Direct
#pragma warning restore CS1591
    }
}
