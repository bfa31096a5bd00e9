/*
 * Returns the text of an enum member's Description attribute, or null when the member has no such
 * attribute.
 */
using System;

namespace lanneren.Drive.CacheProvider
{
    public static class EnumExtension
    {
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            // GetName yields null for a value that matches no named member, such as combined
            // flags.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                var field = type.GetField(name);
                if (field != null)
                    if (System.Attribute.GetCustomAttribute(field,
                        typeof(System.ComponentModel.DescriptionAttribute)) is System.ComponentModel.DescriptionAttribute attr)
                        return attr.Description;
            }
            return null;
        }
    }
}
