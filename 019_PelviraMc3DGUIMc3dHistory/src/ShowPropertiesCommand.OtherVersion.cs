/*
 * Drives a properties menu entry whose caption follows what the active history tree shows, and
 * opens 3D BOM item properties. Check reads a PanelViewModel and needs the 3D BOM enabled, no
 * running command and an active tree. With nothing selected, the tree's document type gives a
 * negative code; with one selected item, the first of three properties commands that accepts it
 * gives a positive code. CanExecute turns the code into a caption, and Execute passes the found
 * object id to History3dService.Edit3dBomItemProperties.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using Wpf.ViewModels.Commands;
    using System;
    using Pelvira;
    using DatabaseServices;

    public class ShowPropertiesCommand : MenuCommand
    {
        public static readonly ShowPropertiesCommand Instance = new ShowPropertiesCommand();

        ShowPropertiesCommand()
        {
            DisplayName = Resources.ShowPropertiesCommandName;
            Description = Resources.ShowPropertiesCommandName;
            CommonImageIdentifier = 343;
        }

        public override bool CanExecute(object parameter)
        {
            McObjectId objectId;
            int checkResult;
            Check(parameter, out checkResult, out objectId);
            // Negative and positive codes share a caption: for example, -2 and 2 both show the
            // part-properties name. Code 0 restores the default caption and disables the command.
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
            }
            SetDescription(Resources.ShowPropertiesCommandName);
            return false;
        }

        public override void Execute(object parameter)
        {
            McObjectId objectId;
            int checkResult;
            // With an empty selection, Check returns true but objectId stays Null, so that Null id
            // is what gets passed on.
            if (Check(parameter, out checkResult, out objectId))
            {
                History3dService.Edit3dBomItemProperties(objectId);
            }
        }

        /// <summary>
        /// Codes are 1 or -1 for standard properties (a catalog document when negative), 2 or -2
        /// for part, 3 or -3 for assembly, and 0 when nothing applies.
        /// </summary>
        bool Check(object parameter, out int checkResult, out McObjectId objectId)
        {
            objectId = McObjectId.Null;
            checkResult = 0;
            if (!Service.Is3dBomEnabled)
                return false;
            var panel = parameter as PanelViewModel;
            if (panel == null)
                return false;
            if (panel.InCommand)
                return false;
            var tree = panel.ActiveHistoryTree;
            if (tree == null)
                return false;
            var itemsCollection = tree.SelectedItems;
            var selectedItemsCount = itemsCollection.Count;
            // With nothing selected, only catalog, part and assembly documents give a code; any
            // other type falls through to false.
            if (selectedItemsCount == 0)
            {
                var mcDocument = tree.GetDocument();
                if (mcDocument == null)
                    return false;
                switch (mcDocument.Type3dOfDoc)
                {
                    case McDocument.Doc3dType.Doc3d_ModelCatalog:
                        checkResult = -1;
                        return true;
                    case McDocument.Doc3dType.Doc3d_ModelPart:
                        checkResult = -2;
                        return true;
                    case McDocument.Doc3dType.Doc3d_ModelAssembly:
                        checkResult = -3;
                        return true;
                }
            }
            else if (selectedItemsCount == 1)
            {
                // The three commands are tried in order, and the first that accepts the item
                // decides the code. Two or more selected items always give false.
                var item = itemsCollection[0] as ObjectTreeItemViewModel;

                if (EditStandardPropertiesCommand.Instance.CanExecute(item))
                {
                    objectId = item.ObjectId;
                    checkResult = 1;
                    return true;
                }
                if (EditPartPropertiesCommand.Instance.CanExecute(item))
                {
                    objectId = item.ObjectId;
                    checkResult = 2;
                    return true;
                }
                if (EditAssemblyPropertiesCommand.Instance.CanExecute(item))
                {
                    objectId = item.ObjectId;
                    checkResult = 3;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Caption and description are always set together, so the tooltip matches the shown
        /// command name.
        /// </summary>
        void SetDescription(string description)
        {
            DisplayName = description;
            Description = description;
        }
    }
}
