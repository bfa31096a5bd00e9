/*
 * Pair of tree-menu commands that mark block references and history items as fixed or unfixed.
 * They share one base whose abstract Fix flag picks the direction. SupportedByItem offers a
 * command only when the item's current fixed state differs from the target, with extra rules for
 * coordinate systems. ExecuteForItems collects the ids of document and history items and has the
 * service reorder them by their dependencies. It then applies the flag forward through that order
 * when fixing and backward when unfixing.
 */
using System.Collections.Generic;
using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public abstract class FixUnfixCommandBase : CmdRequiredMenuCommandBase
    {
        /// <summary>
        /// True for FixCommand and false for UnfixCommand. Every availability check and the value
        /// written in SetObjectIsFixed follow it.
        /// </summary>
        protected abstract bool Fix { get; }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is CoordSysObjectTreeItemViewModel csItem)
            {
                // Coordinate systems that are Gcs elements are never offered either command.
                if (!csItem.ObjectIsGcsElement)
                {
                    // A coordinate system directly under a part can only be unfixed, and only when
                    // it is fixed now and reports that it can be unfixed.
                    if (csItem.Parent is PartTreeItemViewModel)
                        return !Fix && csItem.ObjectIsFixed && csItem.ObjectCanBeUnfixed;

                    // Example: for a fixed item, Fix true gives false and Fix false gives true, so
                    // only Unfix appears.
                    return Fix ? !csItem.ObjectIsFixed : csItem.ObjectIsFixed;
                }
                else
                    return false;
            }

            if (item is PartTreeItemViewModel pItem)
                return Fix ? !pItem.ObjectIsFixed : pItem.ObjectIsFixed;

            if (item is DocumentTreeItemViewModel docItem)
            {
                if (docItem.ObjectIsBlockReference)
                {
                    // A block-reference item whose object cannot be read as McBlockRef falls
                    // through to false.
                    McBlockRef blkRef = docItem.GetObjectOfType<McBlockRef>();
                    if (blkRef is not null)
                        return Fix ? !blkRef.IsFixed : blkRef.IsFixed;
                }

                return false;
            }

            if (item is Sketch3dTreeItemViewModel sItem)
                return Fix ? !sItem.ObjectIsFixed : sItem.ObjectIsFixed;

            return base.SupportedByItem(item);
        }

        protected override bool CanExecuteForItem(TreeItemViewModel item)
        {
            // Both Fix and Unfix also require ObjectCanBeUnfixed on top of the base check.
            return base.CanExecuteForItem(item) && (item as VirtualObjectTreeItemViewModel).ObjectCanBeUnfixed;
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // A null sequence does nothing.
            if (items is null)
                return;

            var objIds = new List<McObjectId>();
            foreach (var item in items)
            {
                // Only document items and history items contribute ids; other item types are
                // skipped.
                if(item is DocumentTreeItemViewModel docItem)
                {
                    objIds.Add(docItem.ObjectId);
                }
                else if(item is HistoryItemTreeItemViewModel hiItem)
                    objIds.Add(hiItem.ObjectId);
            }

            // The list is replaced by the service's dependency-ordered result before any flag is
            // written.
            objIds = Service.ReorderObjectsDueToTheirDepends(objIds, false, true);

            if (Fix)
            {
                foreach (var objId in objIds)
                {
                    SetObjectIsFixed(objId);
                }
            }
            else
            {
                // Unfixing walks the reverse of the fixing order. Example: for ordered ids A, B,
                // C, fixing touches A, B, C and unfixing touches C, B, A.
                for (int i = objIds.Count - 1; i >= 0; --i)
                {
                    SetObjectIsFixed(objIds[i]);
                }
            }
        }

        private void SetObjectIsFixed(McObjectId objectId)
        {
            // Only block references and history items are handled; an id of any other type is
            // ignored.
            if (objectId.IdentifiesObjectOfTypeID(McBlockRef.TypeID))
            {
                McBlockRef blkRef = objectId.GetObjectOfType<McBlockRef>();
                if (blkRef is not null)
                {
                    blkRef.IsFixed = Fix;
                    // Only the block-reference path calls Update on its database entity after the
                    // change; history items just get the property set.
                    blkRef.DbEntity.Update();
                }
            }
            else if (objectId.IdentifiesObjectOfTypeID(HistoryItem.TypeID))
            {
                HistoryItem item = objectId.GetObjectOfType<HistoryItem>();
                if (item is not null)
                {
                    item.IsFixed = Fix;
                }
            }
        }
    }

    public class FixCommand : FixUnfixCommandBase
    {
        public static readonly FixCommand Instance = new FixCommand();

        private FixCommand()
        {
            Header = Resources.CommandHeader_Fix;
        }

        protected override bool Fix
        {
            get
            {
                return true;
            }
        }
    }

    public class UnfixCommand : FixUnfixCommandBase
    {
        public static readonly UnfixCommand Instance = new UnfixCommand();

        private UnfixCommand()
        {
            Header = Resources.CommandHeader_Unfix;
        }

        protected override bool Fix
        {
            get
            {
                return false;
            }
        }
    }
}
