/*
 * Menu commands that open the 3D BOM property editor for an item in the history tree. The shared
 * base offers a command only when 3D BOM is enabled and the item's owning document is an assembly.
 * Each subclass narrows that to one item kind: assembly documents, part documents or part items,
 * or standard documents. Running any of them passes the item's object id to
 * Service.Edit3dBomItemProperties.
 */
using System.Windows;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D.GUI.Mc3dHistory;


namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class Edit3dBomItemPropertiesCommand : CmdRequiredMenuCommandBase
    {
        protected Edit3dBomItemPropertiesCommand()
        {
            // Keeps the command available for items flagged read-only.
            CanExecuteIfItemIsReadonly = true;
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            // Gates execution again, because the cast below throws InvalidCastException unless the
            // item is an ObjectTreeItemViewModel.
            if (CanExecuteForItem(item))
            {
                Service.Edit3dBomItemProperties(((ObjectTreeItemViewModel)item).ObjectId);
            }
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (Service.Is3dBomEnabled && item != null)
            {
                // The check uses the owner, not the item, so an item qualifies only when it sits
                // inside an assembly document; a null owner yields false.
                var docItem = item.Owner;
                return (docItem != null && docItem.ContentType == DocumentContentType.Assembly);
            }

            return false;
        }
    }

    public class EditAssemblyPropertiesCommand : Edit3dBomItemPropertiesCommand
    {
        private EditAssemblyPropertiesCommand ()
        {
            Header = Resources.CommandHeader_EditAssemblyProperties;
        }
        public static readonly EditAssemblyPropertiesCommand Instance = new EditAssemblyPropertiesCommand();

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // The owner and the item itself must both be assemblies, so only an assembly nested in
            // another assembly qualifies.
            return (base.SupportedByItem(item)
                && (item is DocumentTreeItemViewModel) 
                && ((DocumentTreeItemViewModel)item).ContentType == DocumentContentType.Assembly);
        }
        
    }

    public class EditPartPropertiesCommand : Edit3dBomItemPropertiesCommand
    {
        private EditPartPropertiesCommand()
        {
            Header = Resources.CommandHeader_EditPartProperties;
        }
        public static readonly EditPartPropertiesCommand Instance = new EditPartPropertiesCommand();

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // A document item qualifies only if it is a part document, a PartTreeItemViewModel
            // always qualifies, and any other item type falls through to false.
            if (base.SupportedByItem(item))
            {
                if(item is DocumentTreeItemViewModel)
                {
                    return (((DocumentTreeItemViewModel)item).ContentType == DocumentContentType.Part);
                }
                else if (item is PartTreeItemViewModel)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class EditStandardPropertiesCommand : Edit3dBomItemPropertiesCommand
    {
        private EditStandardPropertiesCommand()
        {
            Header = Resources.CommandHeader_EditStandardProperties;
        }
        public static readonly EditStandardPropertiesCommand Instance = new EditStandardPropertiesCommand();

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // As with assemblies, this needs a standard document whose owner is an assembly.
            return (base.SupportedByItem(item)
                && (item is DocumentTreeItemViewModel)
                && ((DocumentTreeItemViewModel)item).ContentType == DocumentContentType.Standard);
        }
    }
}
