/*
 * Context-menu command that disbands assembly, part or standard documents in the tree by handing
 * them to the host's "explode" command. SupportedByItem offers it for those three content types
 * unless the document is an external reference. CanExecuteForItem refuses while another command is
 * running. ExecuteForItems gathers the qualifying ids, clears the 3D constraint data and sets the
 * restoring mode to BlockExplosion. It then makes those ids the selection and starts "explode"
 * last, once the other steps are in place.
 */
using System.Collections.Generic;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class DisbandCommand : MenuCommandBase
    {
        /// <summary>
        /// Shared instance. The constructor is private, so menus reuse this one object.
        /// </summary>
        public static readonly DisbandCommand Instance = new DisbandCommand();

        private DisbandCommand()
        {
            Header = Resources.CommandHeader_Disband;
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is DocumentTreeItemViewModel docItem)
            {
                McDocument doc = docItem.GetDocument();
                // An external-reference document is never offered, whatever its content type. A
                // null document falls through to the content type check.
                if (doc is not null && doc.IsXRef)
                    return false;

                DocumentContentType cType = docItem.ContentType;
                return cType is DocumentContentType.Assembly || cType is DocumentContentType.Part || cType is DocumentContentType.Standard;
            }

            return base.SupportedByItem(item);
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (McObjectManager.IsInCommand)
                return false;

            return base.CanExecuteForItem(item);
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // List of IDs of objects on which command was executed.
            var ids = new HashSet<McObjectId>();

            // Only document items of the three supported content types contribute, and other items
            // in a mixed selection are ignored. The HashSet keeps an id selected twice only once.
            foreach (var item in items)
            {
                if (item is DocumentTreeItemViewModel docItem)
                {
                    DocumentContentType cType = docItem.ContentType;
                    if (cType is DocumentContentType.Assembly || cType is DocumentContentType.Part || cType is DocumentContentType.Standard)
                        ids.Add(docItem.ObjectId);
                }
            }

            // Both calls run before "explode" starts, so the command runs with cleared constraint
            // data and BlockExplosion restoring mode in effect.
            Service.Clear3dConstraintsData();
            Service.Set3dConstraintsRestoringMode(Restore3dCtrsMode.BlockExplosion);

            // "explode" works on the current selection, so the collected ids replace it first.
            McObjectManager.SelectionSet.SetSelection(ids);
            McContext.ExecuteCommand("explode");
        }
    }
}
