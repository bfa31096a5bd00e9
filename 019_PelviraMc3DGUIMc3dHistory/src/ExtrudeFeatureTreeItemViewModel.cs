/*
 * Shows an extrusion feature with at most one child: the sketch that owns its profile. Each
 * refresh reuses the previous sketch node when it still refers to the same sketch and creates a
 * new one otherwise.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ExtrudeFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public ExtrudeFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_Extrusion;
        }


        protected override void UpdateChildrenOverride()
        {
            ExtrudeFeature feature = GetObjectOfType<ExtrudeFeature>();

            if (feature == null)
                return;

            // there can be only one child!
            PlanarSketchTreeItemViewModel oldSketchItem = null;

            // The cast requires any existing first child to be a PlanarSketchTreeItemViewModel.
            if (Items.Count > 0)
                oldSketchItem = (PlanarSketchTreeItemViewModel)Items[0];

            RemoveAllChildren();

            SketchProfile profile = feature.Profile;

            // A feature without a profile ends up with no children. When the profile exists,
            // matching on ParentSketchID keeps the old node and its state, and a different sketch
            // gets a fresh node.
            if (profile != null)
            {
                // re-use old item
                if (oldSketchItem != null && oldSketchItem.ObjectId == profile.ParentSketchID)
                {
                    if (Add(oldSketchItem))
                        oldSketchItem.UpdateState();
                }
                else
                {
                    oldSketchItem = new PlanarSketchTreeItemViewModel(profile.ParentSketchID);
                    if (Add(oldSketchItem))
                        oldSketchItem.UpdateState();
                }
            }
        }
    }
}
