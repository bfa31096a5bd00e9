/*
 * Renames dimension styles through the code page conversion. getCollectionIds lists the
 * non-dependent records of the dimension style table, getObjectString reads a record's name, and
 * convertingObject writes the converted name back and echoes old -> new. When the new name is
 * already taken, the record gets the new name plus a suffix built from its own handle instead, so
 * the rename still goes through.
 */
using System;
using System.Collections.Generic;

using Teigha.DatabaseServices;
using DWGConverterCP.Properties;
using Teigha.Runtime;

namespace DWGConverter
{
    public class DimstyleTableConverter : ConverterCP
    {
        #region Constructors

        public DimstyleTableConverter() : base()
        {

        }

        #endregion // Constructors

        #region Methods
        
        protected override void convertingObject(ObjectId id, string newString)
        {
            DimStyleTableRecord dimstyle = id.GetObject(OpenMode.ForWrite) as DimStyleTableRecord;
            try
            {
                string oldString = dimstyle.Name;
                // Setting a name that already exists in the table raises a Teigha exception, which
                // the catch below handles.
                dimstyle.Name = newString;
                printMsg(oldString, dimstyle.Name);
            }
            catch (Teigha.Runtime.Exception e)
            {
                Teigha.Runtime.ErrorStatus stat = e.ErrorStatus;
                switch (stat)
                {
                    // Если имена дублируются
                    case Teigha.Runtime.ErrorStatus.DuplicateRecordName:
                        {
                            string oldString = dimstyle.Name;
                            // The handle value prints in decimal, e.g. handle 0x1A gives "Name
                            // (Duplicate_26)".
                            dimstyle.Name = newString + " (Duplicate_" + dimstyle.Handle.Value.ToString() + ")";
                            printMsg(oldString, dimstyle.Name);
                            break;
                        }
                    default:
                        // Any other failure leaves the old name in place and only prints a message
                        // with it.
                        ed.WriteMessage(Resources.STR_CAN_NOT_RENAME + " " + Resources.STR_DIMSTYLE + " '{0}'"
                            , dimstyle.Name);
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
                DimStyleTable dimstyle = trans.GetObject(db.DimStyleTableId, OpenMode.ForRead, false) as DimStyleTable;
                DimStyleTableRecord rec;                
                foreach (ObjectId id in dimstyle)
                {
                    rec = trans.GetObject(id, OpenMode.ForRead) as DimStyleTableRecord;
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
            DimStyleTableRecord rec = id.GetObject(OpenMode.ForRead) as DimStyleTableRecord;
            return rec.Name;
        }

        #endregion // Methods
    }
}
