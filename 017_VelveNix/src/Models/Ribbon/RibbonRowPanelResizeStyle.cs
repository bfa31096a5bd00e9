/*
 * Ribbon row panel resize options, where None is zero and so the default value.
 */
namespace VelveNix.Models.Ribbon
{
    internal enum RibbonRowPanelResizeStyle
    {
        None,
        NeverHideText,
        NeverWrap,
        NeverShrink,
        DoNotResize
    }
}
