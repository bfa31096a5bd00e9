/*
 * Shows whether a specification object, or one of its records, is bound to a format, as a boolean
 * property displayed through a boolean converter. Only GetValue is overridden, so the inherited
 * SetValue does nothing and the property cannot change the binding.
 */
using McSpec.ViewModels;
using Pelvira;
using Pelvira.ComponentModel;
using Pelvira.DatabaseServices;
using Pelvira.Symbols.Specification;
using System;
using System.ComponentModel;

namespace McSpec
{
    public class Spec_BindingToFormat_PropertyDescriptor : SpecTreeNode_PropertyDescriptor
    {
        protected McObjectId m_SpecObjID = McObjectId.Null;
        protected int m_RecID = -1;

        private TypeConverter m_Converter = new McBooleanConverter();

        public Spec_BindingToFormat_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, McObjectId specObjID, int iRecID) :
            base(Resources.Strings.BindingToFormat, typeof(bool))
        {
            this.m_SpecObjID = specObjID;
            this.m_RecID = iRecID;

            // The property is read-only only for an unsupported node. The Calc_IsReadOnly chain
            // isn't run here, so a null node leaves it editable.
            if (nodeVM != null && nodeVM.IsSupported == false)
                this.m_IsReadOnly = true;
        }


        public override TypeConverter Converter
        {
            get
            {
                return m_Converter;
            }
        }


        public override object GetValue(object component)
        {
            bool isBinded = false;
            if (this.m_SpecObjID.IsNull == false)
            {
                var specObj = McObjectManager.GetObject(this.m_SpecObjID) as McSpecificationObject;
                if (specObj != null)
                {
                    McObjectId formatID;

                    // A record id of 0 or more checks that record's format. The default of -1
                    // checks the object's own format.
                    if (this.m_RecID >= 0)
                        formatID = specObj.Get_RecFormatID(this.m_RecID);
                    else
                        formatID = specObj.Get_FormatID();

                    if (formatID.IsNull == false)
                        isBinded = true;
                }
            }

            // The returned value is the converter's string form of the flag, not a bool.
            return this.m_Converter.ConvertTo(isBinded, typeof(string));
        }
    }
}
