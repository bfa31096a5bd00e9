/*
 * Abstract base for descriptors that expose specification tree nodes as properties in a grid. It
 * stores the display name, which also serves as the descriptor Name, an optional property type,
 * and a read-only flag computed by the virtual Calc_IsReadOnly chain. It also lets a subclass
 * supply its own type converter. The default GetValue returns an empty string and the default
 * SetValue does nothing, so subclasses override them. The component argument is never used.
 */
using McSpec.ViewModels;
using Pelvira.AplicationServices;
using System;
using System.ComponentModel;

namespace McSpec
{
    public abstract class SpecTreeNode_PropertyDescriptor : PropertyDescriptor
    {
        private string m_DisplayName = string.Empty;
        public override string DisplayName { get { return m_DisplayName; } }
        
        private Type m_propType = null;

        public SpecTreeNode_PropertyDescriptor(string displayName, Type propertyType)
            : base(displayName, null)
        {
            this.m_DisplayName = displayName;
            this.m_propType = propertyType;
        }

        public override Type PropertyType 
        {
            get 
            {
                if(m_propType!=null)
                    return m_propType;

                // When no type was given, it is inferred from the current value and cached. A null
                // value leaves the type null, logs a message, and the inference is retried on the
                // next call.
                object value = this.GetValue(null);
                if(value != null)
                    this.m_propType = value.GetType();
                else
                    McContext.DebugOutputMessage("Error: cant get PropertyType for \"" + this.m_DisplayName + "\" property. Property values is null.");

                return m_propType;
            }
        }

        protected bool m_IsReadOnly = false;
        public override bool IsReadOnly { get { return m_IsReadOnly; } }

        public override Type ComponentType { get { return null; } }

        protected TypeConverter m_TypeConverter;
        public override TypeConverter Converter
        {
            get
            {
                // A converter installed by a subclass, such as the exclusive list converter, takes
                // precedence over the default converter for the property type.
                if (m_TypeConverter != null)
                    return m_TypeConverter;
                return base.Converter;
            }
        }

        public override void SetValue(object component, object value)
        {
        }

        public override object GetValue(object component)
        {
            return string.Empty;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        protected virtual bool Calc_IsReadOnly(SpecBaseNodeViewModel nodeVM)
        {
            if (nodeVM == null)
                return true;

            if (nodeVM.IsItPerformanceNode == true)
                return true;

            if (nodeVM.IsSupported == false)
                return true;

            SpecRecNodeViewModel recordNodeVM = nodeVM as SpecRecNodeViewModel;
            if (recordNodeVM != null && recordNodeVM.RecHasInsertionsAttr == true)
                return true;

            return false;
        }

        protected void Update_IsReadOnly(SpecBaseNodeViewModel nodeVM)
        {
            this.m_IsReadOnly = this.Calc_IsReadOnly(nodeVM);
        }

        public void Update(SpecBaseNodeViewModel nodeVM)
        {
            this.Update_IsReadOnly(nodeVM);
        }

    }
}
