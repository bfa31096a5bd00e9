/*
 * Exposes a property of a DummyObjectWrap as an AnimationObjectProperty whose display name is set
 * once, at construction. Instances come only from CreateInstance, which rejects null arguments;
 * the private constructor then takes the name from the property track, falling back to the
 * property's system name.
 */
namespace PeldeNor.AnimationCore
{
    public class DummyObjectProperty : AnimationObjectProperty
    {
        #region Constructors
        /// <summary>
        /// The base constructor runs before UpdatePropertyInfo, so PropertyID is already assigned
        /// when the name is resolved.
        /// </summary>
        private DummyObjectProperty(DummyObjectWrap dummyObjWrap, PropertyID propertyID)
            : base(dummyObjWrap, propertyID)
        {
            UpdatePropertyInfo();
        }
        #endregion // Constructors

        #region Service Public Functions
        private bool UpdatePropertyInfo()
        {
            string strDisplayName = string.Empty;
            PropertyTrack propertyTrack = null;
            if (GetPropertyTrack(out propertyTrack))
            {
                if (propertyTrack != null)
                {
                    strDisplayName = propertyTrack.DisplayName;
                }
            }

            // An empty track name counts as missing, like having no track; if PropertyID is also
            // null, the name stays empty.
            if (string.IsNullOrEmpty(strDisplayName))
            {
                if (PropertyID != null)
                {
                    strDisplayName = PropertyID.PropertySystemName;
                }
            }

            DisplayName = strDisplayName;
            // The result is always true, and the constructor ignores it.
            return true;
        }
        #endregion // Service Public Functions

        #region Creation Functions
        public static DummyObjectProperty CreateInstance(DummyObjectWrap dummyObjWrap, PropertyID propID)
        {
            // Returns null rather than throwing when either argument is null, so callers must
            // check the result.
            if (dummyObjWrap == null)
                return null;
            if (propID == null)
                return null;
            return new DummyObjectProperty(dummyObjWrap, propID);
        }
        #endregion // Creation Functions
    }
}
