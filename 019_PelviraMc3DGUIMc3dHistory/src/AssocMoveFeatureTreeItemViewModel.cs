/*
 * Tree node for an associative move feature; it shows the move icon and is never given child
 * items.
 */
using Pelvira;
using Pelvira.ApplicationServices;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class AssocMoveFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public AssocMoveFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            CanHaveItems = false; // fixed base item, not source item

            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_AssocMove;
        }
    }
}
