/*
 * Two ribbon separator styles, where Line is zero and so the default value.
 */
namespace VelveNix.Models.Ribbon
{
    internal enum RibbonSeparatorStyle
    {
        Line,
        Spacer
    }
}
