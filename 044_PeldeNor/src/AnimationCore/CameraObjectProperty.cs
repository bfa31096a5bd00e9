/*
 * Animatable property of a camera, built only through CreateInstance, which returns null for a
 * null camera or property ID; the constructor gives the position property a localized display name
 * and leaves any other name empty.
 */
using PeldeNor.AnimationApp;
using PeldeNor.Resources;
using Pelvira;

namespace PeldeNor.AnimationCore
{
    public class CameraObjectProperty : AnimationObjectProperty
    {
        #region constructors

        private CameraObjectProperty(CameraObjectWrap cameraWrap, ObjectPropertyID objPropID)
            : base(cameraWrap, objPropID)
        {
            UpdatePropertyInfo();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Only the position property gets a name; any other system name leaves DisplayName empty.
        /// </summary>
        private bool UpdatePropertyInfo()
        {
            if (null == ObjectPropertyID)
            {
                return false;
            }

            if (AnimationUtils.PropSysName_Position == ObjectPropertyID.PropertySystemName)
            {
                DisplayName = Strings.CameraPosition;
            }
            
            return true;
        }

        #endregion

        #region public static methods

        public static CameraObjectProperty CreateInstance(CameraObjectWrap cameraWrap, ObjectPropertyID objPropID)
        {
            if (null == cameraWrap)
            {
                return null;
            }

            if (null == objPropID)
            {
                return null;
            }

            return new CameraObjectProperty(cameraWrap, objPropID);
        }

        #endregion
    }
}
