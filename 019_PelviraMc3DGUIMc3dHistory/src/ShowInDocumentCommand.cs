/*
 * Context-menu command that brings a history-tree object into view in the active sheet's active
 * view, allowed even for read-only items. SupportedByItem accepts visible sweep-path, weld and
 * history items, and other document items only when they are block references. CanExecuteForItem
 * also requires a visible, unsuppressed virtual object. A sweep path shows all its geometry ids,
 * and any other object item shows just its own id.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using System.Collections.Generic;
  using System.Linq;
  using Pelvira.DatabaseServices.StandardObjects;

  public class ShowInDocumentCommand : MenuCommandBase
  {
    #region Singleton pattern

    public static readonly ShowInDocumentCommand Instance = new ShowInDocumentCommand();

    private ShowInDocumentCommand()
    {
      CanExecuteIfItemIsReadonly = true;
      Header = Resources.CommandHeader_ShowInDocument;
    }

    #endregion Singleton pattern

    public override bool SupportedByItem(TreeItemViewModel item)
    {
      if (item is SweepPathTreeItemViewModel || item is Weld3dTreeItemViewModel || item is HistoryItemTreeItemViewModel)
        return ((VirtualObjectTreeItemViewModel)item).ObjectIsVisible;

      var itm = item as DocumentTreeItemViewModel;
      if (itm != null)
        return itm.ObjectIsBlockReference;

      return base.SupportedByItem(item);
    }

    protected override bool CanExecuteForItem(TreeItemViewModel item)
    {
      if (base.CanExecuteForItem(item))
      {
        var virtObjVmItem = item as VirtualObjectTreeItemViewModel;
        return virtObjVmItem != null && virtObjVmItem.ObjectIsVisible && !virtObjVmItem.ObjectIsSuppressed;
      }
      return false;
    }

    protected override void ExecuteForItem(TreeItemViewModel item)
    {
      if (item == null)
        return;

      List<Pelvira.McObjectId> objectIds = null;
      if (item is SweepPathTreeItemViewModel)
        objectIds = ((SweepPathTreeItemViewModel)item).GeometryIds.ToList();
      else if (item is ObjectTreeItemViewModel)
        objectIds = new List<Pelvira.McObjectId> { ((ObjectTreeItemViewModel)item).ObjectId };

      // Items that are neither sweep paths nor object items leave objectIds null, and nothing is
      // shown.
      if (objectIds != null)
        Pelvira.DatabaseServices.McDocumentsManager.ActiveSheet.ActiveView.MakeObjectsVisible(objectIds);
    }
  }
}
