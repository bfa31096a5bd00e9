/*
 * Supplies resource strings for the Floor, Roof and BaseSlab values of SlabType to the
 * LocalizeableEnumTypeConverter base, building a new dictionary each time LocalizedNames is read.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using Pelvira.Architecture.Tools;


namespace Pelvira.Architecture
{
    internal class SlabTypeConverter : LocalizeableEnumTypeConverter<SlabType>
    {
        protected override Dictionary<SlabType, string> LocalizedNames
        {
            get
            {
                return new Dictionary<SlabType, string>
                {
                    { SlabType.Floor, Properties.Resources.SlabType_Floor },
                    { SlabType.Roof, Properties.Resources.SlabType_Roof },
                    { SlabType.BaseSlab, Properties.Resources.SlabType_BaseSlab }
                };
            }
        }
    }
}
