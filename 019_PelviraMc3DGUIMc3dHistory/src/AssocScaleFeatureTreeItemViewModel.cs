/*
 * Tree node for an associative scale feature; it shows the scale icon and is never given child
 * items.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class AssocScaleFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public AssocScaleFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            CanHaveItems = false; // fixed base item, not source item

            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_AssocScale;
        }
    }
}
