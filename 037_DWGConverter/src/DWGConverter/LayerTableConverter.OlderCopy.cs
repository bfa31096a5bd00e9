/*
 * Sets a layer's name to a converted string, and reads a layer's current name for conversion. Both
 * run in transactions started by the base class.
 */
using System;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Properties = DWGConverterCP.Properties;

namespace DWGConverter
{
    public partial class LayerTableConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            LayerTableRecord ltb = id.GetObject(OpenMode.ForWrite) as LayerTableRecord;
            try
            {
                string oldStr = ltb.Name;
                ltb.Name = newString;
                printMsg(oldStr, ltb.Name);
            }
            catch (Teigha.Runtime.Exception e)
            {
                // A name clash is settled by appending the layer's handle value: for handle 57,
                // "Оси" becomes "Оси (Duplicate_57)". Other rename errors only write a message,
                // and the layer keeps its name.
                if (e.ErrorStatus == ErrorStatus.DuplicateRecordName)
                {
                    string oldStr = ltb.Name;
                    ltb.Name = newString + " (Duplicate_" + ltb.Handle.Value + ")";
                    printMsg(oldStr, ltb.Name);
                }
                else
                {
                    ed.WriteMessage(Properties.Resources.STR_CAN_NOT_RENAME + " " + Properties.Resources.STR_LAYER + " '{0}'", ltb.Name);
                }
            }
        }

        protected override string getObjectString(ObjectId id)
        {
            return (id.GetObject(OpenMode.ForRead) as LayerTableRecord).Name;
        }
    }
}
