/*
 * Renames text style table records, with two overrides on ConverterCP. getObjectString reads a
 * record's current name. convertingObject assigns the new name and logs the change through
 * printMsg. A DuplicateRecordName error is handled by retrying with a suffix built from the
 * record's handle. Other Teigha errors leave the name as it was and print a cannot-rename message.
 */
using System;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using HostMgd.Runtime;
using Teigha.Runtime;
using DWGConverterCP.Properties;
using Teigha.DatabaseServices;

namespace DWGConverter
{
    public class TextStyleConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            TextStyleTableRecord objectTextStyleTableRecord = id.GetObject(OpenMode.ForWrite) as TextStyleTableRecord;
            try
            {
                string oldStringTsR = objectTextStyleTableRecord.Name;
                objectTextStyleTableRecord.Name = newString;
                printMsg(oldStringTsR, objectTextStyleTableRecord.Name);
            }
            catch (Teigha.Runtime.Exception ex)
            {
                if (ex.ErrorStatus == ErrorStatus.DuplicateRecordName)
                {
                    // The name is read again here because the try block's variable is out of
                    // scope.
                    string oldStringTsR = objectTextStyleTableRecord.Name;
                    // For example, "Standard" on a record with handle value 17 becomes "Standard
                    // (Duplicate_17)".
                    objectTextStyleTableRecord.Name = newString + " (Duplicate_" + objectTextStyleTableRecord.Handle.Value.ToString() + ")";
                    printMsg(oldStringTsR, objectTextStyleTableRecord.Name);
                }
                else
                {                    
                    // The '{0}' placeholder is filled by WriteMessage with the record's current
                    // name.
                    ed.WriteMessage(Resources.STR_CAN_NOT_RENAME + " " + Resources.STR_TEXT_STYLE + " '{0}'"
                                                   , objectTextStyleTableRecord.Name);
                }
            }
        }

        protected override string getObjectString(ObjectId id)
        {
            string oldStrTsR = (id.GetObject(OpenMode.ForRead) as TextStyleTableRecord).Name;
            return oldStrTsR;
        }
    } //class TextStyleConverter end
} //namespace end 
