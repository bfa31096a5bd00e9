/*
 * Three split button list styles, where Icon is zero and so the default.
 */
namespace VelveNix.Models.Ribbon
{
    internal enum RibbonSplitButtonListStyle
    {
        Icon,
        IconText,
        Descriptive
    }
}
