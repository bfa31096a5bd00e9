/*
 * Renames layouts through the code page conversion. getCollectionIds collects the object ids
 * stored in the layout dictionary, getObjectString reads a layout's name, and convertingObject
 * writes the converted name back and echoes old -> new. When the new name is already taken, the
 * layout gets the new name plus a suffix built from its own handle instead, so the rename still
 * goes through.
 */
using System;
using System.Collections.Generic;

using Teigha.DatabaseServices;
using DWGConverterCP.Properties;
using Teigha.Runtime;

namespace DWGConverter
{
    public class LayoutDictionaryConverter : ConverterCP
    {
        #region Constructors

        public LayoutDictionaryConverter() : base()
        {

        }

        #endregion // Constructors

        #region Methods
                
        protected override void convertingObject(ObjectId id, string newString)
        {
            Layout layout = id.GetObject(OpenMode.ForWrite) as Layout;
            try
            {
                string oldString = layout.LayoutName;
                // Setting a name already used by another layout raises a Teigha exception, which
                // the catch below handles.
                layout.LayoutName = newString;
                printMsg(oldString, layout.LayoutName);
            }
            catch (Teigha.Runtime.Exception e)
            {
                Teigha.Runtime.ErrorStatus stat = e.ErrorStatus;
                switch (stat)
                {
                    // Если имена дублируются
                    case Teigha.Runtime.ErrorStatus.DuplicateRecordName:
                        {
                            string oldString = layout.LayoutName;
                            // The handle value prints in decimal, e.g. handle 0x1A gives "Name
                            // (Duplicate_26)".
                            layout.LayoutName = newString + " (Duplicate_" + layout.Handle.Value.ToString() + ")";
                            printMsg(oldString, layout.LayoutName);
                            break;
                        }
                    default:
                        // Any other failure leaves the old name in place and only prints a message
                        // with it.
                        ed.WriteMessage(Resources.STR_CAN_NOT_RENAME + " " + Resources.STR_LAYOUT + " '{0}'"
                            , layout.LayoutName);
                        break;
                }
            }
        }
        
        // Получить идентификаторы объектов
        public override ObjectId[] getCollectionIds()
        {
            List<ObjectId> ids = new List<ObjectId>();
            TransactionManager tm = db.TransactionManager;
            using (Transaction trans = tm.StartTransaction())
            {
                DBDictionary dict = trans.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;
                // Every dictionary entry is taken as it stands, with no filtering, unlike the
                // table converters, which skip dependent records.
                foreach (DBDictionaryEntry entry in dict)
                {
                    ids.Add(entry.Value);
                }
            }
            return ids.ToArray();
        }

        // Возвращает строку
        protected override string getObjectString(ObjectId id)
        {
            Layout layout = id.GetObject(OpenMode.ForRead) as Layout;
            return layout.LayoutName;
        }

        #endregion // Methods
    }
}
