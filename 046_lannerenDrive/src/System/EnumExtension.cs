/*
 * Reads the text of an enum value's DescriptionAttribute by reflection.
 */
using System.ComponentModel;
using System.Reflection;

namespace System
{
    public static class EnumExtension
    {
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            string name = Enum.GetName(type, value);
            // A value with no single member name, such as combined flags or an undefined number,
            // returns null. So does a member without the attribute.
            if (name != null)
            {
                var field = type.GetField(name);
                if (field != null)
                {
                    if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr)
                    {
                        return attr.Description;
                    }
                }
            }
            return null;
        }
    }
}
