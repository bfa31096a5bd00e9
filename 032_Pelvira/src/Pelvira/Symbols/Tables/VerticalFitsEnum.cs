/*
 * Numbers vertical fit modes 0 to 3 implicitly.
 */
namespace Pelvira.Symbols.Tables
{
    public enum VerticalFitsEnum
    {
#pragma warning disable CS1591
        None = 0,
        Shrink,
        Expand,
        AddRows
#pragma warning restore CS1591
    }
}
