using System;
using System.ComponentModel;

namespace Pelvira.CustomObjectBase
{
    /// <summary>
    /// Base class for property descriptors
    /// </summary>
    ///
    public abstract class BasePropertyDescriptor : PropertyDescriptor
    {
        private Type m_type;

        /// <summary>
        /// Initializes a new instance of the BasePropertyDescriptor class
        /// </summary>
        /// <param name="name">Property display name</param>
        /// <param name="valueType">Property value type</param>
        /// <param name="attrs">Collection of attributes</param>
        ///
        public BasePropertyDescriptor(string name, Type valueType, Attribute[] attrs) : base(name, attrs)
        {
            m_type = valueType;
        }


        /// <summary>
        /// True to reset the component's value to the default value; Otherwise, false.
        /// </summary>
        /// <param name="component">The component whose value should be reset to the default value</param>
        /// <returns>True, if the property can be returned to its default value; Otherwise, false</returns>
        ///
        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Type of parent's component.
        /// </summary>
        ///
        public override Type ComponentType
        {
            // Reports this descriptor class itself, not the type of the component being described.
            get { return typeof (BasePropertyDescriptor); }
        }

        /// <summary>
        /// True, if the property in read-only. For set this you need change ReadOnly attribute in a property constructor.
        /// </summary>
        ///
        public override bool IsReadOnly
        {
            get { return Attributes.Contains(ReadOnlyAttribute.Yes); }
        }

        /// <summary>
        /// Type of the property.
        /// </summary>
        ///
        public override Type PropertyType
        {
            get { return m_type; }
        }



        /// <summary>
        /// Reset Property Value.
        /// </summary>
        /// <param name="component">Component, the property value of which will be changed.</param>
        ///
        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// True, if XMLSerializer.Serialize for parent of this property want to serialize this property.
        /// </summary>
        /// <param name="component">Property parent as formal parameter of XMLSerializer.Serialize .</param>
        /// <returns>False.</returns>
        ///
        public override bool ShouldSerializeValue(object component)
        {
            // Always false, so designers treat the value as never changed from its default.
            return false;
        }
    }
}
