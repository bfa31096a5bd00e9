/*
 * Context-menu command that starts sketch creation on a planar coordinate-system item of the
 * history tree. SupportedByItem accepts coordinate-system items only when they are planes.
 * CanExecuteForItem also refuses suppressed items, and refuses any item while an object-manager
 * command is running. ExecuteForItem resolves the object id, makes that object the only selection
 * and then runs the built-in "psadd" command, so the selection has to be set first.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using Pelvira.ApplicationServices;

  public class CreateSketchCommand : CmdRequiredMenuCommandBase
  {
    #region Singleton pattern

    public static readonly CreateSketchCommand Instance = new CreateSketchCommand();

    private CreateSketchCommand()
    {
      Header = Resources.CommandHeader_CreateSketch;
    }

    #endregion Singleton pattern

    public override bool SupportedByItem(TreeItemViewModel item)
    {
      if (item is CoordSysObjectTreeItemViewModel)
        return ((CoordSysObjectTreeItemViewModel)item).ObjectIsPlane;

      return base.SupportedByItem(item);
    }

    protected override bool CanExecuteForItem(TreeItemViewModel item)
    {
      if (DatabaseServices.McObjectManager.IsInCommand)
        return false;

      if (base.CanExecuteForItem(item))
      {
        var csItem = item as CoordSysObjectTreeItemViewModel;
        return csItem != null && !csItem.ObjectIsSuppressed;
      }
      return false;
    }

    protected override void ExecuteForItem(TreeItemViewModel item)
    {
      if (item == null)
        return;

      var csItem = item as CoordSysObjectTreeItemViewModel;
      if (csItem == null)
        return;

      if (!csItem.ObjectIsPlane)
        return;

      var csObjId = Pelvira.McObjectId.Null;
      // For global coordinate-system elements the tree item's own id is not used; the object is
      // looked up in the document history by element type, and if it is absent the id stays Null
      // and nothing runs.
      if (csItem.ObjectIsGcsElement)
      {
        var docHistory = csItem.GetDocumentHistory();
        if (docHistory == null)
          return;

        var csObj = docHistory.GetGCSElement(csItem.GcsElementType);
        if (csObj != null)
          csObjId = csObj.ID;
      }
      else
        csObjId = csItem.ObjectId;

      if (csObjId != Pelvira.McObjectId.Null)
      {
        // 1. Выбираем координатную систему
        DatabaseServices.McObjectManager.SelectionSet.SetSelection(new Pelvira.McObjectId[] {csObjId});

        // 2. Используем штатную команду создания эскиза:
        McContext.ExecuteCommand("psadd");
      }
    }
  }
}
