/*
 * Parses DCL source text into a tree of DclNode definitions and turns a named dialog definition
 * into WPF tiles. A Unit's constructor parses the whole text at once. Token scans punctuation,
 * quoted strings and words and skips comments; Body reads attributes and child tiles recursively
 * and copies any prototype it names, so later edits never reach the shared definition. The
 * predefined tiles are parsed into a static dictionary, and each Unit copies it before adding its
 * own definitions; @include parses another file into the same dictionary. CreateDialog then makes
 * tile objects by reflection, sets their attributes as properties, and hands the flat tile list to
 * Content, which finds tiles by key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace HostMgd.DCL
{
    /// <summary>One tile of a .dcl file: its type (or prototype), attributes and child tiles.</summary>
    public sealed class DclNode
    {
        /// <summary>
        /// Holds the tile class name. After Expand copies a prototype, it holds the prototype's own
        /// Type, so ok_button gives button.
        /// </summary>
        public string Type;
        /// <summary>
        /// Values are stored without quotes. A later assignment to the same name overwrites the
        /// earlier one, which is how a tile overrides the values it copied from its prototype.
        /// </summary>
        public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
        public readonly List<DclNode> Children = new List<DclNode>();
    }

    /// <summary>
    /// A loaded .dcl file: the named definitions (dialogs and prototypes) read by the DCL grammar
    /// (name : type { attribute = value; : type { … } name; }, comments, @include), over the
    /// predefined tiles of base.dcl. A syntax error throws.
    /// </summary>
    public sealed class Unit
    {
        /// <summary>
        /// Definitions here must come after the prototypes they use, because Expand finds only
        /// names already parsed; ok_cancel uses ok_button from the line above.
        /// </summary>
        private const string BaseDcl = @"
ok_button : button { label = ""OK""; key = ""accept""; is_default = true; width = 10; fixed_width = true; }
cancel_button : button { label = ""Отмена""; key = ""cancel""; is_cancel = true; width = 10; fixed_width = true; }
help_button : button { label = ""Справка""; key = ""help""; is_help = true; width = 10; fixed_width = true; }
info_button : button { label = ""Инфо...""; key = ""info""; width = 10; fixed_width = true; }
errtile : text { key = ""error""; width = 35; }
spacer_0 : spacer { height = 0; width = 0; }
spacer_1 : spacer { height = 1; width = 1; }
ok_only : row { fixed_width = true; alignment = centered; : ok_button { } }
ok_cancel : row { fixed_width = true; alignment = centered; : ok_button { } : cancel_button { } }
ok_cancel_help : row { fixed_width = true; alignment = centered; : ok_button { } : cancel_button { } : help_button { } }
ok_cancel_help_info : row { fixed_width = true; alignment = centered; : ok_button { } : cancel_button { } : help_button { } : info_button { } }
ok_cancel_help_errtile : column { ok_cancel_help; errtile; }
";
        /// <summary>
        /// Null until the first public constructor runs; from then on, each top-level Unit starts
        /// from a copy of it.
        /// </summary>
        private static Dictionary<string, DclNode> baseDefinitions;

        private readonly Dictionary<string, DclNode> definitions;
        private readonly string directory;
        private string text;
        /// <summary>
        /// Parser cursor into text. It only moves forward, except in Peek, which restores it.
        /// </summary>
        private int pos;

        public Unit(string fileName) : this(File.ReadAllText(fileName, Encoding.Default), Path.GetDirectoryName(Path.GetFullPath(fileName))) { }

        /// <summary>
        /// A stream has no folder, so includes are resolved against the current directory.
        /// </summary>
        public Unit(Stream from) : this(new StreamReader(from, Encoding.Default).ReadToEnd(), Directory.GetCurrentDirectory()) { }

        private Unit(string source, string directory, Dictionary<string, DclNode> into = null)
        {
            // The assignment runs before the inner Unit is built, and that inner Unit has into
            // set. Both facts keep it from recursing, and it fills baseDefinitions directly.
            if (baseDefinitions == null && into == null)
                new Unit(BaseDcl, "", baseDefinitions = new Dictionary<string, DclNode>());
            // An included unit writes into its includer's dictionary. Any other unit starts from a
            // copy of the base, so its definitions never change the base.
            definitions = into ?? new Dictionary<string, DclNode>(baseDefinitions);
            this.directory = directory;
            text = source;
            Parse();
        }

        /// <summary>The named definitions, those of base.dcl included.</summary>
        public IReadOnlyDictionary<string, DclNode> Definitions => definitions;

        #region Parser

        private void Parse()
        {
            // Each top-level entry is either @include followed by a file name, or name : type { …
            // }. Token returns null at the end of the text.
            for (string name = Token(); name != null; name = Token())
            {
                if (name == "@include")
                {
                    // The path is relative to directory, and directory is passed on, so nested
                    // includes also resolve against the first file's folder. No semicolon is read
                    // after the file name.
                    string file = Unquote(Token());
                    var included = new Unit(File.ReadAllText(Path.Combine(directory, file), Encoding.Default), directory, definitions);
                    continue;
                }
                Expect(":");
                // A later definition with the same name replaces the earlier one, a base tile
                // included.
                definitions[name] = Body(Name());
            }
        }

        /// <summary>Reads "{ … }" of a tile of the given type or prototype.</summary>
        private DclNode Body(string type)
        {
            // The prototype is expanded before the braces are read, so attributes written inside
            // them override the copied ones.
            DclNode node = Expand(type);
            Expect("{");
            for (string t = Token(); t != "}"; t = Token())
            {
                if (t == null)
                    throw Error("'}' expected");
                if (t == ":")
                {
                    // Reads a nested child of the form : type { … }; the semicolon after it is
                    // optional.
                    node.Children.Add(Body(Name()));
                    SkipSemicolon();
                }
                else if (Peek() == "=")
                {
                    // Consumes the '=' that Peek saw.
                    Token();
                    string value = Token();
                    // Catches a missing value such as "width = ;". Values like true or 10 arrive
                    // as bare word tokens.
                    if (value == null || value == ";" || value == "}")
                        throw Error("value of '" + t + "' expected");
                    node.Attributes[t] = Unquote(value);
                    Expect(";");
                }
                else if (t != ";")
                {
                    // A bare name followed by a semicolon adds a child made from a prototype or a
                    // built-in type, as with "ok_cancel_help;".
                    CheckName(t);
                    node.Children.Add(Expand(t));
                    Expect(";");
                }
            }
            return node;
        }

        /// <summary>A copy of a defined prototype, or a new tile of a built-in type.</summary>
        private DclNode Expand(string type)
        {
            // An unknown name becomes a node of that type. Whether such a tile class exists is
            // checked only in Create.
            DclNode copy = new DclNode { Type = type };
            if (definitions.TryGetValue(type, out DclNode proto))
            {
                // A deep copy, so adding attributes or children to this tile leaves the prototype
                // untouched.
                copy = Copy(proto);
            }
            return copy;
        }

        private static DclNode Copy(DclNode node)
        {
            DclNode copy = new DclNode { Type = node.Type };
            foreach (var a in node.Attributes)
                copy.Attributes[a.Key] = a.Value;
            copy.Children.AddRange(node.Children.Select(Copy));
            return copy;
        }

        private void SkipSemicolon()
        {
            if (Peek() == ";")
                Token();
        }

        private string Name()
        {
            string t = Token();
            CheckName(t);
            return t;
        }

        private void CheckName(string t)
        {
            // A name must start with a letter or an underscore; quoted strings and punctuation
            // tokens fail here.
            if (t == null || !(char.IsLetter(t[0]) || t[0] == '_'))
                throw Error("name expected instead of '" + t + "'");
        }

        private void Expect(string expected)
        {
            string t = Token();
            if (t != expected)
                throw Error("'" + expected + "' expected instead of '" + t + "'");
        }

        private Exception Error(string message)
        {
            int line = text.Take(Math.Min(pos, text.Length)).Count(c => c == '\n') + 1;
            return new FormatException(string.Format("DCL: {0} (line {1})", message, line));
        }

        private string Peek()
        {
            int save = pos;
            string t = Token();
            pos = save;
            return t;
        }

        /// <summary>Next token: a punctuation mark, a quoted string (kept with quotes), or a word; null at the end.</summary>
        private string Token()
        {
            for (;;)
            {
                // Loops because whitespace and comments may alternate. Each pass skips blanks,
                // then at most one comment.
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    pos++;
                if (pos + 1 < text.Length && text[pos] == '/' && text[pos + 1] == '/')
                    while (pos < text.Length && text[pos] != '\n') pos++;
                else if (pos + 1 < text.Length && text[pos] == '/' && text[pos + 1] == '*')
                {
                    int end = text.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                    if (end < 0)
                        throw Error("unclosed comment");
                    pos = end + 2;
                }
                else
                    break;
            }
            if (pos >= text.Length)
                return null;
            int start = pos;
            char c = text[pos];
            // Each of these characters is a token of its own.
            if ("{}:;=".IndexOf(c) >= 0)
            {
                pos++;
                return c.ToString();
            }
            if (c == '"')
            {
                // A backslash skips the next character, so an escaped quote does not end the
                // string.
                for (pos++; pos < text.Length && text[pos] != '"'; pos++)
                    if (text[pos] == '\\')
                        pos++;
                if (pos >= text.Length)
                    throw Error("unclosed string");
                pos++;
                // Returned with both quotes; Unquote relies on the opening quote to tell a string
                // from a word.
                return text.Substring(start, pos - start);
            }
            // A word ends at whitespace, punctuation or a quote, so "width=10;" gives width, =, 10
            // and ;.
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && "{}:;=\"".IndexOf(text[pos]) < 0)
                pos++;
            return text.Substring(start, pos - start);
        }

        private static string Unquote(string t)
        {
            if (t == null || t.Length < 2 || t[0] != '"')
                return t;
            var sb = new StringBuilder();
            for (int i = 1; i < t.Length - 1; i++)
            {
                char c = t[i];
                // Only \n and \t are translated. Any other escaped character stands for itself, so
                // \" gives a quote.
                if (c == '\\' && i + 1 < t.Length - 1)
                {
                    c = t[++i];
                    c = c == 'n' ? '\n' : c == 't' ? '\t' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        #endregion

        #region Tiles

        /// <summary>
        /// Builds the tiles of the named dialog and the window that shows them; null (and no
        /// window) when the unit has no dialog of that name.
        /// </summary>
        public Content CreateDialog(string name, out Window window)
        {
            window = null;
            // Only a definition whose expanded Type is dialog qualifies, which includes a
            // prototype derived from dialog.
            if (name == null || !definitions.TryGetValue(name, out DclNode node) || node.Type != "dialog")
                return null;
            var tiles = new List<ITile>();
            // tiles receives every tile in creation order: the root first, then its children
            // depth-first.
            ITile root = Create(node, tiles);
            var dialogWindow = new DialogWindow
            {
                Title = (root as dialog).label,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            dialogWindow.dclContent.Content = root;
            window = dialogWindow;
            return new Content(root, tiles);
        }

        private static ITile Create(DclNode node, List<ITile> tiles)
        {
            // The DCL type name is mapped to a class of the same name in HostMgd.DCL, in the
            // assembly that holds tile.
            Type type = typeof(tile).Assembly.GetType("HostMgd.DCL." + node.Type);
            if (type == null || !typeof(ITile).IsAssignableFrom(type) || type.IsAbstract)
                throw new FormatException("DCL: unknown tile type '" + node.Type + "'");
            var t = (ITile)Activator.CreateInstance(type);
            tiles.Add(t);
            foreach (var a in node.Attributes)
            {
                // An attribute with no matching writable property is skipped without error.
                var prop = type.GetProperty(a.Key);
                if (prop == null || !prop.CanWrite)
                    continue;
                Type pt = prop.PropertyType;
                // Strings are set as they are. Bools are true only for "true" in any case. Enums
                // are parsed by name, ignoring case, so centered gives Alignment.Centered. Other
                // types go through Convert with the invariant culture, so "10.5" parses whatever
                // the locale; an unparsable value throws.
                object value = pt == typeof(string) ? a.Value
                    : pt == typeof(bool) ? (object)string.Equals(a.Value, "true", StringComparison.OrdinalIgnoreCase)
                    : pt.IsEnum ? Enum.Parse(pt, a.Value, true)
                    : Convert.ChangeType(a.Value, pt, CultureInfo.InvariantCulture);
                prop.SetValue(t, value, null);
            }
            // A text tile with no value shows its label instead.
            if (t is text txt && string.IsNullOrEmpty(txt.value))
                txt.value = txt.label;
            foreach (DclNode child in node.Children)
            {
                // Children are created even when the parent is not an ItemsControl, so they are
                // still registered in tiles and can be found by key.
                ITile c = Create(child, tiles);
                if (t is ItemsControl items)
                    items.Items.Add(c);
            }
            return t;
        }

        #endregion
    }

    /// <summary>The tiles of one open dialog, found by key.</summary>
    public sealed class Content
    {
        private readonly List<ITile> tiles;

        internal Content(ITile root, List<ITile> tiles)
        {
            Root = root;
            this.tiles = tiles;
            // Takes the first button with is_default and a key; failing that, the tile keyed
            // accept; null if there is neither.
            AcceptKey = KeyOf(t => (t as button)?.is_default == true, "accept");
            CancelKey = KeyOf(t => (t as button)?.is_cancel == true, "cancel");
        }

        private string KeyOf(Func<ITile, bool> match, string fallback)
        {
            // tiles is in creation order, so the match found first in the tree wins.
            ITile t = tiles.FirstOrDefault(x => match(x) && !string.IsNullOrEmpty(x.key)) ?? tiles.FirstOrDefault(x => x.key == fallback);
            return t?.key;
        }

        public ITile Root { get; }

        public IEnumerable<ITile> EnumTiles => tiles;

        public string AcceptKey { get; }

        public string CancelKey { get; }

        public bool IsClosing { get; set; }

        /// <summary>The tile with this key; a do-nothing tile when there is none.</summary>
        public ITile Tile(string key) => tiles.FirstOrDefault(t => t.key == key) ?? NullTile.Value;

        public void SetInitialFocus()
        {
            // initial_focus holds a tile key. An unknown key resolves through Tile, so focusing it
            // has no effect and does not fail.
            string focus = (Root as dialog)?.initial_focus;
            if (!string.IsNullOrEmpty(focus))
                Tile(focus).ModeTile((int)TileModes.FocusOn);
        }
    }
}
