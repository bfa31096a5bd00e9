using System;
#if USE_WPF
 using WinMedia = System.Windows.Media;
#else
using WinMedia = System.Drawing;
#endif

namespace Pelvira.Text.Rtf
{

    public abstract class RtfEmbedding
    {
        public abstract RtfEmbeddingType Type { get; }
        public string Value { get; set; }
    }

    public sealed class RtfEmbeddedHyperlink : RtfEmbedding
    {
        public string Address { get; set; }
        public override RtfEmbeddingType Type { get { return RtfEmbeddingType.Hyperlink; } }
    }

    public sealed class RtfEmbeddedObject : RtfEmbedding
    {
        public Guid ClassId { get; set; }
        public string EncodedStream { get; set; }
        public bool Inscribed { get; set; }
        public bool StyleOverridden { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public override RtfEmbeddingType Type { get { return RtfEmbeddingType.Object; } }
    }
    
    public sealed class RtfEmbeddedReference : RtfEmbedding
    {
        public uint Id { get; set; }
        public override RtfEmbeddingType Type { get { return RtfEmbeddingType.Reference; } }
    }

    public sealed class RtfEmbeddedReferenceTemplate : RtfEmbedding
    {
        public Guid ClassId { get; set; }
        public Guid NodeId { get; set; }
        public string Formula { get; set; }
        public string PropertyName { get; set; }
        public int PropertyType { get; set; }
        public override RtfEmbeddingType Type { get { return RtfEmbeddingType.ReferenceTemplate; } }
    }

    public sealed class RtfEmbeddedSpecPositionReference : RtfEmbedding
    {
        public Guid SpecLeaderId { get; set; }
        public Guid SpecObjectId { get; set; }
        public int RecordId { get; set; }
        public string Position { get; set; }
        public string Zone { get; set; }
        public override RtfEmbeddingType Type { get { return RtfEmbeddingType.SpecPositionReference; } }
    }
}
