/*
 * Helpers that merge property descriptors across a multi-selection. IsPropertyCommon collects one
 * matching descriptor per selected object into a list. The other methods scan such a list or array
 * for the first descriptor that supplies a category, editor, converter, description or entity
 * attribute, or report read-only when any descriptor is.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brilelio.Properties;
using Pelvira;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal static class McsPropertyManager
    {
        /// <summary>
        /// For multi-select, a descriptor matches when both name and property type agree, and only
        /// the first match per owner is added; for example, three owners of which two have the
        /// property give cnt 2, not 3, so the result is false while the caller's list keeps the
        /// descriptors already added.
        /// </summary>
        public static bool IsPropertyCommon(bool multiselect, PropertyDescriptor property, object ownerProperty,
            object[] owners, List<PropertyDescriptor> resultAnalogs, int nestedLevel)
        {
            // With a single selection the property is common by definition and is added unchecked.
            if (!multiselect)
            {
                resultAnalogs.Add(property);
                return true;
            }
            var cnt = 0;

            foreach (var t in owners)
            {
                var pr = TypeDescriptor.GetProperties(t);
                for (var j = 0; j < pr.Count; j++)
                {
                    var np = pr[j];
                    if (np.PropertyType == property.PropertyType &&
                        pr[j].Name == property.Name)
                    {
                        resultAnalogs.Add(np);
                        cnt++;
                        break;
                    }
                }
            }
            if (cnt == owners.Length)
                return true;
            resultAnalogs = null;
            return false;
        }

        public static string GetCategory(List<PropertyDescriptor> properties)
        {
            for (var j = 0; j < properties.Count; j++)
            {
                string tmp = properties[j].Category.ToString();
                // Returns the first non-empty category, or null when no descriptor has one.
                if (tmp != null && tmp != "")
                    return tmp;
            }
            return null;
        }

        public static object GetEditor(List<PropertyDescriptor> properties, Type editorBaseType)
        {
            for (var j = 0; j < properties.Count; j++)
            {
                var edt = properties[j].GetEditor(editorBaseType);
                if (edt != null)
                    return edt;
            }
            return null;
        }

        /// <summary>
        /// Returns the index of the first descriptor with an editor of that type, or 0 when none
        /// has one, so 0 alone does not prove an editor exists.
        /// </summary>
        public static int GetEditorIndex(List<PropertyDescriptor> properties, Type editorBaseType)
        {
            for (var j = 0; j < properties.Count; j++)
            {
                var edt = properties[j].GetEditor(editorBaseType);
                if (edt != null)
                    return j;
            }
            return 0;
        }

        /// <summary>
        /// A single read-only descriptor makes the whole selection read-only.
        /// </summary>
        public static bool IsReadOnly(PropertyDescriptor[] properties)
        {
            foreach (var property in properties)
                if (property.IsReadOnly)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns the first non-empty description, or an empty string when none is set.
        /// </summary>
        public static string Description(ref PropertyDescriptor[] properties)
        {
            var res = "";
            for (var j = 0; j < properties.Length; j++)
            {
                var property = properties[j];
                if (property.Description != null && property.Description != "")
                    return property.Description;
            }
            return res;
        }

        /// <summary>
        /// Returns the type of the first EntityPropertyAttribute found, or None when the descriptor
        /// is null or carries none.
        /// </summary>
        public static EntityProperties GetPropertyEntityAttibute(PropertyDescriptor property)
        {
            if (property == null)
                return EntityProperties.None;
            foreach (var at in property.Attributes)
            {
                var atEPA = at as EntityPropertyAttribute;
                if (atEPA != null)
                    return atEPA.GetEntityPropertyType();
            }

            return EntityProperties.None;
        }

        /// <summary>
        /// Returns the first non-null converter, or null.
        /// </summary>
        public static TypeConverter GetConverter(List<PropertyDescriptor> properties)
        {
            for (var j = 0; j < properties.Count; j++)
            {
                var cv = properties[j].Converter;
                if (cv != null)
                    return cv;
            }
            return null;
        }
    }
}
