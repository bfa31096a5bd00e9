/*
 * Translation or rotation of an entity in its assembly scheme, keyed by the entity's handle with
 * the McEntity owner type. The base class handles both names through the owner's absolute matrix
 * instead of single values, which is why the owner must be an McEntityWrap. The constructor gives
 * each its localized name, and highlighting selects the entity.
 */
using PeldeNor.AnimationApp;
using PeldeNor.Resources;
using Pelvira;
using System.Collections.Generic;

namespace PeldeNor.AnimationCore
{
    public class McEntityAssemblySchemeProperty : AnimationObjectProperty
    {
        #region constructors

        private McEntityAssemblySchemeProperty(McEntityWrap entityObjWrap, ObjectPropertyID objPropID)
            : base(entityObjWrap, objPropID)
        {
            UpdatePropertyInfo();
        }

        #endregion

        #region private methods

        /// <summary>
        /// The set always holds the owner entity's ID once the property ID exists.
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

        /// <summary>
        /// Only the translation and rotation system names get a name; any other leaves DisplayName
        /// empty.
        /// </summary>
        private bool UpdatePropertyInfo()
        {
            if (null == ObjectPropertyID)
            {
                return false;
            }

            if (AnimationUtils.PropSysName_AssemblyScheme_Translation == ObjectPropertyID.PropertySystemName)
            {
                DisplayName = Strings.Translation;
            }
            else if (AnimationUtils.PropSysName_AssemblyScheme_Rotation == ObjectPropertyID.PropertySystemName)
            {
                DisplayName = Strings.Rotation;
            }

            return true;
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Returns null for a null wrapper, a null object ID, an empty system name or a failed ID
        /// creation; the name is not checked against the two AssemblyScheme values.
        /// </summary>
        public static McEntityAssemblySchemeProperty CreateInstance(McEntityWrap entityObjWrap, McObjectId objectID,
            string strPropSysName)
        {
            if (null == entityObjWrap)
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
                PropertyID.ePropertyOwnerType.McEntity, strPropSysName);
            if (null == objPropID)
            {
                return null;
            }

            return new McEntityAssemblySchemeProperty(entityObjWrap, objPropID);
        }

        #endregion
    }
}
