// Missing types that 021 names in the RTF namespaces of the Pelvira API (defined nowhere in the
// repo): the embedded-block helper over {\mcembed ...} groups (the format 026's McEmbed writes),
// the embed kinds, the notebook page kinds and the hyperlink dialog hook set by Mapiforms.Initializer.
using System;
using System.Linq;
using Pelvira.Text.RTF;

namespace Pelvira.Text
{
    public enum McEmbedType { Field, Geometry, McdGeom, OleObject, FormulaDocument, MECT_MIMAGE, Hyperlink }

    /// <summary>Reads and writes the fields ({\*\mcKEY VALUE}) and the visible value ({\mcval ...}) of an embedded block.</summary>
    public static class McEmbedHelper
    {
        static Node field(Node embed, string name) =>
            embed?.Fragments.OfType<Node>().FirstOrDefault(n => n.Fragments.OfType<Tag>().Any(t => t.Name == name));

        public static string GetEmbedFieldInfo(Node embed, string name)
        {
            Node f = field(embed, name);
            return f == null ? null : string.Concat(f.Fragments.Where(x => !(x is Tag)).Select(x => x is Plain p ? p.Text : x.ToString())).Trim();
        }

        public static void SetEmbedFieldInfo(Node embed, string name, string value)
        {
            DeleteEmbedFieldInfo(embed, name);
            Node n = Node.Parse(@"{\*\" + name + " " + value + "}", true);
            if (n != null) embed.InsertFragment(Math.Min(1, embed.Fragments.Count), n);
        }

        public static void DeleteEmbedFieldInfo(Node embed, string name)
        {
            Node f = field(embed, name);
            if (f != null) embed.RemoveFragment(f);
        }

        public static Node GetVisibleEmbedNode(Node embed) => field(embed, "mcval");

        /// <summary>The visible value with its RTF control words, without the {\mcval } wrapper.</summary>
        public static string GetVisibleEmbedTextWithTags(Node embed)
        {
            Node v = GetVisibleEmbedNode(embed);
            return v == null ? "" : string.Concat(v.Fragments.Where(x => !(x is Tag t && t.Name == "mcval")).Select(x => x.ToString())).Trim();
        }

        public static uint GetEmbedReferenceID(Node embed) => uint.TryParse(GetEmbedFieldInfo(embed, "mcid"), out uint id) ? id : 0;

        public static bool IsEmbedHyperlink(Node embed) => GetEmbedFieldInfo(embed, "mchlink") != null;

        public static McEmbed MakeGeometryRef(McObjectId id) => make(McEmbedType.Geometry, "mcobj", id.ToString(), id.ToString());

        public static McEmbed MakeFieldRef(int id, string value) => make(McEmbedType.Field, "mcid", id.ToString(), value);

        public static McEmbed MakeHyperlinkRef(string address, string value) => make(McEmbedType.Hyperlink, "mchlink", address, value);

        static McEmbed make(McEmbedType type, string key, string fieldValue, string value)
        {
            var e = new McEmbed { Value = value };
            e.Fields["type"] = ((int)type).ToString();
            e.Fields[key.Substring(2)] = fieldValue;
            return e;
        }

        /// <summary>Old cross-reference groups {\cxref ...} become embedded blocks.</summary>
        public static string ConvertAllCxRefs(string rtf) => rtf?.Replace(@"{\cxref", @"{\mcembed");
    }
}

namespace Pelvira.Text.RTF
{
    /// <summary>Kinds of notebook pages (also the image index of the page).</summary>
    public enum EmbedTypes { Empty, FreeContent, Table = 3, HistoryFindResult, SearchResult }
}

namespace Pelvira.Text.Rtf
{
    /// <summary>The dialog that edits an embedded hyperlink; the WinForms library sets its type at load.</summary>
    public static class RtfEmbeddedHyperlinkExtensions
    {
        public interface IHyperlinkEditDialog
        {
            string LinkAddress { get; set; }
            string LinkValue { get; set; }
            bool EditHyperlink(IntPtr hWndOwner);
        }

        public static Type HyperlinkEditDialogType { get; set; }
    }
}
