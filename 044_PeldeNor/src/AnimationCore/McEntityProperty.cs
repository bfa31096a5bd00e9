/*
 * Ordinary property of an entity, keyed by the entity's handle with the McEntity owner type. The
 * constructor looks up the entity's McProperty to take its display name; visibility is recognized
 * first and gets a fixed localized name without a lookup. A failed lookup is logged and leaves the
 * name empty, but the instance is still created. Highlighting selects the owning entity.
 */
using PeldeNor.AnimationApp;
using PeldeNor.CommandFunctions;
using PeldeNor.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeNor.AnimationCore
{
    public class McEntityProperty : AnimationObjectProperty
    {
        #region constructors

        private McEntityProperty(McEntityWrap entityObjWrap, ObjectPropertyID objPropID)
            : base(entityObjWrap, objPropID)
        {
            UpdatePropertyInfo();
        }

        #endregion

        #region private methods

        /// <summary>
        /// The set always holds the owning entity's ID once the property ID exists.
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
        /// Resolves the McProperty behind the ID by way of the entity's DbEntity; returns null for
        /// visibility, which is not looked up here.
        /// </summary>
        private McProperty GetProperty()
        {
            if (null == ObjectPropertyID)
            {
                return null;
            }

            string strPropSysName = ObjectPropertyID.PropertySystemName;
            if (string.IsNullOrEmpty(strPropSysName))
            {
                return null;
            }

            if (AnimationUtils.IsVisibilityProperty(ObjectPropertyID))
            {
                return null;
            }

            McObjectId objID = ObjectPropertyID.OwnerObjID;

            if (objID.IsNull)
            {
                return null;
            }

            var objEntity = objID.GetObjectOfType<Pelvira.DatabaseServices.McEntity>();
            if (null == objEntity)
            {
                return null;
            }

            if (null == objEntity.DbEntity)
            {
                return null;
            }

            // This check runs for every property, so a color lookup also needs ObjectProperties to
            // be present.
            if (null == objEntity.DbEntity.ObjectProperties)
            {
                return null;
            }

            // Color is read from SystemProperties; every other name is read from ObjectProperties.
            if(AnimationUtils.PropSysName_Color == ObjectPropertyID.PropertySystemName)
                return objEntity.DbEntity.SystemProperties.GetProperty(ObjectPropertyID.PropertySystemName);
            else
                return objEntity.DbEntity.ObjectProperties.GetProperty(ObjectPropertyID.PropertySystemName);
        }

        /// <summary>
        /// Visibility is tested before GetProperty, which would return null for it and cause a
        /// logged error.
        /// </summary>
        private bool UpdatePropertyInfo()
        {
            if (AnimationUtils.IsVisibilityProperty(ObjectPropertyID))
            {
                DisplayName = Strings.Visibility;
                return true;
            }

            McProperty prop = GetProperty();
            if (null == prop)
            {
                // Falls back to "(null)" so the log line still names the property when the ID or
                // its system name is missing.
                string strPropSysName = "(null)";
                if (null != ObjectPropertyID)
                {
                    if (!string.IsNullOrEmpty(ObjectPropertyID.PropertySystemName))
                    {
                        strPropSysName = ObjectPropertyID.PropertySystemName;
                    }
                }

                Logger.LogError(@"McEntityProperty.UpdatePropertyInfo error. Cant get property ""{0}""", strPropSysName);
                return false;
            }

            DisplayName = prop.DisplayName;

            return true;
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Returns null for a null wrapper, a null object ID, an empty system name or a failed ID
        /// creation.
        /// </summary>
        public static McEntityProperty CreateInstance(McEntityWrap entityObjWrap, McObjectId objectID,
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

            return new McEntityProperty(entityObjWrap, objPropID);
        }

        #endregion
    }
}
