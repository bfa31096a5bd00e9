/*
 * Shows a hole feature whose only possible child, a thread node, appears only while the tree is in
 * debug mode. The state update first calls the base, which rebuilds the children. It then sets
 * CanHaveItems from debug mode and collapses the node when debug mode is off.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class HoleFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public HoleFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_Hole;
        }


        protected override void UpdateChildrenOverride()
        {
            HoleFeature feature = GetObjectOfType<HoleFeature>();

            if (feature == null)
                return;

            RemoveAllChildren();

            // A Tree that is null or not a TreeViewModel counts as debug mode off, which gives no
            // children.
            TreeViewModel tree = Tree as TreeViewModel;

            if (tree != null && tree.IsInDebugMode)
            { 
                // thread
                ThreadFeature thread = feature.GetThread();

                if (thread != null)
                { 
                    ThreadFeatureTreeItemViewModel threadItem = 
                        new ThreadFeatureTreeItemViewModel(thread.ID);
                    if (Add(threadItem))
                        threadItem.UpdateState();
                }
            }
        } // UpdateChildrenOverride


        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            TreeViewModel tree = Tree as TreeViewModel;
            var isInDebugMode = tree != null && tree.IsInDebugMode;
            // Outside debug mode the node can have no items and is also collapsed.
            CanHaveItems = isInDebugMode;

            if (!isInDebugMode)
                IsExpanded = false;
        } // UpdateStateOverride
    } // class HoleFeatureTreeItemViewModel : FeatureTreeItemViewModel
}
