/*
 * Maps the Custom, Perpendicular and Vertical values of SlabEdgeType to resource strings for the
 * LocalizeableEnumTypeConverter base. The LocalizedNames getter creates a new dictionary each time
 * it is read, so no table is kept between reads.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using Pelvira.Architecture.Tools;


namespace Pelvira.Architecture
{
    internal class SlabEdgeTypeConverter : LocalizeableEnumTypeConverter<SlabEdgeType>
    {
        protected override Dictionary<SlabEdgeType, string> LocalizedNames
        {
            get
            {
                return new Dictionary<SlabEdgeType, string>
                {
                    { SlabEdgeType.Custom, Properties.Resources.SlabEdgeType_Custom },
                    { SlabEdgeType.Perpendicular, Properties.Resources.SlabEdgeType_Perpendicular },
                    { SlabEdgeType.Vertical, Properties.Resources.SlabEdgeType_Vertical }
                };
            }
        }
    }
}
