/*
 * Exposes one standard field of a whole specification object, rather than of one of its records,
 * as a grid property. A read resolves the object id through McObjectManager and calls the getter
 * that matches the field. A write goes through SpecRoot's assembly-unit command instead of
 * changing the object directly. The read-only state is computed in the constructor and can be
 * refreshed later through Update.
 */
using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using System;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecAssemblyUnit_PropertyDescriptor : SpecTreeNode_PropertyDescriptor
    {
        protected McObjectId m_SpecObjID = McObjectId.Null;
        protected SpecStandartFields m_field = SpecStandartFields.SpecStandartFields_Designation;

        public SpecAssemblyUnit_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, string displayName, McObjectId specObjID, SpecStandartFields field, Type propType)
            : base(displayName, propType)
        {
            // Both fields are set before Update_IsReadOnly is called because the overridden
            // Calc_IsReadOnly reads m_field.
            this.m_SpecObjID = specObjID;
            this.m_field = field;
            this.Update_IsReadOnly(nodeVM);
        }

        public override object GetValue(object component)
        {
            McSpecificationObject specObj = this.GetSpecObject();
            if (specObj != null)
            {
                // Only five fields are mapped. Any other field, or a null id or non-specification
                // object, yields null.
                if (SpecStandartFields.SpecStandartFields_Designation == m_field)
                    return specObj.Get_Designation();
                else if (SpecStandartFields.SpecStandartFields_Name == m_field)
                    return specObj.Get_Denomination();
                else if( SpecStandartFields.SpecStandartFields_Count == m_field)
                    return specObj.Get_Count();
                else if( SpecStandartFields.SpecStandartFields_Weight == m_field)
                    return specObj.Get_Weight();
                else if( SpecStandartFields.SpecStandartFields_Format == m_field)
                    return specObj.Get_Format();
            }
            return null;
        }

        public override void SetValue(object component, object value)
        {
            SpecRoot.ExecuteCommand_SetAssemblyUnitData(this.m_SpecObjID, this.m_field, value);
        }

        protected McSpecificationObject GetSpecObject()
        {
            if (this.m_SpecObjID.IsNull == false)
            {
                return McObjectManager.GetObject(m_SpecObjID) as McSpecificationObject;
            }
            return null;
        }

        protected override bool Calc_IsReadOnly(SpecBaseNodeViewModel nodeVM)
        {
            // The base rules run first, so a null, performance, unsupported or insertions node
            // stays read-only whatever the field.
            if (base.Calc_IsReadOnly(nodeVM))
                return true;

            // Format is never editable. Count is editable only while the SUM_LEADERS_COUNT
            // parameter is off.
            if (SpecStandartFields.SpecStandartFields_Format == m_field)
                return true;

            if (SpecStandartFields.SpecStandartFields_Count == m_field && McParamManager.GetBoolParam(Constants.SPECIFICATIONDLG_PARAM_SUM_LEADERS_COUNT))
                return true;
            return false;
        }
    }
}
