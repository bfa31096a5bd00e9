/*
 * Animatable value of a document variable, identified by the variable's handle, the
 * DocumentVariable owner type and the value system name. The display name is built in the
 * constructor from an optional prefix plus the variable's name from the owner document's variable
 * manager. CreateInstance returns null for a null wrapper, a null variable ID or a failed ID
 * creation.
 */
using PeldeNor.AnimationApp;
using PeldeNor.Resources;
using Pelvira;
using Pelvira.DatabaseServices.DocumentVariables;
using System.Linq;
using System.Text;

namespace PeldeNor.AnimationCore
{
    public class DocVariableProperty : AnimationObjectProperty
    {
        /// <summary>
        /// Held only to build the display name; empty means no prefix.
        /// </summary>
        private string m_strVariableNamePrefix = string.Empty;

        #region constructors

        private DocVariableProperty(AnimationObjectWrap objWrap, ObjectPropertyID objPropID,
            string strVariableNamePrefix)
            : base(objWrap, objPropID)
        {
            m_strVariableNamePrefix = strVariableNamePrefix;
            UpdatePropertyInfo();
        }

        #endregion

        #region public properties

        public string VariableNamePrefix
        {
            get { return m_strVariableNamePrefix; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds "prefix.name", e.g. prefix "Part" and variable name "Width" give "Part.Width";
        /// with no prefix the name stands alone.
        /// </summary>
        private bool UpdatePropertyInfo()
        {
            if (null == ObjectPropertyID)
            {
                return false;
            }

            McObjectId objID = ObjectPropertyID.OwnerObjID;
            if (objID.IsNull)
            {
                return false;
            }
            
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(m_strVariableNamePrefix))
            {
                sb.Append(m_strVariableNamePrefix);
                sb.Append(".");
            }
            
            // Without a variables manager only the prefix and dot remain in the name.
            DocumentVariablesManager docVariablesManager = AnimationUtils.GetDocVariablesManager(Owner.DocumentID);
            if (null != docVariablesManager)
            {
                sb.Append(docVariablesManager.GetVariableName(objID));
            }

            DisplayName = sb.ToString();

            return true;
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Same as the overload below with no prefix.
        /// </summary>
        public static DocVariableProperty CreateInstance(AnimationObjectWrap objWrap, McObjectId docVariableID)
        {
            return CreateInstance(objWrap, docVariableID, string.Empty);
        }

        public static DocVariableProperty CreateInstance(AnimationObjectWrap objWrap, McObjectId docVariableID,
            string strVariableNamePrefix)
        {
            if (null == objWrap)
            {
                return null;
            }

            if (docVariableID.IsNull)
            {
                return null;
            }

            ObjectPropertyID objPropID = ObjectPropertyID.CreateInstance(docVariableID.Handle,
                PropertyID.ePropertyOwnerType.DocumentVariable, AnimationUtils.PropSysName_Value);
            if (null == objPropID)
            {
                return null;
            }

            return new DocVariableProperty(objWrap, objPropID, strVariableNamePrefix);
        }

        #endregion
    }
}
