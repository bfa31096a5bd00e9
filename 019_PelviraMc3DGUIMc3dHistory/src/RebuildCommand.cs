/*
 * Tree command that rebuilds the selected objects and everything depending on them. Part items are
 * rebuilt at once through their solid. Other object items are gathered and expanded with their
 * dependents. Each id is then rebuilt by kind: block references by TryModify, constraints and
 * history items by a Modified event. A notification reports the number rebuilt.
 */
using System.Collections.Generic;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class RebuildCommand : CmdRequiredMenuCommandBase
    {
        public static readonly RebuildCommand Instance = new RebuildCommand();

        private RebuildCommand()
        {
            Header = Resources.CommandHeader_Rebuild;
        }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            // Any object item whose id is an McEntity is offered.
            if (item is ObjectTreeItemViewModel objItem)
                return objItem.ObjectId.IdentifiesObjectOfType<McEntity>();

            return base.SupportedByItem(item);
        }

        protected override void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            // List of IDs of objects to rebuild and of their dependent objects.
            var idsToRebuild = new List<McObjectId>();

            int rebuiltCounter;
            McObjectId objectId;

            foreach (var item in items)
            {
                // Parts are rebuilt right away and their ids are not added, so their dependents
                // are not collected by the pass below.
                if (item is PartTreeItemViewModel partItem)
                {
                    objectId = partItem.ObjectId;

                    var solid = objectId.GetObjectOfType<Mc3dSolid>();
                    if (solid is not null)
                        solid.RebuildPart();
                }
                else if (item is ObjectTreeItemViewModel objItem)
                {
                    McObjectId idItem = objItem.ObjectId;
                    // Null ids are skipped.
                    if (!idItem.IsNull)
                        idsToRebuild.Add(idItem);
                }
            }

            // idsToRebuild grows inside this loop and the index loop also visits the new entries, which
            // collects dependents of dependents. The Contains check keeps cycles from looping
            // forever; it is linear per lookup, so the pass is quadratic in the number of ids.
            for (int i = 0; i < idsToRebuild.Count; ++i)
            {
                objectId = idsToRebuild[i];

                var entity = objectId.GetObjectOfType<McEntity>();
                if (entity is not null)
                {
                    List<McObjectId> dependentIds = entity.GetDependent();
                    if (dependentIds is not null)
                    {
                        foreach (var objId in dependentIds)
                        {
                            if (!idsToRebuild.Contains(objId))
                                idsToRebuild.Add(objId);
                        }
                    }
                }
            }

            // Block references are always counted; constraints and history items only when their
            // event succeeds. Example: one block reference and two history items, one of which
            // fails, gives 2.
            rebuiltCounter = 0;
            foreach (var objectId2 in idsToRebuild)
            {
                // Checks run block reference, then constraint, then history item. An id matching
                // none of them is skipped and not counted.
                var blockRef = objectId2.GetObjectOfType<McBlockRef>();
                if (blockRef is not null)
                {
                    blockRef.TryModify(0u);
                    rebuiltCounter++;
                }
                else
                {
                    var ctr = objectId2.GetObjectOfType<Mc3dConstraint>();
                    if (ctr is not null)
                    {
                        if (ctr.OnEvent(McEntity.Events.Modified, null).IsSuccess())
                            rebuiltCounter++;
                    }
                    else
                    {
                        var hi = objectId2.GetObjectOfType<HistoryItem>();
                        if (hi is not null && hi.OnEvent(McEntity.Events.Modified, null).IsSuccess())
                            rebuiltCounter++;
                    }
                }
            }

            // The count is the first argument of the resource format string.
            McContext.ShowNotification(string.Format(Resources.Message_NObjectsRebuilt, rebuiltCounter));
        }
    }
}
