/*
 * Renames linetypes through the code page conversion. getCollectionIds lists the non-dependent
 * records of the linetype table, getObjectString reads a record's name, and convertingObject
 * writes the converted name back and echoes old -> new. When the new name is already taken, the
 * record gets the new name plus a suffix built from its own handle instead, so the rename still
 * goes through.
 */
using System;
using System.Collections.Generic;

using Teigha.DatabaseServices;
using DWGConverterCP.Properties;
using Teigha.Runtime;

namespace DWGConverter
{
    public class LinetypeTableConverter : ConverterCP
    {
        #region Constructors

        public LinetypeTableConverter() : base()
        {

        }

        #endregion // Constructors

        #region Methods
                
        protected override void convertingObject(ObjectId id, string newString)
        {
            LinetypeTableRecord line = id.GetObject(OpenMode.ForWrite) as LinetypeTableRecord;
            try
            {
                string oldString = line.Name;
                // Setting a name that already exists in the linetype table raises a Teigha
                // exception, which the catch below handles.
                line.Name = newString;
                printMsg(oldString, line.Name);
            }
            catch (Teigha.Runtime.Exception e)
            {
                Teigha.Runtime.ErrorStatus stat = e.ErrorStatus;
                switch (stat)
                {
                    // Если имена дублируются
                    case Teigha.Runtime.ErrorStatus.DuplicateRecordName:
                        {
                            string oldString = line.Name;
                            // The handle value prints in decimal, e.g. handle 0x1A gives "Name
                            // (Duplicate_26)".
                            line.Name = newString + " (Duplicate_" + line.Handle.Value.ToString() + ")";
                            printMsg(oldString, line.Name);
                            break;
                        }
                    default:
                        // Any other failure leaves the old name in place and only prints a message
                        // with it.
                        ed.WriteMessage(Resources.STR_CAN_NOT_RENAME + " " + Resources.STR_LINE_TYPE + " '{0}'"
                            , line.Name);
                        break;
                }
            }
        }

        // Получить идентификаторы объектов
        public override ObjectId[] getCollectionIds()
        {
            List<ObjectId> list = new List<ObjectId>();
            TransactionManager tm = db.TransactionManager;
            using (Transaction trans = tm.StartTransaction())
            {
                // The table and its records are opened only for reading, and the transaction is
                // disposed without committing, since nothing is changed here.
                LinetypeTable linetable = trans.GetObject(db.LinetypeTableId, OpenMode.ForRead, false) as LinetypeTable;
                LinetypeTableRecord rec;
                foreach (ObjectId id in linetable)
                {
                    rec = trans.GetObject(id, OpenMode.ForRead) as LinetypeTableRecord;
                    // Dependent records, which come from external references, are skipped and
                    // never renamed.
                    if (rec.IsDependent)
                    {
                        continue;
                    }
                    list.Add(id);
                }
            }
            return list.ToArray();
        }

        // Возвращает строку
        protected override string getObjectString(ObjectId id)
        {
            LinetypeTableRecord rec = id.GetObject(OpenMode.ForRead) as LinetypeTableRecord;
            return rec.Name;
        }

        #endregion // Methods
    }
}
