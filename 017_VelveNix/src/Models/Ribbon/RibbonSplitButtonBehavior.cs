/*
 * Five split button behaviors, where DropDownFollow is zero and so the default.
 */
namespace VelveNix.Models.Ribbon
{
    internal enum RibbonSplitButtonBehavior
    {
        DropDownFollow,
        DropDownNoFollow,
        SplitFollow,
        SplitNoFollow,
        SplitFollowStaticText
    }
}
