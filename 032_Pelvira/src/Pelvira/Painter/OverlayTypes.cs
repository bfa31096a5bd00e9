/*
 * Numbers overlay kinds consecutively from 0 to 7, with Auto set to -1, outside that run.
 */
namespace Pelvira.Painter
{
    public enum OverlayTypes
    {
#pragma warning disable CS1591
        Auto = -1,
        Unknown = 0,

        OverDCNonBuf = 1,
        OverDCBuffered = 2,

        Exclusive = 3,
        ExclusiveWPF = 4
#pragma warning restore CS1591
,
Overlay = 5,
Scene = 6,
All = 7
}

}
