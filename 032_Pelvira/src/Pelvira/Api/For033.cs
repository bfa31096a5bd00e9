// Pelvira API members that 033_McConnection (engineering networks) calls.
namespace Pelvira.Constants.ObjectOverlays
{
    /// <summary>How an overlapping object cuts the objects under it (contours, bounds, both) or swaps with them.</summary>
    public enum OverlayModeEnum { NoneMode = 0, eContoursBoundsOnly, eBothContoursAndBounds, Both, Swopped, Percentage, IntLowestCross_IntArea_FakeIntCross_IntFakeArea }
}

namespace Pelvira.CustomObjectBase
{
    using Pelvira.Constants.ObjectOverlays;

    public partial class McCustomBase
    {
        /// <summary>Announces a change of the object's data (changesMask: numbers of the changes) before it is made.</summary>
        public virtual void TryModify(uint changesMask) { }
    }

    public partial class McOverlappedBase
    {
        public McOverlappedBase() { }

        public McOverlappedBase(OverlayModeEnum mode) { OverlayMode = mode; }

        public OverlayModeEnum OverlayMode { get; set; }
    }
}
