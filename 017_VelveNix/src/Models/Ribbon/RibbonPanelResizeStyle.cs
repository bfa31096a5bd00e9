/*
 * Three ribbon panel resize options, where Default is zero and so the default value.
 */
namespace VelveNix.Models.Ribbon
{
    internal enum RibbonPanelResizeStyle
    {
        Default,
        NoCollapse,
        CollapseLast
    }
}
