/*
 * Renames linetype table records, with two overrides on ConverterCP. getObjectString reads a
 * record's current name. convertingObject assigns the new name and logs the old and new names
 * through printMsg. If the new name collides with an existing record, a suffix built from the
 * record's handle is appended so the name is distinct; any other rename failure is reported on the
 * editor.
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
    public class LinetypeTableConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            LinetypeTableRecord objectLinetypeTableRecord = id.GetObject(OpenMode.ForWrite) as LinetypeTableRecord;
            try
            {
                string oldStringTR = objectLinetypeTableRecord.Name;
                objectLinetypeTableRecord.Name = newString;
                printMsg(oldStringTR, objectLinetypeTableRecord.Name);
            }
            catch (Teigha.Runtime.Exception ex)
            {
                if (ex.ErrorStatus == ErrorStatus.DuplicateRecordName)
                {
                    // The earlier oldStringTR is out of scope in the catch block, so the name is
                    // read again before the retry.
                    string oldStringTR = objectLinetypeTableRecord.Name;
                    // For example, new name "DASH" on a record whose handle value is 42 becomes
                    // "DASH (Duplicate_42)".
                    objectLinetypeTableRecord.Name = newString + " (Duplicate_" + objectLinetypeTableRecord.Handle.Value.ToString() + ")";
                    printMsg(oldStringTR, objectLinetypeTableRecord.Name);
                }
                else
                {
                    // WriteMessage fills the '{0}' placeholder with the record's current name.
                    ed.WriteMessage(Resources.STR_CAN_NOT_RENAME + " " + Resources.STR_LINE_TYPE + " '{0}'"
                                                   , objectLinetypeTableRecord.Name);
                }
            }
        }

        protected override string getObjectString(ObjectId id)
        {
            string oldStrTR = (id.GetObject(OpenMode.ForRead) as LinetypeTableRecord).Name;
            return oldStrTR;
        }
    } //class LinetypeTableConverter end
} //namespace end 
