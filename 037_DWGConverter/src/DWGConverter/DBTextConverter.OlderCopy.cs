/*
 * Converts single-line text entities. Ids come from a drawing-wide selection of type Text, and the
 * string is read from and written back to TextString, with each change echoed. An object that is
 * not DBText reads as an empty string.
 */
using Teigha.DatabaseServices;

namespace DWGConverter
{
    public class DBTextConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            DBText dbt = id.GetObject(OpenMode.ForWrite) as DBText;
            string oldStr = dbt.TextString;
            dbt.TextString = newString;
            printMsg(oldStr, dbt.TextString);
        }

        public override ObjectId[] getCollectionIds()
        {
            return getObjectIds("Text");
        }

        protected override string getObjectString(ObjectId id)
        {
            string value = "";
            Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
            if (ent is DBText)
            {
                value = (ent as DBText).TextString;
            }
            return value;
        }
    }
}
