/*
 * Base descriptor for one field of one record in a specification, addressed by an object id, a
 * record id and a field code. A read fetches the specification from the object and returns that
 * record's data for the field. A write is handed to SpecRoot as a set-data command. Subclasses
 * that split or mask the stored value build on these two methods and on the read-only rules
 * defined here.
 */
using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.AplicationServices;
using System;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecContent_PropertyDescriptor : SpecTreeNode_PropertyDescriptor
    {
        private McObjectId m_SpecObjID = McObjectId.Null;
        private int m_RecID = -1;
        private SpecStandartFields m_field = SpecStandartFields.SpecStandartFields_Name;




        public SpecContent_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, string displayName, McObjectId specObjectID, int recID, SpecStandartFields field, Type propType)
            : base(displayName, propType)
        {
            // The fields are assigned before Update_IsReadOnly is called because Calc_IsReadOnly
            // and its overrides read m_field.
            this.m_SpecObjID = specObjectID;
            this.m_RecID = recID;
            this.m_field = field;
            this.Update_IsReadOnly(nodeVM);
        }

        public int RecordID { get { return this.m_RecID; } }
        public SpecStandartFields Field { get { return this.m_field; } }

        public override object GetValue(object component)
        {
            // The specification is null when the id is null or doesn't resolve to a specification
            // object, and the value is then null.
            McSpecification spec = this.GetSpec();
            if (spec != null)
                return spec.GetRecordData(this.m_RecID, (int)this.m_field);
            return null;
        }

        public override void SetValue(object component, object value)
        {
            SpecRoot.ExecuteCommand_SetSpecData(this.m_SpecObjID, this.m_RecID, this.m_field, value);
        }

        private McSpecification GetSpec()
        {
            if (this.m_SpecObjID.IsNull == false)
            {
                var specObj = this.m_SpecObjID.GetObject() as McSpecificationObject;
                if (specObj != null)
                    return specObj.getSpecification();
            }
            return null;
        }


        protected override bool Calc_IsReadOnly(SpecBaseNodeViewModel nodeVM)
        {
            if (base.Calc_IsReadOnly(nodeVM))
                return true;

            // For Count, once the base rules pass, the summing parameter alone decides, and the
            // record checks below are skipped.
            if(SpecStandartFields.SpecStandartFields_Count == this.m_field)
            {
                return McParamManager.GetBoolParam(Constants.SPECIFICATIONDLG_PARAM_SUM_LEADERS_COUNT);
            }

            SpecRecNodeViewModel recordNodeVM = nodeVM as SpecRecNodeViewModel;
            // On records with the insertions attribute, Name and Weight are locked.
            if (recordNodeVM != null && recordNodeVM.RecHasInsertionsAttr == true)
            {
                if (SpecStandartFields.SpecStandartFields_Name == this.m_field)
                    return true;
                if (SpecStandartFields.SpecStandartFields_Weight == this.m_field)
                    return true;
            }

            return false;
        }
    }
}
