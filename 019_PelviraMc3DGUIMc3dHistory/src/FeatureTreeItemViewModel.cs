/*
 * Base class for feature nodes in the history tree. It adds recursive updates of children and a
 * visibility rule for bodies inside boolean features. Its state update ends by rebuilding the
 * children, so every derived feature node refreshes its children whenever its state is updated.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public abstract class FeatureTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        public FeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {} // ctor


        /// <summary>
        /// Only forwards to the children, and only when CanHaveItems is true; this node itself is
        /// not updated here.
        /// </summary>
        public override void UpdateRecursively()
        {
            if (CanHaveItems)
                foreach (IItemViewModel item in Items)
                    ((TreeItemViewModel) item).UpdateRecursively();
        } // UpdateRecursively


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // Once ObjectIsVisibleAlways is true, this check is skipped. Otherwise, a body inside
            // a boolean feature gets the flag only when its host solid is itself.
            if (!ObjectIsVisibleAlways && IsInBooleanFeature)
            {
                // check is base solid, add all to list
                HistoryItem item = GetObjectOfType<HistoryItem>();
                ObjectIsVisibleAlways = item != null && item.HostSolidID == item.ID;
            }

            // update children
            UpdateChildren();
        } // UpdateStateOverride
    }
}
