/*
 * Fills the item from a reflected property. Name, display name, category, and the browsable and
 * read-only flags come from the property and its attributes; the value is then read from the
 * owner, and the type is taken last. It returns true once all of these are set and false when the
 * property is missing, unreadable or throws while being read.
 */
using System.ComponentModel;
using System.Reflection;

namespace Pelvira.Wpf.ViewModels
{
    public partial class PropertyItemViewModel
    {
        /// <summary>
        /// Takes name, attributes, type and current value from a reflected property of the owner;
        /// false when there is no property or its value cannot be read.
        /// </summary>
        public virtual bool InitFrom(PropertyInfo propertyInfo, object propertyOwner)
        {
            // A write-only property has no value to show, so it is refused in the same way as a
            // null one.
            if (propertyInfo == null || !propertyInfo.CanRead)
                return false;
            try
            {
                Name = propertyInfo.Name;
                var displayName = propertyInfo.GetCustomAttribute<DisplayNameAttribute>();
                // Without a DisplayNameAttribute, the plain property name is shown.
                DisplayName = displayName != null ? displayName.DisplayName : propertyInfo.Name;
                var category = propertyInfo.GetCustomAttribute<CategoryAttribute>();
                // Without a CategoryAttribute, Category keeps whatever it already held.
                if (category != null)
                    Category = category.Category;
                var browsable = propertyInfo.GetCustomAttribute<BrowsableAttribute>();
                IsBrowsable = browsable == null || browsable.Browsable;
                var readOnly = propertyInfo.GetCustomAttribute<ReadOnlyAttribute>();
                // A property with no setter is read-only even if it carries
                // ReadOnlyAttribute(false); the attribute can only add read-only, never remove it.
                IsReadOnly = !propertyInfo.CanWrite || (readOnly != null && readOnly.IsReadOnly);

                // Value is assigned while PreventParentNotify is raised. The catch lowers it as
                // well, so a getter that throws cannot leave it raised.
                PreventParentNotify = true;
                // With no owner the value is null, and the call still succeeds.
                Value = propertyOwner != null ? propertyInfo.GetValue(propertyOwner, null) : null;
                PreventParentNotify = false;
                ValueType = propertyInfo.PropertyType;
                return true;
            }
            catch
            {
                PreventParentNotify = false;
                return false;
            }
        }
    }
}
