/*
 * Null-tolerant wrappers around the ordering methods of HistoryItem and McBlockRef. Each Can*
 * method passes justCheckPossibility: true to test a move, and the matching Put* method passes
 * false to perform it. A null receiver returns false instead of throwing.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	internal static class HelpfulExtensions
	{
		/// <summary>
		/// With assemblyLevel false this goes through SetOrderObjBefore, and with true through
		/// SetOrderAsmObjBefore.
		/// </summary>
		public static bool CanPutAfter(this HistoryItem historyItem, McObjectId objectId, bool assemblyLevel)
		{
			if (historyItem == null) return false;

			if (!assemblyLevel)
			{
				return historyItem.SetOrderObjBefore(objectId, justCheckPossibility: true);
			}
			else
			{
				return historyItem.SetOrderAsmObjBefore(objectId, justCheckPossibility: true);
			}
		}

		public static bool PutAfter(this HistoryItem historyItem, McObjectId objectId, bool assemblyLevel)
		{
			if (historyItem == null) return false;

			if (!assemblyLevel)
			{
				return historyItem.SetOrderObjBefore(objectId, justCheckPossibility: false);
			}
			else
			{
				return historyItem.SetOrderAsmObjBefore(objectId, justCheckPossibility: false);
			}
		}

		/// <summary>
		/// Block references are ordered only at assembly level, so these overloads have no
		/// assemblyLevel flag.
		/// </summary>
		public static bool CanPutAfter(this McBlockRef blockRef, McObjectId objectId)
		{
			if (blockRef == null) return false;

			return blockRef.SetOrderAsmObjBefore(objectId, justCheckPossibility: true);
		}

		public static bool PutAfter(this McBlockRef blockRef, McObjectId objectId)
		{
			if (blockRef == null) return false;

			return blockRef.SetOrderAsmObjBefore(objectId, justCheckPossibility: false);
		}
	}
}
