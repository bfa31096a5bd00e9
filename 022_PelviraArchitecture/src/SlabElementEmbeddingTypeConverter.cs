/*
 * Provides the LocalizeableEnumTypeConverter base with resource text for Concave, Convex and
 * Opening, the embedding kinds that SlabEmbeddedElement switches between. Each read of
 * LocalizedNames returns a newly built dictionary.
 */
using System.Collections.Generic;
using Pelvira.Architecture.Tools;

namespace Pelvira.Architecture
{
    internal class SlabElementEmbeddingTypeConverter : LocalizeableEnumTypeConverter<SlabElementEmbeddingType>
    {
        protected override Dictionary<SlabElementEmbeddingType, string> LocalizedNames
        {
            get
            {
                return new Dictionary<SlabElementEmbeddingType, string>
                {
                    { SlabElementEmbeddingType.Concave, Properties.Resources.SlabElementEmbeddingType_Concave },
                    { SlabElementEmbeddingType.Convex, Properties.Resources.SlabElementEmbeddingType_Convex },
                    { SlabElementEmbeddingType.Opening, Properties.Resources.SlabElementEmbeddingType_Opening }
                };
            }
        }
    }
}
