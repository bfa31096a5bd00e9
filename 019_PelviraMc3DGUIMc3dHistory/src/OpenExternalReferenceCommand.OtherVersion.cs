/*
 * Opens the file of an external-reference document item by sending an OPEN command with the
 * document's path. Read-only items are allowed. When FILEDIA is on, it is switched off before OPEN
 * and switched back on by a FILEDIA command sent afterwards.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using Pelvira.AplicationServices;
    using Pelvira.DatabaseServices;
    using Pelvira.DatabaseServices.StandardObjects;
    
    public class OpenExternalReferenceCommand : MenuCommandBase
    {
        public static readonly OpenExternalReferenceCommand Instance = new OpenExternalReferenceCommand();

        OpenExternalReferenceCommand()
        {
            Header = Resources.CommandHeader_OpenExRef;
            CanExecuteIfItemIsReadonly = true;
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Only document items that are external references qualify.
            return item is DocumentTreeItemViewModel && ((DocumentTreeItemViewModel)item).ObjectIsExternalReference;
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;
            return base.CanExecuteForItem(item);
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // The check is repeated, so a direct call still requires an external-reference
            // document item before the cast below.
            if (!CanExecuteForItem(item)) return;

            DocumentTreeItemViewModel xRefItem = (DocumentTreeItemViewModel)item;
            McDocument xRefDocument = xRefItem.DocumentId.GetObjectOfType<McDocument>();
            if (xRefDocument != null)
            {
                // The flag is read first, so FILEDIA is changed and restored only when it was on.
                bool fileDialogFlag = (bool)McNativeGate.GetSystemVariable(SystemVariable.FILEDIA);
                if (fileDialogFlag)
                    McNativeGate.SetSystemVariable(SystemVariable.FILEDIA, false);
                McContext.ExecuteCommand("OPEN \"" + xRefDocument.Path + "\"^M");
                if (fileDialogFlag)
                    McContext.ExecuteCommand("FILEDIA 1^M");
            }
        }
    }
}
