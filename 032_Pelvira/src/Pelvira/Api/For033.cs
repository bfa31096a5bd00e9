// Pelvira API members that 033_McConnection (engineering networks) calls.
namespace Pelvira.Constants.ObjectOverlays
{
    /// <summary>Whether an overlapping object cuts the objects under it.</summary>
    public enum OverlayModeEnum { None = 0 }
}

namespace Pelvira.CustomObjectBase
{
    public partial class McCustomBase
    {
        /// <summary>Announces a change of the object's data (changesMask: numbers of the changes) before it is made.</summary>
        public virtual void TryModify(uint changesMask) { }
    }
}
