using System;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using diag = Teigha.Runtime;

namespace DWGConverter
{
    public class SelectTextConverter : ConverterCP
    {
        /// <summary>
        /// Sets text string into sprecified entity
        /// </summary>
        /// <param name="id">ObjectId</param>
        /// <param name="newString">Text string for setting in property of entity</param>
        protected override void convertingObject(ObjectId id, String newString)
        {
            String oldString = "";
            Entity ent = id.GetObject(OpenMode.ForWrite) as Entity;

            // Only MText and DBText are rewritten; any other selected entity is opened for write
            // but left unchanged, and nothing is printed.
            if (ent is MText)
            {
                MText mText = ent as MText;
                oldString = mText.Contents;
                mText.Contents = newString;

                printMsg(oldString, mText.Contents);
            }
            else if (ent is DBText)
            {
                DBText text = ent as DBText;
                oldString = text.TextString;
                text.TextString = newString;

                printMsg(oldString, text.TextString);
            }
        }

        /// <summary>
        /// Get collection of selected entities ObjectIDs 
        /// </summary>
        /// <returns>Collection of ObjectIDs</returns>
        public override ObjectId[] getCollectionIds()
        {
            // Ids come from the user's selection rather than a scan by type, so both text kinds
            // arrive together.
            return getSelectionEnt();
        }

        /// <summary>
        /// Get string value from specified entity by ObjectId
        /// </summary>
        /// <param name="id">ObjectId entity</param>
        /// <returns>String value from MText or DBText properties.</returns>
        protected override String getObjectString(ObjectId id)
        {
            // Entities of any other type yield an empty string, matching convertingObject, which
            // skips them.
            String str = "";
            Entity ent = id.GetObject(OpenMode.ForRead) as Entity;

            if (ent is MText)
            {
                MText text = ent as MText;
                str = text.Contents;
            }
            else if (ent is DBText)
            {
                DBText dbText = ent as DBText;
                str = dbText.TextString;
            }
            return str;
        }

    }
}
