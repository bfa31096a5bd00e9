/*
 * Leaf tree node for a plain 3D solid, shown with the solid icon and never given children.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  public class SolidTreeItemViewModel : HistoryItemTreeItemViewModel
  {

    public SolidTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      CanHaveItems = false;
      ImageIndex = (int)TreeItemImageIndex.Solid3d;
    }
  }
}
