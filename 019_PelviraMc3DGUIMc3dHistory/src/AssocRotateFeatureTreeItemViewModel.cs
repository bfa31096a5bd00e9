/*
 * Tree node for an associative rotate feature; it shows the rotate icon and is never given child
 * items.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class AssocRotateFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public AssocRotateFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            CanHaveItems = false; // fixed base item, not source item

            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_AssocRotate;
        }
    }
}
