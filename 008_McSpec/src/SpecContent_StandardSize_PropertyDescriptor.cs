/*
 * Edits the standard-size part of a record's name field, which Parse_Denomination returns between
 * the specific text and the standard. A read returns that parsed part. A write wraps the new size
 * in dollar signs and rebuilds the field from the old specific text, the new size and the old
 * standard. Records with the insertions attribute make the property read-only.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Symbols.Specification;
using System.Linq;
using System.Text;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecContent_StandardSize_PropertyDescriptor : SpecContent_PropertyDescriptor
    {
        public SpecContent_StandardSize_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, McObjectId specObjectID, int recID)
            : base(nodeVM, Resources.Strings.StandardSize, specObjectID, recID, SpecStandartFields.SpecStandartFields_Name, typeof(string))
        {
        }


        public override object GetValue(object component)
        {
            string specific = string.Empty;
            string standardSize = string.Empty;
            string standard = string.Empty;

            object denomination = base.GetValue(component);
            if (denomination != null && McSpecHelper.Parse_Denomination(denomination.ToString(), out specific, out standardSize, out standard))
            {
                return standardSize;
            }
            return string.Empty;
        }

        public override void SetValue(object component, object value)
        {
            // A null or empty new size produces no dollar pair, so clearing the size drops it from
            // the name entirely.
            StringBuilder standardSize = new StringBuilder();

            if (value != null)
            {
                string v = value.ToString();
                if (string.IsNullOrEmpty(v) == false)
                {
                    standardSize.Append('$');
                    standardSize.Append(v);
                    standardSize.Append('$');
                }
            } 
            string strStandartSize = standardSize.ToString();
            string strDenomination = string.Empty;

            object oldDenomination = base.GetValue(component);
            if (oldDenomination != null)
            {
                string specific = null;
                string oldStandardSize = null;
                string standard = null;
                if (McSpecHelper.Parse_Denomination(oldDenomination.ToString(), out specific, out oldStandardSize, out standard))
                {
                    // Example: old specific Bolt and old standard ABC 1 with new size M10 give
                    // Bolt $M10$ ABC 1. With an empty new size they give Bolt ABC 1.
                    if (string.IsNullOrEmpty(specific) == false)
                        strDenomination = specific;
                    if (string.IsNullOrEmpty(strStandartSize) == false)
                    {
                        strDenomination += " ";
                        strDenomination += strStandartSize;
                    }
                    if (string.IsNullOrEmpty(standard) == false)
                    {
                        strDenomination += " ";
                        strDenomination += standard;
                    }
                }
            }
            // When nothing was composed, for instance because the old name was missing or
            // unparsable, the wrapped size alone is written, such as $M10$.
            if (Util.IsEmpty(strDenomination) && string.IsNullOrEmpty(strStandartSize) == false)
                strDenomination = strStandartSize;

            // With no new size and nothing composed, an empty string is written, which clears the
            // name field.
            base.SetValue(component, strDenomination);
        }

        protected override bool Calc_IsReadOnly(SpecBaseNodeViewModel nodeVM)
        {
            if (base.Calc_IsReadOnly(nodeVM))
                return true;

            SpecRecNodeViewModel recordNodeVM = nodeVM as SpecRecNodeViewModel;
            if (recordNodeVM != null && recordNodeVM.RecHasInsertionsAttr == true)
                return true;

            return false;
        }
    }
}
