/*
 * Gives the LocalizeableEnumTypeConverter base the display text for
 * SlabCrossSectionRepresentation, mapping Full and WithoutMaterialLayers to resource strings. A
 * fresh dictionary is built on every read of LocalizedNames, and any other enum value has no entry
 * in it.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using Pelvira.Architecture.Tools;


namespace Pelvira.Architecture
{
    internal class SlabCrossSectionRepresentationConverter : LocalizeableEnumTypeConverter<SlabCrossSectionRepresentation>
    {
        protected override Dictionary<SlabCrossSectionRepresentation, string> LocalizedNames
        {
            get
            {
                return new Dictionary<SlabCrossSectionRepresentation, string>
                {
                    { SlabCrossSectionRepresentation.Full, Properties.Resources.SlabCrossSectionRepresentation_Full },
                    { SlabCrossSectionRepresentation.WithoutMaterialLayers, Properties.Resources.SlabCrossSectionRepresentation_WithoutMaterialLayers }
                };
            }
        }
    }
}
