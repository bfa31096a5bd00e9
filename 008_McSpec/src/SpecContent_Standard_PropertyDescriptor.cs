/*
 * Edits the standard part at the end of a record's name field, as split by Parse_Denomination. A
 * read returns that parsed part. A write keeps the old specific text and size, replaces only the
 * standard, and writes the rebuilt string through the base descriptor. Records with the insertions
 * attribute make the property read-only.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Symbols.Specification;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecContent_Standard_PropertyDescriptor : SpecContent_PropertyDescriptor
    {
        public SpecContent_Standard_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, McObjectId specObjectID, int recID)
            : base(nodeVM, Resources.Strings.Standard, specObjectID, recID, SpecStandartFields.SpecStandartFields_Name, typeof(string))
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
                return standard;
            }
            return string.Empty;
        }

        public override void SetValue(object component, object value)
        {
            string standard = string.Empty;
            if (value != null)
                standard = value.ToString();

            string strDenomination = string.Empty;

            object oldDenomination = base.GetValue(component);
            if (oldDenomination != null)
            {
                string oldSpecific = null;
                string oldStandadrSize = null;
                string oldstandard = null;
                if (McSpecHelper.Parse_Denomination(oldDenomination.ToString(), out oldSpecific, out oldStandadrSize, out oldstandard))
                {
                    if (string.IsNullOrEmpty(oldSpecific) == false)
                        strDenomination = oldSpecific;
                    // The size is kept whenever it is non-null, so an empty parsed size still
                    // writes an empty dollar pair.
                    if (oldStandadrSize != null)
                    {
                        strDenomination += " ";
                        strDenomination += "$";
                        strDenomination += oldStandadrSize;
                        strDenomination += "$";
                    }
                    // Example: old specific Bolt and old size M8x20 with new standard ABC 1 give
                    // Bolt $M8x20$ ABC 1. An empty new standard drops the trailing part.
                    if (string.IsNullOrEmpty(standard) == false)
                    {
                        strDenomination += " ";
                        strDenomination += standard;
                    }
                }
            }
            // If nothing was composed, an empty size pair is placed before the standard, so ABC 1
            // alone is written as $$ ABC 1.
            if (Util.IsEmpty(strDenomination) && string.IsNullOrEmpty(standard) == false)
            {
                strDenomination += "$";
                strDenomination += "$";
                strDenomination += " ";
                strDenomination += standard;
            }

            // An empty new standard with nothing composed writes an empty string.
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
