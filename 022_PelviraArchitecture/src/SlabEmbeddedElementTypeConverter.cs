/*
 * Pairs the Contour and Object values of SlabEmbeddedElementType with resource strings for the
 * LocalizeableEnumTypeConverter base. LocalizedNames builds and returns a new dictionary on every
 * read.
 */
using System.Collections.Generic;
using Pelvira.Architecture.Tools;

namespace Pelvira.Architecture
{
    internal class SlabEmbeddedElementTypeConverter : LocalizeableEnumTypeConverter<SlabEmbeddedElementType>
    {
        protected override Dictionary<SlabEmbeddedElementType, string> LocalizedNames
        {
            get
            {
                return new Dictionary<SlabEmbeddedElementType, string>
                {
                    { SlabEmbeddedElementType.Contour, Properties.Resources.SlabEmbeddedElementType_Contour },
                    { SlabEmbeddedElementType.Object, Properties.Resources.SlabEmbeddedElementType_Object }
                };
            }
        }
    }
}
