/*
 * Leaf tree node for a sketch profile that uses the sketch icon and forces itself visible after
 * every base state update.
 */
using Pelvira.Wpf.ViewModels;
using Pelvira;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.Symbols;
using TreeView;
using static System.Net.Mime.MediaTypeNames;
using Pelvira.AplicationServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  public class SketchProfileTreeItemViewModel : HistoryItemTreeItemViewModel
  {

    public SketchProfileTreeItemViewModel ( McObjectId objectId )
      : base ( objectId )
    {
      this.CanHaveItems = false;

      this.ImageIndex = (int)TreeItemImageIndex.Sketch;
    }

    protected override void UpdateStateOverride()
    {
      base.UpdateStateOverride();

      // Overrides whatever visibility the base update set.
      this.IsVisible = true;
    }
  }
}
