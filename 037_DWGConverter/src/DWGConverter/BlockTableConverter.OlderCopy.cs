/*
 * Sets a block table record's name to a converted string, and reads a block's current name for
 * conversion. Both run inside the transactions that the base class opens.
 */
using System;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Properties = DWGConverterCP.Properties;

namespace DWGConverter
{
    public partial class BlockTableConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            BlockTableRecord bdb = id.GetObject(OpenMode.ForWrite) as BlockTableRecord;
            try
            {
                string oldStr = bdb.Name;
                bdb.Name = newString;
                printMsg(oldStr, bdb.Name);
            }
            catch (Teigha.Runtime.Exception e)
            {
                // If the new name is already taken, the handle value is appended so the name stays
                // unique. For handle 419, "Двери" becomes "Двери (Duplicate_419)". Any other
                // failure is only reported, and the block keeps its old name.
                if (e.ErrorStatus == ErrorStatus.DuplicateRecordName)
                {
                    string oldStr = bdb.Name;
                    bdb.Name = newString + " (Duplicate_" + bdb.Handle.Value + ")";
                    printMsg(oldStr, bdb.Name);
                }
                else
                {
                    ed.WriteMessage(Properties.Resources.STR_CAN_NOT_RENAME + " " + Properties.Resources.STR_BLOCKS + " '{0}'", bdb.Name);
                }
            }
        }

        protected override string getObjectString(ObjectId id)
        {
            return (id.GetObject(OpenMode.ForRead) as BlockTableRecord).Name;
        }
    }
}
