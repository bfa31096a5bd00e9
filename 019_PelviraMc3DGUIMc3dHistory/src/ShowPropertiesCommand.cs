/*
 * Panel command that opens 3D bill-of-materials properties for the single selected history item
 * or, with nothing selected, for the tree's document. Check does the work: it requires BOM mode, a
 * panel not busy with another command and an active history tree. It then returns code 1, 2 or 3
 * (standard, part, assembly) for a selected item, or the negative code for the document type.
 * CanExecute uses only the absolute value to set the display name; Execute uses only the returned
 * flag and object id.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using System;
  using Pelvira.DatabaseServices;
  using Pelvira.Wpf.Media;
  using Pelvira.Wpf.ViewModels.Commands;
  using Pelvira;

  public class ShowPropertiesCommand : MenuCommand
  {
    #region Singleton pattern

    public static readonly ShowPropertiesCommand Instance = new ShowPropertiesCommand();

    private ShowPropertiesCommand()
    {
      DisplayName = Resources.ShowPropertiesCommandName;
      Description = Resources.ShowPropertiesCommandName;
      ImageLibrary = Images.ImageLib;
      LibraryImageId = ImageIndex.TB_Properties;
    }

    #endregion Singleton pattern

    public override bool CanExecute(object parameter)
    {
      int checkResult;
      McObjectId objectId;
      Check(parameter, out checkResult, out objectId);
      // Math.Abs folds the document codes into the item codes: a part document (-2) and a selected
      // part (2) both show the part-properties name.
      switch (Math.Abs(checkResult))
      {
        case 1:
          SetDescription(EditStandardPropertiesCommand.Instance.DisplayName);
          return true;

        case 2:
          SetDescription(EditPartPropertiesCommand.Instance.DisplayName);
          return true;

        case 3:
          SetDescription(EditAssemblyPropertiesCommand.Instance.DisplayName);
          return true;

        default:
          SetDescription(Resources.ShowPropertiesCommandName);
          return false;
      }
    }

    public override void Execute(object parameter)
    {
      McObjectId objectId;
      int checkResult;
      // With no selection, objectId stays Null, so Edit3dBomItemProperties is called with a Null
      // id in that case.
      if (Check(parameter, out checkResult, out objectId))
        History3dService.Edit3dBomItemProperties(objectId);
    }

    private bool Check(object parameter, out int checkResult, out McObjectId objectId)
    {
      objectId = McObjectId.Null;
      checkResult = 0;

      // Первым делом проверяем режим доступа модели к API:
      if (!Service.Is3dBomEnabled)
        return false;

      // Команда может вызываться с панели, из контекстного меню:
      var panel = parameter as PanelViewModel;
      if (panel == null)
        return false;

      // Команда недоступна во время выполнения другой команды на панели:
      if (panel.InCommand)
        return false;

      // Получение активного дерева:
      var tree = panel.ActiveHistoryTree;
      if (tree == null)
        return false;

      // Если в дереве истории нет выделения, то тогда открываем свойства 3D-документа:
      var selectedItems = tree.SelectedItems;
      int selectedItemsCount = selectedItems.Count;
      // A document of any other type leaves checkResult at 0 and falls through to return false.
      if (selectedItemsCount == 0)
      {
        // Ранний возврат – план Б:
        var doc = tree.GetDocument();
        if (doc == null)
          return false;

        switch (doc.Type3dOfDoc)
        {
          case McDocument.Doc3dType.Std:
            checkResult = -1;
            return true;

          case McDocument.Doc3dType.Part:
            checkResult = -2;
            return true;

          case McDocument.Doc3dType.Asm:
            checkResult = -3;
            return true;
        }
      }
      else if (selectedItemsCount == 1)
      {
        // Ранний возврат – план А:
        var selItem = selectedItems[0] as ObjectTreeItemViewModel;

        // The edit commands are tried in this order and the first that accepts the item wins; an
        // item that is not an object item is passed as null.
        if (EditStandardPropertiesCommand.Instance.CanExecute(selItem))
        {
          objectId = selItem.ObjectId;
          checkResult = 1;
          return true;
        }

        if (EditPartPropertiesCommand.Instance.CanExecute(selItem))
        {
          objectId = selItem.ObjectId;
          checkResult = 2;
          return true;
        }

        if (EditAssemblyPropertiesCommand.Instance.CanExecute(selItem))
        {
          objectId = selItem.ObjectId;
          checkResult = 3;
          return true;
        }
      }

      // Two or more selected items always end here, so a multi-selection disables the command.
      return false;
    }

    private void SetDescription(string description)
    {
      DisplayName = description;
      Description = description;
    }
  }
}
