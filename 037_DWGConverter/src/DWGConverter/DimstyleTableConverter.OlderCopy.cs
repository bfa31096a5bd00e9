/*
 * Sets a dimension style's name to a converted string, and reads its current name for conversion.
 * This happens inside the transactions the base class opens.
 */
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using System;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Properties = DWGConverterCP.Properties;

namespace DWGConverter
{
    public partial class DimstyleTableConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            DimStyleTableRecord dsb = id.GetObject(OpenMode.ForWrite) as DimStyleTableRecord;
            try
            {
                string oldStr = dsb.Name;
                dsb.Name = newString;
                printMsg(oldStr, dsb.Name);
            }
            catch (Teigha.Runtime.Exception e)
            {
                // If another style already uses the name, the style's handle value is appended, so
                // handle 123 gives "ISO (Duplicate_123)" and the name stays unique. Any other
                // rename failure is only reported, and the style keeps its name.
                if (e.ErrorStatus == ErrorStatus.DuplicateRecordName)
                {
                    string oldStr = dsb.Name;
                    dsb.Name = newString + " (Duplicate_" + dsb.Handle.Value + ")";
                    printMsg(oldStr, dsb.Name);
                }
                else
                {
                    ed.WriteMessage(Properties.Resources.STR_CAN_NOT_RENAME + " " + Properties.Resources.STR_DIMSTYLE + " '{0}'", dsb.Name);
                }
            }
        }

        protected override string getObjectString(ObjectId id)
        {
            return (id.GetObject(OpenMode.ForRead) as DimStyleTableRecord).Name;
        }
    }
}
