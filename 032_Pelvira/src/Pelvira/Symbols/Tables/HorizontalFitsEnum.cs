/*
 * Numbers horizontal fit modes 0 to 2 implicitly.
 */
namespace Pelvira.Symbols.Tables
{
    public enum HorizontalFitsEnum
    {
#pragma warning disable CS1591
        None = 0,
        Shrink,
        Wrap
#pragma warning restore CS1591
    }
}
