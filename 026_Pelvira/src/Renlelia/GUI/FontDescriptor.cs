/*
 * Describes a font by value and hands out one shared Font per description. FontDescriptor holds
 * six GDI+ font parameters and defines equality and hashing over all of them, which lets
 * FontCacher use it as a dictionary key. GetFont builds a Font the first time a description is
 * seen and returns that same instance afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Renlelia.GUI
{
    /// <summary>
    /// The properties stay settable, so a descriptor must not be changed after it is used as a
    /// cache key, or its hash no longer matches the entry it was stored under.
    /// </summary>
    [Serializable]
    public class FontDescriptor : ICloneable, IEquatable<FontDescriptor>
    {
        public const float DefaultFontSizeForPointUnits = 9.0f;


        public string FamilyName { get; set; }

        public float Size { get; set; }

        public FontStyle Style { get; set; }

        public GraphicsUnit Unit { get; set; }

        public int CharSet { get; set; }

        public bool VerticalFont { get; set; }


        /// <summary>
        /// Defaults are the generic sans-serif family, 9 points, regular style, and the charset
        /// mapped from the system's default code page.
        /// </summary>
        public FontDescriptor()
        {
            if (FontFamily.GenericSansSerif != null)
                FamilyName = FontFamily.GenericSansSerif.Name;
            else
                FamilyName = SystemFonts.DefaultFont.Name;

            this.Size = DefaultFontSizeForPointUnits;
            this.Style = FontStyle.Regular;
            this.Unit = GraphicsUnit.Point;
            this.CharSet = Pelvira.Text.RTF.CharsetCodepageConverter.CodepageToCharset(
                System.Text.Encoding.Default.CodePage);
            this.VerticalFont = false;
        }

        public FontDescriptor(string fontName)
            : this()
        {
            if (!string.IsNullOrEmpty(fontName))
                FamilyName = fontName;
        }

        /// <summary>
        /// Copies the prototype's fields without running the default constructor; the Font object
        /// itself is not kept.
        /// </summary>
        public FontDescriptor(Font prototype)
        {
            if (prototype == null)
                throw new ArgumentNullException("prototype");

            this.FamilyName = prototype.FontFamily.Name;
            this.Size = prototype.Size;
            this.Style = prototype.Style;
            this.Unit = prototype.Unit;
            this.CharSet = prototype.GdiCharSet;
            this.VerticalFont = prototype.GdiVerticalFont;
        }

        /// <summary>
        /// Builds through the default constructor and then overwrites all six fields, so no default
        /// survives in the copy.
        /// </summary>
        public object Clone()
        {
            return new FontDescriptor()
            {
                FamilyName = this.FamilyName,
                Size = this.Size,
                Style = this.Style,
                Unit = this.Unit,
                CharSet = this.CharSet,
                VerticalFont = this.VerticalFont
            };
        }

        /// <summary>
        /// Null or any other type gives false here, while the typed overload throws on null.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as FontDescriptor;
            return other != null && this.Equals(other);
        }

        public bool Equals(FontDescriptor other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            if (this == null && other == null)
                return true;
            else if (this != null || other != null)
                if (this == null || other == null)
                    return false;

            // Size uses exact float equality, so 9.0 and 9.0000001 are different cache keys.
            return this.FamilyName == other.FamilyName &&
                this.Size == other.Size &&
                this.Style == other.Style &&
                this.Unit == other.Unit &&
                this.CharSet == other.CharSet &&
                this.VerticalFont == other.VerticalFont;
        }

        public override int GetHashCode()
        {
            // A null FamilyName hashes like the sans-serif name, and Equals still tells the two
            // apart.
            return (FamilyName ?? FontFamily.GenericSansSerif.Name).GetHashCode() + Size.GetHashCode() + Style.GetHashCode() +
                Unit.GetHashCode() + CharSet.GetHashCode() + VerticalFont.GetHashCode();
        }
    }

    public static class FontCacher
    {
        public static Font[] CachedFonts
        {
            get
            {
                return cache.Values.ToArray();
            }
        }

        /// <summary>
        /// Entries are never removed, so each cached Font lives as long as the process.
        /// </summary>
        private static Dictionary<FontDescriptor, Font> cache = new Dictionary<FontDescriptor, Font>();

        public static Font GetFont(FontDescriptor fontDesc)
        {
            if (fontDesc == null)
                throw new ArgumentNullException("fontDesc");

            Font font = null;
            // The returned Font is shared by every caller with an equal descriptor, so disposing
            // it would affect the others. CharSet is cast to byte, which keeps only the low eight
            // bits, so 256 becomes 0.
            if (!cache.TryGetValue(fontDesc, out font))
                cache[fontDesc] = font = new Font(fontDesc.FamilyName, fontDesc.Size,
                    fontDesc.Style, fontDesc.Unit, (byte)fontDesc.CharSet, fontDesc.VerticalFont);
            return font;
        }
    }
}
