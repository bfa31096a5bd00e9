/*
 * Tree node for a plain solid in the history; it shows the solid icon and has no children and no
 * feature update logic.
 */
using Pelvira;
using Pelvira.ApplicationServices;

using Pelvira.Wpf.ViewModels;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class SolidTreeItemViewModel : HistoryItemTreeItemViewModel
    {
        public SolidTreeItemViewModel(McObjectId objectId)
            : base(objectId)
        {
            CanHaveItems = false;

            // icon
            ImageIndex = Mc3dHistory.ImageIndex.TI_Solid;
        }
    }
}
