/*
 * Menu commands that open the 3D BOM property editor for an item in the history tree. The base
 * command is supported only when Service.Is3dBomEnabled is set and the item's owning document has
 * Assembly content. When it runs, it passes the item's ObjectId to
 * Service.Edit3dBomItemProperties, provided CanExecuteForItem agrees. Three singleton subclasses
 * add a check on the item itself: an assembly document, a part document or part node, or a
 * standard document.
 */
using System.Windows;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class Edit3dBomItemPropertiesCommand : CmdRequiredMenuCommandBase
    {
        protected Edit3dBomItemPropertiesCommand()
        {
            // Lets the base class run this command on read-only items too; every subclass inherits
            // the setting through this protected constructor.
            CanExecuteIfItemIsReadonly = true;
        }
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (CanExecuteForItem(item))
            {
                Service.Edit3dBomItemProperties(((ObjectTreeItemViewModel)item).ObjectId);
            }
        }
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (Service.Is3dBomEnabled && item != null)
            {
                // The owning document decides, not the item itself, so an item with no owner is
                // never supported.
                var doc = item.Owner;
                if (doc != null)
                    return doc.ContentType == DocumentContentType.Assembly;
            }
            return false;
        }
    }

    public class EditAssemblyPropertiesCommand : Edit3dBomItemPropertiesCommand
    {
        private EditAssemblyPropertiesCommand()
        {
            Header = Resources.CommandHeader_EditAssemblyProperties;
        }
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Both conditions must hold: the owner is an assembly (base check) and the node is
            // itself a document whose content is Assembly.
            return base.SupportedByItem(item) && item is DocumentTreeItemViewModel doc
                && doc.ContentType == DocumentContentType.Assembly;
        }
        public static readonly EditAssemblyPropertiesCommand Instance = new EditAssemblyPropertiesCommand();
    }

    public class EditPartPropertiesCommand : Edit3dBomItemPropertiesCommand
    {
        private EditPartPropertiesCommand()
        {
            Header = Resources.CommandHeader_EditPartProperties;
        }
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (base.SupportedByItem(item))
            {
                // A document node must itself hold a Part while its owner is an assembly; a
                // PartTreeItemViewModel needs only the base check.
                if (item is DocumentTreeItemViewModel doc)
                {
                    return doc.ContentType == DocumentContentType.Part;
                }
                else if (item is PartTreeItemViewModel)
                {
                    return true;
                }
            }
            return false;
        }
        public static readonly EditPartPropertiesCommand Instance = new EditPartPropertiesCommand();
    }

    public class EditStandardPropertiesCommand : Edit3dBomItemPropertiesCommand
    {
        private EditStandardPropertiesCommand()
        {
            Header = Resources.CommandHeader_EditStandardProperties;
        }
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // As for assemblies, but the document node itself must hold Standard content.
            return base.SupportedByItem(item) && item is DocumentTreeItemViewModel doc
                && doc.ContentType == DocumentContentType.Standard;
        }
        public static readonly EditStandardPropertiesCommand Instance = new EditStandardPropertiesCommand();
    }
}
