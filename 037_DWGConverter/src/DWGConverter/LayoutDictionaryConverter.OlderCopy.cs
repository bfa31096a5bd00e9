/*
 * Converts layout names. getCollectionIds lists every entry of the database's layout dictionary.
 * Each layout's LayoutName is read, converted and written back, and a name clash is settled by
 * appending the layout's handle value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Properties = DWGConverterCP.Properties;

namespace DWGConverter
{
    public class LayoutDictionaryConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            Layout layout = id.GetObject(OpenMode.ForWrite) as Layout;
            try
            {
                string oldStr = layout.LayoutName;
                layout.LayoutName = newString;
                printMsg(oldStr, layout.LayoutName);
            }
            catch (Teigha.Runtime.Exception e)
            {
                // A clashing name gets the handle value appended, so for handle 34 "Лист1" becomes
                // "Лист1 (Duplicate_34)". Other failures are only reported, and the layout keeps
                // its name.
                if (e.ErrorStatus == ErrorStatus.DuplicateRecordName)
                {
                    string oldStr = layout.LayoutName;
                    layout.LayoutName = newString + " (Duplicate_" + layout.Handle.Value + ")";
                    printMsg(oldStr, layout.LayoutName);
                }
                else
                {
                    ed.WriteMessage(Properties.Resources.STR_CAN_NOT_RENAME + " " + Properties.Resources.STR_LAYOUT + " '{0}'", layout.LayoutName);
                }
            }
        }

        /// <summary>
        /// Collects the ids of all entries in the layout dictionary, in dictionary order. The
        /// transaction only reads, so it ends without a commit. The result is never null; with no
        /// layouts it is an empty array.
        /// </summary>
        public override ObjectId[] getCollectionIds()
        {
            List<ObjectId> ret = new List<ObjectId>();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                DBDictionary layoutDict = trans.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;
                foreach (DBDictionaryEntry dbde in layoutDict)
                {
                    ret.Add(dbde.Value);
                }
            }
            return ret.ToArray();
        }

        protected override string getObjectString(ObjectId id)
        {
            return (id.GetObject(OpenMode.ForRead) as Layout).LayoutName;
        }
    }
}
