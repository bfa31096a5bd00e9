/*
 * Renames text style table records. getCollectionIds gathers the non-dependent styles of db inside
 * a read-only transaction, and getObjectString returns a style's Name. convertingObject sets the
 * new name and resolves a name clash by appending the record's handle.
 */
using System;
using System.Collections.Generic;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using diag = Teigha.Runtime;
using DWGConverterCP.Properties;

namespace DWGConverter
{
    public class TextStyleConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, String newString)
        {
            TextStyleTableRecord textStyle = id.GetObject(OpenMode.ForWrite) as TextStyleTableRecord;

            try
            {
                String oldString = textStyle.Name;
                // Setting Name throws a Teigha exception when the new name cannot be applied; the
                // catch below handles the duplicate-name case separately.
                textStyle.Name = newString;
                printMsg(oldString, textStyle.Name);
            }
            catch (diag::Exception ex)
            {
                if (ex.ErrorStatus == ErrorStatus.DuplicateRecordName)
                {
                    String oldString = textStyle.Name;
                    // Example: renaming to "Standard" when that name is taken, for a record whose
                    // handle value is 42, gives "Standard (Duplicate_42)". The handle keeps the
                    // suffix distinct for each record.
                    textStyle.Name = newString + " (Duplicate_" + textStyle.Handle.Value.ToString() + ")";
                    printMsg(oldString, textStyle.Name);
                }
                else
                    ed.WriteMessage(Resources.STR_CAN_NOT_RENAME
                        + " "
                        + Resources.STR_TEXT_STYLE + " '{0}'", textStyle.Name);
            }
        }

        public override ObjectId[] getCollectionIds()
        {
            List<ObjectId> arrIds = new List<ObjectId>();
            TransactionManager tm = db.TransactionManager;

            using (Transaction tr = tm.StartTransaction())
            {
                TextStyleTable table = tr.GetObject(db.TextStyleTableId, OpenMode.ForRead, false) as TextStyleTable;

                foreach (ObjectId item in table)
                {
                    TextStyleTableRecord textStyle = tr.GetObject(item, OpenMode.ForRead) as TextStyleTableRecord;
                    // Dependent records belong to external references, so they are left out of the
                    // list.
                    if (!textStyle.IsDependent)
                        arrIds.Add(item);
                }

            }
            // Nothing is committed because the transaction only reads, and the collected ids
            // remain usable after it is disposed.
            return arrIds.ToArray();
        }

        protected override String getObjectString(ObjectId id)
        {
            TextStyleTableRecord table = id.GetObject(OpenMode.ForRead) as TextStyleTableRecord;
            return table.Name;
        }

    }
}
