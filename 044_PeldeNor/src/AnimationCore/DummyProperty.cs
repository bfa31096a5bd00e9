/*
 * Placeholder for a property the animation cannot handle; IsSupported is false, so
 * AddPropertyToAnimation refuses it. The display name comes from the existing track's info, or
 * from the system name when that is empty. CreateInstance returns null if the animation data,
 * wrapper or property ID is null.
 */
using Pelvira;

namespace PeldeNor.AnimationCore
{
    public class DummyProperty : AnimationObjectProperty
    {
        #region constructors

        private DummyProperty(AnimationData animationData, AnimationObjectWrap objWrap, ObjectPropertyID objPropID)
            : base(objWrap, objPropID)
        {
            UpdatePropertyInfo(animationData);
        }

        #endregion

        #region public methods

        public override bool IsSupported
        {
            get { return false; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Prefers the name stored in the track and falls back to the raw system name, so a track
        /// keeps a readable label even with no supported handler.
        /// </summary>
        private bool UpdatePropertyInfo(AnimationData animationData)
        {
            string strDisplayName = string.Empty;
            if (null != animationData)
            {
                IPropertyTrackInfo propTrackInfo = animationData.GetPropTrackInfo(ObjectPropertyID);
                if (null != propTrackInfo)
                {
                    strDisplayName = propTrackInfo.DisplayName;
                }
            }

            if (string.IsNullOrEmpty(strDisplayName))
            {
                if (null != ObjectPropertyID)
                {
                    strDisplayName = ObjectPropertyID.PropertySystemName;
                }
            }

            DisplayName = strDisplayName;
            return true;
        }

        #endregion

        #region public static methods

        public static DummyProperty CreateInstance(AnimationData animationData, AnimationObjectWrap objWrap, ObjectPropertyID objPropID)
        {
            if (null == animationData)
            {
                return null;
            }

            if (null == objWrap)
            {
                return null;
            }

            if (null == objPropID)
            {
                return null;
            }

            return new DummyProperty(animationData, objWrap, objPropID);
        }

        #endregion
    }
}
