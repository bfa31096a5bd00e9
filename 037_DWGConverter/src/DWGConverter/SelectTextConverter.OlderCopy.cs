/*
 * Converts the text of entities the user selects rather than every entity of a type.
 * getCollectionIds takes ids from getSelectionEnt. getObjectString reads MText Contents or DBText
 * TextString, and convertingObject writes the new string to that same property and logs old and
 * new. Entities of other types read as an empty string and are left unchanged, with nothing
 * printed.
 */
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using HostMgd.Runtime;
using Teigha.Runtime;
using DWGConverterCP.Properties;
using Teigha.DatabaseServices;


namespace DWGConverter
{
    public class SelectTextConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            string oldStr = "";

            // Unlike the as-cast in getObjectString, this direct cast throws if the object is not
            // an Entity.
            Entity pEnt = (Entity)id.GetObject(OpenMode.ForWrite); //retrieve Entity object

            if (pEnt is MText)
            {
                MText objMText = pEnt as MText;
                oldStr = objMText.Contents;
                objMText.Contents = newString;

                printMsg(oldStr, objMText.Contents);
            }
            else if (pEnt is DBText)
            {
                DBText objText = pEnt as DBText;
                oldStr = objText.TextString;
                objText.TextString = newString;

                printMsg(oldStr, objText.TextString);
            }
        }

        public override ObjectId[] getCollectionIds()
        {
            return getSelectionEnt();
        }

        protected override string getObjectString(ObjectId id)
        {
            string oldStr = "";

            // A null from this as-cast fails both type checks, so the method returns the empty
            // string.
            Entity pEnt = id.GetObject(OpenMode.ForRead) as Entity; //retrieve Entity object

            if (pEnt is MText)
            {
                oldStr = (pEnt as MText).Contents;
            }
            else if (pEnt is DBText)
            {
                oldStr = (pEnt as DBText).TextString;
            }

            return oldStr;
        }
    } //class SelectTextConverter end
} //namespace end 
