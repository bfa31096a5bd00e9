/*
 * A standard-values type converter whose list is exclusive, so a property grid offers only the
 * given values and accepts no free text.
 */
using System.Collections;
using System.ComponentModel;
using Pelvira.Wpf.Converters;

namespace McSpec
{
    internal class ExclusiveStandardValuesConverter : StandardValuesTypeConverter
    {
        public ExclusiveStandardValuesConverter(ICollection values)
            : base(values)
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
