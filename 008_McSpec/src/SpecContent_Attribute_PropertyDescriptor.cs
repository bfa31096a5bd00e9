/*
 * Presents one bit of a record's integer attribute field as a boolean property. A read masks the
 * stored value with the flag. A write reads the current integer, sets or clears only that bit, and
 * writes the whole integer back through the base descriptor, so the other bits survive.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.ComponentModel;
using Pelvira.Symbols.Specification;
using System;
using System.ComponentModel;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecContent_Attribute_PropertyDescriptor : SpecContent_PropertyDescriptor
    {
        private int m_Flag;

        public SpecContent_Attribute_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, string displayName, McObjectId specObjectID, int recID, SpecStandartFields field, int flag)
            : base(nodeVM, displayName, specObjectID, recID, field, typeof(bool))
        {
            this.m_Flag = flag;
        }

        public override TypeConverter Converter
        {
            get
            {
                return new McBooleanConverter();
            }
        }

        public override object GetValue(object component)
        {
            object attr = base.GetValue(component);
            // A missing value counts as 0, so the flag reads false. A flag of 0 would always read
            // true.
            if (attr == null)
                attr = 0;

            if (attr is int && (((int)attr) & m_Flag) == m_Flag)
                return true;

            return false;
        }

        public override void SetValue(object component, object value)
        {
            if (value is bool)
            {
                bool flag_On = (bool)value;

                object attr = base.GetValue(component);
                if (attr == null)
                    attr = 0;

                if (attr is int)
                {
                    // Example: a stored 517 with flag 512 gives 5 when the flag is turned off, and
                    // 517 again when it is turned on. A non-bool input or a non-integer stored
                    // value writes nothing.
                    int intAttr = (int)attr;
                    if (flag_On == true)
                        intAttr |= m_Flag;
                    else
                        intAttr &= ~m_Flag;
                    base.SetValue(component, intAttr);
                }

            }
        }
    }
}
