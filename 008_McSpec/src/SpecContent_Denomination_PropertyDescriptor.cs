/*
 * Edits only the leading free-text part of a record's name field, which
 * McSpecHelper.Parse_Denomination splits into specific text, standard size and standard. A read
 * returns the parsed specific part. A write rebuilds the whole name from the new text plus the old
 * size and standard, so those two parts survive the edit. The descriptor is read-only on records
 * that carry the insertions attribute.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Symbols.Specification;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecContent_Denomination_PropertyDescriptor : SpecContent_PropertyDescriptor
    {
        public SpecContent_Denomination_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, McObjectId specObjectID, int recID)
            : base(nodeVM, Resources.Strings.Denomination, specObjectID, recID, SpecStandartFields.SpecStandartFields_Name, typeof(string))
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
                // An empty string, not null, is returned when the name is missing or can't be
                // parsed.
                return specific;
            }
            return string.Empty;
        }

        public override void SetValue(object component, object value)
        {
            string specific = string.Empty;
            if (value != null)
                specific = value.ToString();

            object oldDenomination = base.GetValue(component);
            if (oldDenomination != null)
            {
                string old_Specific = null;
                string old_StandardrSize = null;
                string old_Standard = null;
                if (McSpecHelper.Parse_Denomination(oldDenomination.ToString(), out old_Specific, out old_StandardrSize, out old_Standard))
                {
                    // Example: new text Bolt with old size M8x20 and old standard ABC 1 gives Bolt
                    // $M8x20$ ABC 1. The size is wrapped in dollar signs, and empty old parts are
                    // left out.
                    if (string.IsNullOrEmpty(old_StandardrSize) == false)
                    {
                        specific += " ";
                        specific += "$";
                        specific += old_StandardrSize;
                        specific += "$";
                    }
                    if (string.IsNullOrEmpty(old_Standard) == false)
                    {
                        specific += " ";
                        specific += old_Standard;
                    }
                }
            }

            // If the old name is missing or fails to parse, the new text alone replaces the whole
            // field.
            base.SetValue(component, specific);
        }


        protected override bool Calc_IsReadOnly(SpecBaseNodeViewModel nodeVM)
        {
            if (base.Calc_IsReadOnly(nodeVM))
                return true;

            SpecRecNodeViewModel recordNodeVM = nodeVM as SpecRecNodeViewModel;
            if(recordNodeVM != null && recordNodeVM.RecHasInsertionsAttr == true)
                return true;

            return false;
        }

    }
}
