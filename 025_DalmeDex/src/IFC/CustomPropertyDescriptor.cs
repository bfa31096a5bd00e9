/*
 * Presents one McDynamicProperty as a PropertyDescriptor so a property grid can show and edit it.
 * Reads come from the property itself, except while the IFC panel holds a pending edit for this
 * same property. Writes never touch the property directly: they store the property, its type and
 * the new value on the IFC panel and then run the "SetIfcPropertyValue" command. Reset and
 * serialization are always refused.
 */
using System;
using System.ComponentModel;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.ComponentModel;
using Pelvira.Customization;
using DalmeDex.IFC;

namespace DalmeDex.IFC
{
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        private McDynamicProperty m_property;
        protected bool m_IsReadOnly;
        protected Type m_propType;
        protected string m_category;
        protected TypeConverter m_converter;
        public CustomPropertyDescriptor(McDynamicProperty property)
              : base(property.Name, null)
        {
            m_property = property;
            m_IsReadOnly = m_property.IsReadOnly;
            m_propType = m_property.PropertyType;
            m_category = m_property.Category;
            // Only bool properties get a custom converter; every other type uses the converter
            // chosen by the base class.
            if (m_propType == typeof(bool)) m_converter = new McBooleanConverter();
        }
        public override Type ComponentType
        {
            get { return null; }
        }

        public override bool IsReadOnly
        {
            get { return m_IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return m_propType; }
        }

        public override string Category
        {
            get
            {
                // A null or empty category falls back to the base class category.
                if (!string.IsNullOrEmpty(m_category)) return m_category;
                return base.Category;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                if (m_converter != null) return m_converter;
                return base.Converter;
            }
        }

        /// <summary>
        /// While the panel holds a pending property, its pending value is returned only for the
        /// descriptor of that property.
        /// </summary>
        public override object GetValue(object component)
        {
            var ifcPanel = Initializer.IfcPanelInstance;
            // The properties are compared as references, so a different object with the same name
            // still reads its own current value.
            if (ifcPanel != null && ifcPanel.m_property != null && ifcPanel.m_property == m_property)
            {
                return ifcPanel.m_propValue;
            }

            return m_property.GetValue();
        }

        public override void SetValue(object component, object value)
        {
            // With no IFC panel instance the edit is dropped without notice.
            if (Initializer.IfcPanelInstance == null) return;

            var ifcPanel = Initializer.IfcPanelInstance;

            // These three fields are filled before the command runs, and from then on GetValue
            // reports the pending value for this property.
            ifcPanel.m_property = m_property;
            ifcPanel.m_propType = m_propType;
            ifcPanel.m_propValue = value;

            McContext.ExecuteCommand("SetIfcPropertyValue");
        }
        /// <summary>
        /// Reset is not offered, so ResetValue is never expected to do anything.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }
        public override void ResetValue(object component)
        {
            return;
        }
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
