/*
 * Reads and writes one property across several selected objects and translates between stored
 * values and their string form for editors. Reads can be compared across owners to detect
 * disagreement, and writes report success per owner. The two conversion methods return null only
 * for a null descriptor or value, otherwise falling back to the input when no conversion applies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brilelio.Properties;
using Pelvira;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    /// <summary>
    /// Moves values between objects and editors, converting through the property's TypeConverter
    /// with the culture from Pelvira.Util.GetCulture.
    /// </summary>
    internal static class McsTypeConverterManager
    {
        private static object GetValue(PropertyDescriptor property, object propertyOwner, bool useConvertion)
        {
            if (useConvertion)
                return ConvertToInUIEditor(property, property.GetValue(propertyOwner));
            return property.GetValue(propertyOwner);
        }

        /// <summary>
        /// Any exception from the setter is swallowed and reported as false.
        /// </summary>
        private static bool SetVavue(PropertyDescriptor property, object propertyOwner, object val)
        {
            try
            {
                property.SetValue(propertyOwner, val);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// properties and propertyOwners are paired by index, so both need the same length and at
        /// least one element.
        /// </summary>
        public static object GetValue(IList<PropertyDescriptor> properties, object[] propertyOwners, bool useConvertion)
        {
            object res = GetValue(properties[0], propertyOwners[0], useConvertion);

            // A null first value returns null without checking the other owners.
            if (res == null)
                return null;

            // Index 0 is compared with itself too; with values 5, 5 and 7 the third comparison
            // fails and the marker string built from the Different resource is returned instead of
            // a value.
            for (var i = 0; i < propertyOwners.Length; i++)
                if (!res.Equals(GetValue(properties[i], propertyOwners[i], useConvertion)))
                    return "*" + Resources.Different + "*";
            return res;
        }

        public static object[] GetValues(PropertyDescriptor[] properties, object[] propertyOwners, bool useConvertion)
        {
            var res = new object[propertyOwners.Length];
            for (var i = 0; i < propertyOwners.Length; i++)
                res[i] = GetValue(properties[i], propertyOwners[i], useConvertion);
            return res;
        }

        /// <summary>
        /// The same value is written to every owner, and a failure on one does not stop the rest.
        /// </summary>
        public static bool[] SetVavues(PropertyDescriptor[] properties, object[] propertyOwners, object val)
        {
            var res = new bool[propertyOwners.Length];
            for (var i = 0; i < propertyOwners.Length; i++)
            {
                if (!SetVavue(properties[i], propertyOwners[i], val))
                    res[i] = false;
                else
                    res[i] = true;
            }
            return res;
        }

        public static object ConvertToInUIEditor(PropertyDescriptor property, object propObjVal)
        {
            // Null signals that nothing could be converted, which callers test before using the
            // result.
            if (property == null || propObjVal == null)
                return null;

            if (property.Converter == null)
                return propObjVal;

            object res;

            // A converter that cannot produce strings leaves the value as it is.
            if (property.Converter.CanConvertTo(null, typeof (string)))
            {
                try
                {
                    res = property.Converter.ConvertTo(null, Pelvira.Util.GetCulture(), propObjVal, typeof (string));
                }
                catch (System.Exception)
                {
                    // A failed conversion also falls back to the original value.
                    res = propObjVal;
                }
            }
            else
                return propObjVal;

            return res;
        }

        public static object ConvertFromInUIEditor(PropertyDescriptor property, object propObjVal)
        {
            if (property == null || propObjVal == null)
                return null;

            if (property.Converter == null)
                return propObjVal;

            object res;

            // Only string input is converted; other objects are returned unchanged, and a
            // converter exception also returns the input.
            if (propObjVal is string && property.Converter.CanConvertFrom(null, typeof (string)))
            {
                try
                {
                    res = property.Converter.ConvertFrom(null, Pelvira.Util.GetCulture(), propObjVal);
                }
                catch (System.Exception)
                {
                    res = propObjVal;
                }
            }
            else
                return propObjVal;
            return res;
        }
    }
}
