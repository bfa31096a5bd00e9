/*
 * Rename support for the history tree: a routed UI command bound to F2, and a menu command that
 * applies the new name. The caller sets ItemToRename and NewName before executing. ExecuteForItems
 * ignores its items argument and dispatches on the item's type: assembly scheme, part, constraint,
 * block reference or history item. It then clears ItemToRename, so a later run without a new item
 * does nothing.
 */
using System.Collections.Generic;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices.StandardObjects;
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class RenameRoutedCommand : RoutedUICommand
    {
        public static RenameRoutedCommand Instance
        {
            get
            {
                // Returns the shared instance, creating it if the field is null.
                return _instance ?? (_instance = new RenameRoutedCommand());
            }
        }

        private RenameRoutedCommand() : base(Resources.CommandHeader_Rename, "Rename", typeof(RenameRoutedCommand))
        {
            // F2 is the input gesture; RenameCommand shows the same key as text.
            InputGestures.Add(new KeyGesture(Key.F2));
        }

        private static RenameRoutedCommand _instance = new RenameRoutedCommand();
    }

    public class RenameCommand : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// Set by the caller before execution; this, not the items argument, decides what gets
        /// renamed.
        /// </summary>
        public TreeItemViewModel ItemToRename { get; set; }
        public string NewName { get; set; }

        public static readonly RenameCommand Instance = new RenameCommand();

        private RenameCommand()
        {
            Header = Resources.CommandHeader_Rename;
            KeyGestureText = "F2";
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is AssemblySchemeTreeItemViewModel)
                return true;

            if (item is HistoryItemTreeItemViewModel)
                return !(item is CoordSysObjectTreeItemViewModel) || !(item as CoordSysObjectTreeItemViewModel).ObjectIsGcsElement;

            if (item is ConstraintTreeItemViewModel)
                return true;

            if (item is DocumentTreeItemViewModel)
                return (item as DocumentTreeItemViewModel).ObjectIsBlockReference;

            return base.SupportedByItem(item);
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            if (ItemToRename is null)
                return;

            // The first matching type wins, so the branches above the final history item case take
            // precedence for an item that matches several.
            if (ItemToRename is AssemblySchemeTreeItemViewModel schemeItem)
            {
                var anMgr = schemeItem.GetAnimationManager();
                // A failed rename is only written to debug output as an error.
                if (anMgr is not null && anMgr.SetName(schemeItem.AssemblySchemeHandle, NewName).IsFailure())
                    McContext.DebugOutputMessage($"Unable to rename assembly scheme \"{schemeItem.Name}\".", McContext.DebugMessageTypeEnum.Error);
            }
            else if (ItemToRename is PartTreeItemViewModel partItem)
            {
                Mc3dSolid part = partItem.GetObjectOfType<Mc3dSolid>();
                if (part is not null)
                    part.SetPartName(NewName);
            }
            else if (ItemToRename is ConstraintTreeItemViewModel constrItem)
            {
                Mc3dConstraint ctr = constrItem.GetObjectOfType<Mc3dConstraint>();
                if (ctr is not null)
                    ctr.SetName(NewName);
            }
            else if (ItemToRename is DocumentTreeItemViewModel docItem)
            {
                McBlockRef blkRef = docItem.GetObjectOfType<McBlockRef>();
                if (blkRef is not null)
                {
                    // The name goes through the document's repair routine. Any change means
                    // NewName is not accepted, and the user gets a notification instead of a
                    // rename.
                    string repairedName = blkRef.DbEntity.Document.RepairBlockName(NewName, '_', 0L, false);

                    if (repairedName != NewName)
                        McContext.ShowNotification(Resources.BlockNameInvalid);
                    else
                    {
                        // The name is stored with the "$NativeName=" prefix.
                        blkRef.BlockName = "$NativeName=" + NewName;

                        // If repairedName is equal to NewName, then rename operation may not work.
                        if (blkRef.BlockName == repairedName)
                        {
                            var tree = docItem.Tree as DocumentTreeItemViewModel;
                            if (tree is not null)
                                tree.ReloadBlockReferencesNames(docItem);
                        }
                    }
                }
            }
            else if (ItemToRename is HistoryItemTreeItemViewModel historyItem)
            {
                HistoryItem item = historyItem.GetObjectOfType<HistoryItem>();
                if (item is not null)
                    item.Name = NewName;
            }

            // Reset variables.
            ItemToRename = null;
        }
    }
}
