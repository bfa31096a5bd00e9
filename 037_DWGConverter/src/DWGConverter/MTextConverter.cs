/*
 * Specializes the base converter for MText entities. getCollectionIds passes the type name "MText"
 * to getObjectIds. getObjectString reads an entity's Contents, and convertingObject writes the
 * replacement string back and reports the old and new text through printMsg.
 */
using System;
using System.Linq;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using diag = Teigha.Runtime;
using AcAp = HostMgd.ApplicationServices.Application;
using DWGConverterCP.Properties;

namespace DWGConverter
{
    public class MTextConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id,String newString)
        {
            Entity ent = id.GetObject(OpenMode.ForWrite) as Entity;

            // The cast gives null for anything but MText, so callers must pass only MText ids
            // here.
            MText text = ent as MText;
            String oldString = text.Contents;
            text.Contents = newString;

            printMsg(oldString, text.Contents);
        }

        public override ObjectId[] getCollectionIds()
        {
            return getObjectIds("MText");
        }

        /// <summary>
        /// get string of entity id building mtext
        /// </summary>
        /// <param name="id">objectId of mtext</param>
        /// <returns>string from contents property</returns>
        protected override String getObjectString(ObjectId id)
        {
            String str = "";
            Entity ent = id.GetObject(OpenMode.ForRead) as Entity;

            // Any other entity yields the empty string rather than an exception.
            if (ent is MText)
            {
                MText text = ent as MText;
                str = text.Contents;
            }
            return str;
        }

    }
}
