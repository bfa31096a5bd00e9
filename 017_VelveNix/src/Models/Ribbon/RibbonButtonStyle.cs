/*
 * Five ribbon button layouts, large or small, with or without text.
 */
namespace VelveNix.Models.Ribbon
{
    internal enum RibbonButtonStyle
    {
        LargeWithText,
        LargeWithHorizontalText,
        SmallWithText,
        SmallWithoutText,
        LargeWithoutText
    }
}
