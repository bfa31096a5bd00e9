/*
 * Metadata records attached to RTF control words: a base record holding the word's type, and a
 * symbol record that also carries replacement text.
 */
namespace Pelvira.Text.Rtf
{
    public class RtfControlWordMetadata
    {
        RtfControlWordType _controlWordType;

        public RtfControlWordMetadata(RtfControlWordType controlWordType)
        {
            _controlWordType = controlWordType;
        }

        public RtfControlWordType ControlWordType => _controlWordType;
    }


    public class RtfSymbolMetadata : RtfControlWordMetadata
    {
        string _symbolReplacementText;

        public RtfSymbolMetadata(string symbolReplacementText)
            : base(RtfControlWordType.Symbol)
        {
            // A null replacement is stored as empty, so SymbolReplacementText never returns null.
            _symbolReplacementText = symbolReplacementText ?? string.Empty;
        }

        public string SymbolReplacementText => _symbolReplacementText;
    }
    
}
