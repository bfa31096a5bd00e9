/*
 * Extension helpers that reorder an object relative to another object id, and answer whether that
 * is possible. Each Can variant passes true as the second argument of the underlying SetOrder
 * call, and each Put variant passes false. A null receiver gives false without any call. For
 * history items, assemblyLevel chooses between SetOrderAsmObjBefore and SetOrderObjBefore; block
 * references only use the assembly-level call.
 */
using System.Diagnostics.CodeAnalysis;
using Stuff = Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    [SuppressMessage("Maintainability", "CA1724:Type names should not match namespaces", Justification = "Namespace documentation not needed")]
    internal static class HelpfulExtensions
    {
        public static bool CanPutAfter(this HistoryItem historyItem, McObjectId objectId, bool assemblyLevel)
        {
            if (historyItem == null) return false;
            // With assemblyLevel true, the call targets the assembly ordering; with false, it
            // targets the ordering inside the part history.
            return assemblyLevel ? historyItem.SetOrderAsmObjBefore(objectId, true)
                                 : historyItem.SetOrderObjBefore(objectId, true);
        }

        public static bool PutAfter(this HistoryItem historyItem, McObjectId objectId, bool assemblyLevel)
        {
            if (historyItem == null) return false;
            return assemblyLevel ? historyItem.SetOrderAsmObjBefore(objectId, false)
                                 : historyItem.SetOrderObjBefore(objectId, false);
        }

        public static bool CanPutAfter(this Stuff.McBlockRef blockRef, McObjectId objectId)
        {
            if (blockRef == null) return false;
            return blockRef.SetOrderAsmObjBefore(objectId, true);
        }

        public static bool PutAfter(this Stuff.McBlockRef blockRef, McObjectId objectId)
        {
            if (blockRef == null) return false;
            return blockRef.SetOrderAsmObjBefore(objectId, false);
        }
    }
}
