/*
 * Converts the contents of MText entities. getCollectionIds gathers MText ids by type name through
 * getObjectIds, getObjectString returns their current contents, and convertingObject replaces the
 * contents and logs old and new through printMsg.
 */
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using HostMgd.Runtime;
using Teigha.Runtime;
using DWGConverterCP.Properties;
using Teigha.DatabaseServices;

namespace DWGConverter
{
    public class MTextConverter : ConverterCP
    {
        protected override void convertingObject(ObjectId id, string newString)
        {
            MText objMText = id.GetObject(OpenMode.ForWrite) as MText;
			
			string oldStr = objMText.Contents;
			objMText.Contents = newString;
			printMsg(oldStr, objMText.Contents);
        }

        /**
         * Get all ids of MText
         * @return ObjectId[]
         */
        public override ObjectId[] getCollectionIds()
        {            
            return getObjectIds("MText");
        }

        protected override string getObjectString(ObjectId id)
        {            
            string oldStr = "";

            Entity pEnt = id.GetObject(OpenMode.ForRead) as Entity; //retrieve Entity object

            // Anything that is not MText, including a null from the as-cast, yields the empty
            // string instead of throwing.
            if (pEnt is MText)
            {          
                oldStr = (pEnt as MText).Contents;
            }

            return oldStr;
        }
    } //class MTextConverter end
} //namespace end 
