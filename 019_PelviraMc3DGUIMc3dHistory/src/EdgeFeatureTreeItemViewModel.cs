/*
 * Tree node for chamfer and fillet features that never has children. The icon is chosen by testing
 * chamfer first, then fillet; any other type keeps the base icon.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class EdgeFeatureTreeItemViewModel : FeatureTreeItemViewModel
    {
        public EdgeFeatureTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            // no children
            CanHaveItems = false;

            // set image index
            if (IsObjectOfType<ChamferFeature>())
            {
                ImageIndex = Mc3dHistory.ImageIndex.TI_Chamfer;
            }
            else if (IsObjectOfType<FilletFeature>())
            {
                ImageIndex = Mc3dHistory.ImageIndex.TI_Fillet;
            }
        } // ctor
    }
}
