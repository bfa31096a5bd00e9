/*
 * Command tests for the 3D history of objects, covering dependency links and build order between
 * objects found by fixed handles. Each command turns handle arrays into object ids.
 * GetObjectIdsByHandles does this directly, while GetObjectIdsFromSketchAndBody replaces the first
 * handle with one profile of a planar sketch, optionally inside a block reference's document.
 * CheckObjectDependencies verifies the links of a chain in both directions. CheckOrderObjBefore
 * sets and reads back the order between neighbouring objects and compares the outcome with an
 * expected flag. Results are combined with AND and reported through Common.SetTestResult.
 * Rebuild3dObjectStoryTree sends an update request to an object and all its dependents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

using Pelvira;
using Pelvira.Runtime;

using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.Symbols;
using Pelvira.Constraints;

using Pelvira.Mc3D.Depr;

using Pelvira.DatabaseServices.StandardObjects;
using static Pelvira.Util;
using Pelvira.Swap;
using Pelvira.Symbols.Params;
using Pelvira.Symbols.Details;
using Pelvira.DatabaseServices.Symbols;
using Pelvira.FastaenerLibraryApi;
using System.Reflection.Emit;
using Pelvira.Datalinks;

using MCad = Pelvira;
using MDb = Pelvira.DatabaseServices;
using Pelvira.Attributes;
using Pelvira.Mc3D;

namespace Action3D
{
    class test_3dHistory
    {
        [CommandMethod("test_DEPENDENCIES_WPL", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_DEPEND_WPL()
        {
            // Handles are listed in chain order: each one should be followed by an object that
            // depends on it.
            long[] handles = { 1488, 1489, 1490, 1491 };
            List<McObjectId> objectIds = GetObjectIdsByHandles(handles);
            bool res1 = CheckObjectDependencies(objectIds);

            // This chain is listed in decreasing handle order. The check follows list order, not
            // handle order.
            handles = new long[] { 1502, 1501, 1500, 1499 };
            objectIds = GetObjectIdsByHandles(handles);
            bool res2 = CheckObjectDependencies(objectIds);

            bool result = res1 & res2;
            
            Common.SetTestResult(result);
            return result;
        }

        [CommandMethod("test_DEPENDENCIES_PARAMBODY", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_DEPEND_ParamBody()
        {
            long[] handles = { 1407, 1460 };
            // profileIndex picks which profile of the sketch forms the first link; the body handle
            // forms the second.
            var objectIds = GetObjectIdsFromSketchAndBody(handles, 0);
            bool res1 = CheckObjectDependencies(objectIds);

            handles = new long[] { 1407, 1465 };
            // Same sketch as above, but its second profile, linked to a different body.
            objectIds = GetObjectIdsFromSketchAndBody(handles, 1);
            bool res2 = CheckObjectDependencies(objectIds);

            handles = new long[] { 1532, 1535 };
            objectIds = GetObjectIdsFromSketchAndBody(handles, 0);
            bool res3 = CheckObjectDependencies(objectIds);

            bool result = res1 & res2 & res3;

            Common.SetTestResult(result);
            return result;
        }

        [CommandMethod("test_DEPENDENCIES_SOLIDS", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_DEPEND_Solids()
        {
            long[] handles = { 1788, 1801 };
            List<McObjectId> objectIds = GetObjectIdsByHandles(handles);
            bool res1 = CheckObjectDependencies(objectIds);

            Common.SetTestResult(res1);
            return res1;
        }

        [CommandMethod("test_DEPENDENCIES_BLOCKS", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_DEPEND_Blocks()
        {
            long[] handles = { 1615, 1611 };
            // Objects inside a block are resolved in the block reference's document, so the
            // reference is loaded first to get BlockDocument.
            var me = McObjectId.FromHandle(1616).GetObjectOfType<McBlockRef>();
            var objectIds = GetObjectIdsFromSketchAndBody(handles, 0, me.BlockDocument);
            bool res1 = CheckObjectDependencies(objectIds);

            handles = new long[] { 1975, 1974 };
            me = McObjectId.FromHandle(1981).GetObjectOfType<McBlockRef>();
            // Here both handles are used directly, with no sketch profile lookup.
            objectIds = GetObjectIdsByHandles(handles, me.BlockDocument);
            bool res2 = CheckObjectDependencies(objectIds);
            bool result = res1 & res2;

            Common.SetTestResult(result);
            return result;
        }

        /// <summary>
        /// objectHandles[0] must be a planar sketch and objectHandles[1] the body, and profileIndex
        /// must be within the returned profiles. Returns a two-element list: the profile id, then
        /// the body id.
        /// </summary>
        public List<McObjectId> GetObjectIdsFromSketchAndBody(long[] objectHandles, int profileIndex, McDocument document = null)
        {
            // Without a document the active one is used; each handle is resolved against that
            // document's ID.
            if (document == null)
                document = McDocumentsManager.GetActiveDoc();
            List<McObjectId> objectIds = new List<McObjectId>();
            var sketchId = McObjectId.FromHandle(objectHandles[0], document.ID);
            var profiles = sketchId.GetObjectOfType<PlanarSketch>().GetProfiles();
            objectIds.Add(profiles[profileIndex]);
            // The body is resolved in the same document as the sketch.
            objectIds.Add(McObjectId.FromHandle(objectHandles[1], document.ID));

            return objectIds;
        }

        public List<McObjectId> GetObjectIdsByHandles(long[] handles, McDocument document = null)
        {
            if (document == null)
                document = McDocumentsManager.GetActiveDoc();
            // The returned ids keep the order of the handle array. The check methods rely on this
            // order when pairing neighbours.
            return handles.Select(objectHandle => McObjectId.FromHandle(objectHandle, document.ID)).ToList();
        }

        /// <summary>
        /// Checks a chain in both directions. For [A, B, C], A's GetDependent must contain B and
        /// B's must contain C. Then B's GetDependsOn must contain A and C's must contain B. A
        /// missing link fails the result but checking continues. A single id passes because both
        /// loops are empty.
        /// </summary>
        public bool CheckObjectDependencies(List<McObjectId> objectIds)
        {
            bool checkResult = true;
            // The "as" cast yields null for ids that do not resolve to a history item, and any
            // such null makes the check fail at once.
            var entities = objectIds.Select(objId => objId.GetObjectOfType<McEntity>() as HistoryItem).ToList();
            if (entities.Contains(null))
                return false;

            for (int i = 0; i < objectIds.Count - 1; i++)
            {
                // Items are cast back to McEntity for GetDependent; GetDependsOn is called on the
                // HistoryItem view.
                var dependents = ((McEntity)entities[i]).GetDependent();
                // A null list of dependents counts as a failed link.
                if (dependents == null)
                    checkResult = false;
                else if (!dependents.Contains(objectIds[i + 1]))
                    checkResult = false;
            }

            for(int i = 1; i < objectIds.Count; i++)
            { 

                var dependentsOn = entities[i].GetDependsOn();
                if (dependentsOn == null)
                    checkResult = false;
                else if (!dependentsOn.Contains(objectIds[i-1]))
                    checkResult = false;
            }

            return checkResult;
        }

        [CommandMethod("test_3dHIST_ORDER_WPL", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_ORDER_WPL()
        {
            long[] handles = { 1488, 1489, 1490, 1491 };
            List<McObjectId> objectIds = GetObjectIdsByHandles(handles);
            bool res1 = CheckOrderObjBefore(objectIds, false);

            handles = new long[] { 1502, 1501, 1500, 1499 };
            objectIds = GetObjectIdsByHandles(handles);
            bool res2 = CheckOrderObjBefore(objectIds, false);

            bool result = res1 & res2;

            Common.SetTestResult(result);
            return result;
        }

        [CommandMethod("test_3dHIST_ORDER_PARAMBODY", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_ORDER_ParamBody()
        {
            // The order tests resolve the sketch handle directly, unlike the dependency test,
            // which uses one of its profiles.
            var handles = new long[] { 1407, 1460 };
            var objectIds = GetObjectIdsByHandles(handles);
            var res1 = CheckOrderObjBefore(objectIds, false);

            handles = new long[] { 1407, 1465 };
            objectIds = GetObjectIdsByHandles(handles);
            var res2 = CheckOrderObjBefore(objectIds, false);

            handles = new long[] { 1510, 1489 };
            objectIds = GetObjectIdsByHandles(handles);
            // Only this pair expects the reorder to be accepted and read back, so bExpected is
            // true.
            var res3 = CheckOrderObjBefore(objectIds, true);

            // The history tree view is refreshed with a null id after the reorders.
            History3dView.UpdateTreeItem(McObjectId.Null);

            bool result = res1 & res2 & res3;

            Common.SetTestResult(result);
            return result;
        }

        [CommandMethod("test_3dHIST_ORDER_SOLIDS", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_ORDER_Solids()
        {
            long[] handles = { 1788, 1811 };
            var objectIds = GetObjectIdsByHandles(handles);
            bool res1 = CheckOrderObjBefore(objectIds, false);

            handles = new long[] { 1879, 1846 };
            objectIds = GetObjectIdsByHandles(handles);
            // The third argument false switches to the non-assembly order calls.
            bool res2 = CheckOrderObjBefore(objectIds, true, false);

            handles = new long[] { 1854, 1887 };
            objectIds = GetObjectIdsByHandles(handles);
            bool res3 = CheckOrderObjBefore(objectIds, true, false);

            handles = new long[] { 1879, 1887 };
            objectIds = GetObjectIdsByHandles(handles);
            bool res4 = CheckOrderObjBefore(objectIds, false, false);

            bool result = res1 & res2 & res3 & res4;

            Common.SetTestResult(result);
            return result;
        }

        [CommandMethod("test_3dHIST_ORDER_BLOCKS", CommandFlags.Modal
            | CommandFlags.NoHistory
            | CommandFlags.NoUndoMarker
            | CommandFlags.NoPerspective
            | CommandFlags.NoMultiple
            | CommandFlags.NoTileMode)]
        public bool test_ORDER_Blocks()
        {
            var handles = new long[] { 1615, 1611 };
            var me = McObjectId.FromHandle(1616).GetObjectOfType<McBlockRef>();
            var objectIds = GetObjectIdsByHandles(handles, me.BlockDocument);
            bool res1 = CheckOrderObjBefore(objectIds, false, false);

            handles = new long[] { 2072, 1975 };
            me = McObjectId.FromHandle(1981).GetObjectOfType<McBlockRef>();
            objectIds = GetObjectIdsByHandles(handles, me.BlockDocument);
            bool res2 = CheckOrderObjBefore(objectIds, true);

            handles = new long[] { 1975, 1966 };
            long parent = 1981;
            me = McObjectId.FromHandle(parent).GetObjectOfType<McBlockRef>();
            objectIds = GetObjectIdsByHandles(handles, me.BlockDocument);
            bool res3 = CheckOrderObjBefore(objectIds, false);
            // The tree item of the block reference is refreshed after objects inside its block
            // were reordered.
            History3dView.UpdateTreeItem(McObjectId.FromHandle(parent));
            bool result = res1 & res2 & res3;

            Common.SetTestResult(result);
            return result;
        }

        /// <summary>
        /// For each neighbouring pair, calls the order setter on the earlier item with the next id,
        /// then reads the stored value back. A pair's state is true only if the setter returned
        /// true and the readback equals the next id. The pair passes when that state equals
        /// bExpected. Example: [A, B] with bExpected false passes when the setter returns false.
        /// The check changes the document, because the order is actually set.
        /// </summary>
        public bool CheckOrderObjBefore(List<McObjectId> objectIds, bool bExpected, bool isAsmOrder = true)
        {
            bool checkResult = true;
            var items = objectIds.Select(objId => objId.GetObjectOfType<McEntity>() as HistoryItem).ToList();
            // Ids that do not resolve to a history item fail the whole check at once.
            if (items.Contains(null))
                return false;

            for (int i = 0; i < objectIds.Count - 1; i++)
            {
                bool bState = false;
                if (isAsmOrder)
                {
                    bState = items[i].SetOrderAsmObjBefore(objectIds[i + 1], false);
                    McObjectId id = items[i].GetOrderAsmObjBefore();
                    bState &= objectIds[i + 1] == id;

                }
                else
#pragma warning disable CS0618
                {
                    // Obsolete-member warnings (CS0618) are suppressed around these non-assembly
                    // order calls.
                    bState = items[i].SetOrderObjBefore(objectIds[i + 1], false);
                    McObjectId id = items[i].GetOrderObjBefore();
                    bState &= objectIds[i + 1] == id;
                }
#pragma warning restore CS0618
                // Results are combined with &=, so every pair is tried even after an earlier
                // mismatch.
                checkResult &= (bState == bExpected);
            }

            return checkResult;
        }

        /// <summary>
        /// Sends DependentUpdateRequest to the object and to every id from GetAllDependent(false),
        /// then calls McObjectManager.UpdateAll once at the end. Ids that do not resolve to an
        /// McEntity are skipped.
        /// </summary>
        public void Rebuild3dObjectStoryTree(McObjectId objectId)
        {
            HistoryItem hItem = objectId.GetObjectOfType<HistoryItem>();
            // An id that is not a history item returns without sending any requests or updating.
            if (hItem == null)
            {
                return ;
            }

            // The object itself comes first in the list, so it gets its request before its
            // dependents.
            List<McObjectId> allDepIdArray = new List<McObjectId>() { objectId };
            var allDependent = hItem.GetAllDependent(false);
            allDepIdArray.AddRange(allDependent);

            foreach(var dependId in allDepIdArray)
            {
                var dependentItem = dependId.GetObjectOfType<McEntity>();
                if (dependentItem != null)
                    dependentItem.OnEvent(McEntity.Events.DependentUpdateRequest, null);
            }
            McObjectManager.UpdateAll();
        }

    }
}
