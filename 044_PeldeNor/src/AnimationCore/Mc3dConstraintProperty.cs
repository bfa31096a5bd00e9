/*
 * Animatable property of an Mc3dConstraint, keyed by the constraint's handle with the
 * Mc3dConstraint owner type. The display name is the localized Constraint label plus the
 * constraint's name, and highlighting selects the constraint only while its ID still resolves to
 * one. CreateInstance returns null for a null wrapper or constraint, a null constraint ID or a
 * failed ID creation.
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
    public class Mc3dConstraintProperty : AnimationObjectProperty
    {
        #region constructors

        private Mc3dConstraintProperty(AnimationObjectWrap objWrap, ObjectPropertyID objPropID)
            : base(objWrap, objPropID)
        {
            UpdatePropertyInfo();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns null, so HighlightOwnerObject returns false, when the ID is null or no longer
        /// resolves to a constraint.
        /// </summary>
        protected override HashSet<McObjectId> GetHighlightObjectsIdSet()
        {
            if (null == ObjectPropertyID)
            {
                return null;
            }

            McObjectId objID = ObjectPropertyID.OwnerObjID;
            if (objID.IsNull)
            {
                return null;
            }

            Mc3dConstraint objConstraint = objID.GetObjectOfType<Mc3dConstraint>();
            if (null == objConstraint)
            {
                return null;
            }

            HashSet<McObjectId> idSet = new HashSet<McObjectId>();
            idSet.Add(objID);
            return idSet;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Name is the Constraint label, a space, then the constraint's name, or "(null)" when the
        /// ID no longer resolves; a null owner ID leaves DisplayName empty.
        /// </summary>
        private bool UpdatePropertyInfo()
        {
            if (null == ObjectPropertyID)
            {
                return false;
            }

            McObjectId objConstrID = ObjectPropertyID.OwnerObjID;
            if (objConstrID.IsNull)
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();

            sb.Append(Strings.Constraint);
            sb.Append(" ");

            Mc3dConstraint constraint = objConstrID.GetObjectOfType<Mc3dConstraint>();
            if (null != constraint)
            {
                sb.Append(constraint.Name);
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

        public static Mc3dConstraintProperty CreateInstance(AnimationObjectWrap objWrap, Mc3dConstraint constraint,
            string strPropSysName)
        {
            if (null == objWrap)
            {
                return null;
            }

            if (null == constraint)
            {
                return null;
            }

            if (constraint.ID.IsNull)
            {
                return null;
            }

            ObjectPropertyID objPropID = ObjectPropertyID.CreateInstance(constraint.ID.Handle,
                PropertyID.ePropertyOwnerType.Mc3dConstraint, strPropSysName);
            if (null == objPropID)
            {
                return null;
            }

            return new Mc3dConstraintProperty(objWrap, objPropID);
        }

        #endregion
    }
}
