/*
 * Tree node for an elementary parametric body; it shows its own icon and is given no child items.
 */
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ElementaryParamBodyTreeItemViewModel : FeatureTreeItemViewModel
    {
        public ElementaryParamBodyTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            ImageIndex = Mc3dHistory.ImageIndex.TI_ElementaryParamBody;

            // no children
            CanHaveItems = false;
        }
    }
}
