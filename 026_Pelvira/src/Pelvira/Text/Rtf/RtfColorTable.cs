/*
 * Holds a fixed list of RTF colors and writes them as an RTF color table group.
 */
using System.Collections.Generic;

namespace Pelvira.Text.Rtf
{
    public class RtfColorTable : System.Collections.ObjectModel.ReadOnlyCollection<RtfColor>
    {
        public RtfColorTable(IList<RtfColor> colors)
            : base(colors)
        {
        }

        public string ToRtf()
        {
            if (this.Count == 0)
                return string.Empty;

            McStringBuilder sb = new McStringBuilder();
            // The output is "{\colortbl " followed by each color's RTF and ';', then '}'. A
            // default color adds only ';'. For example, default and pure red give "{\colortbl
            // ;\red255\green0\blue0;}". An empty table gives an empty string rather than an empty
            // group.
            sb.Append("{\\colortbl ");

            foreach (RtfColor color in this)
            {
                sb.Append((color.ToRtf() + ';'));
            }

            sb.Append('}');

            return sb.Text;
        }
    }
}
