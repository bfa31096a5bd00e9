/*
 * Animatable property of a history item, keyed by the item's handle with the HistoryItem owner
 * type. The display name is the property label followed by the item's name, and highlighting
 * targets the history item itself. CreateInstance returns null for a null wrapper, a null object
 * ID, an empty system name or a failed ID creation.
 */
using PeldeNor.AnimationApp;
using PeldeNor.Resources;
using Pelvira;
using Pelvira.Mc3D;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeldeNor.AnimationCore
{
    public class HistoryItemProperty : AnimationObjectProperty
    {
        #region constructors

        private HistoryItemProperty(AnimationObjectWrap objWrap, ObjectPropertyID objPropID)
            : base(objWrap, objPropID)
        {
            UpdatePropertyInfo();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Highlights the history item that owns the property, not the wrapper's object.
        /// </summary>
        protected override HashSet<McObjectId> GetHighlightObjectsIdSet()
        {
            if (null == ObjectPropertyID)
            {
                return null;
            }

            HashSet<McObjectId> idSet = new HashSet<McObjectId>();
            idSet.Add(ObjectPropertyID.OwnerObjID);
            return idSet;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Name is "&lt;label&gt; &lt;item name&gt;", where the suppression property uses the
        /// localized Supression label and any other property shows its system name; an unresolved
        /// item gives "(null)" as the item part.
        /// </summary>
        private bool UpdatePropertyInfo()
        {
            if (null == ObjectPropertyID)
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();

            if (AnimationUtils.PropSysName_IsSupressed == ObjectPropertyID.PropertySystemName)
            {
                sb.Append(Strings.Supression);
            }
            else
            {
                sb.Append(ObjectPropertyID.PropertySystemName);
            }

            sb.Append(" ");

            HistoryItem histItem = ObjectPropertyID.OwnerObjID.GetObjectOfType<HistoryItem>();
            if (null != histItem)
            {
                sb.Append(histItem.Name);
            }
            else
            {
                sb.Append("(null)");
            }

            DisplayName = sb.ToString();
            return true;
        }

        #endregion

        #region public static methods

        public static HistoryItemProperty CreateInstance(AnimationObjectWrap objWrap, McObjectId objectID,
            string strPropSysName)
        {
            if (null == objWrap)
            {
                return null;
            }

            if (objectID.IsNull)
            {
                return null;
            }

            if (string.IsNullOrEmpty(strPropSysName))
            {
                return null;
            }

            ObjectPropertyID objPropID = ObjectPropertyID.CreateInstance(objectID.Handle,
                PropertyID.ePropertyOwnerType.HistoryItem, strPropSysName);
            if (null == objPropID)
            {
                return null;
            }

            return new HistoryItemProperty(objWrap, objPropID);
        }

        #endregion
    }
}
