/*
 * Supplies the enum-to-text table that the LocalizeableEnumTypeConverter base uses for
 * SlabAxisAlignment, pairing Top, Center, Bottom and Custom with resource strings. The getter
 * builds a new dictionary on each read, so nothing is cached between calls.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using Pelvira.Architecture.Tools;

namespace Pelvira.Architecture
{
    internal class AxisTypeConverter : LocalizeableEnumTypeConverter<SlabAxisAlignment>
    {
        protected override Dictionary<SlabAxisAlignment, string> LocalizedNames
        {
            get
            {
                return new Dictionary<SlabAxisAlignment, string>
                {
                    { SlabAxisAlignment.Top, Properties.Resources.SlabAxisAlignment_Top },
                    { SlabAxisAlignment.Center, Properties.Resources.SlabAxisAlignment_Center },
                    { SlabAxisAlignment.Bottom, Properties.Resources.SlabAxisAlignment_Bottom },
                    { SlabAxisAlignment.Custom, Properties.Resources.SlabAxisAlignment_Custom }
                };
            }
        }
    }
}
