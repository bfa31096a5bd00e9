/*
 * Describes formatted multiline text as a sequence of chunks. Each chunk carries its text, style
 * flags, spacing, size, color, scale, oblique angle and optional fraction data. A bit mask records
 * which of six formatting values the chunk changes: the Set methods turn bits on and the Is
 * methods test them. McNetTextParser holds a native text style name and follows the dispose
 * pattern with an empty cleanup body.
 */
using System;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.Symbols;
using System.Drawing;
namespace Pelvira
{
    /// <summary>
    /// A fraction's upper and lower text, defaulting to empty strings, plus two sbyte fields that
    /// both start at 0.
    /// </summary>
    public class MTextFractionData
    {
        public string TopText;
        public string BottomText;
        public sbyte Divider;
        public sbyte DecSeparator;
        public MTextFractionData()
        {
            TopText = "";
            BottomText = "";
            Divider = 0;
            DecSeparator = 0;
        }
    };

    
    public class MTextSimpleChunk
    {

        #region MTextSimpleChunk
        /// <summary>
        /// Each flag is a distinct bit, so any mix can sit in one uint at once. For example,
        /// kTextSize | kColor = 0x2 | 0x8 = 0x0A.
        /// </summary>
        public enum ChangeFlagsEnum
        {
            // Row spacing
            kLineSpacing = 0x0001,
            // Text size for symbols
            kTextSize = 0x0002,
            // Index (AutoCAD) color
            kIndexColor = 0x0004,
            // Full (True) color (AutoCAD 2004 or better)
            kColor = 0x0008,
            // Sets/gets Width scale of the symbols
            kXScale = 0x0010,
            // Sets/gets oblique)/ angle of the symbols
            kObliqueAngle = 0x0020,
        };
        /// <summary>
        /// Public field, so callers can also write or clear bits directly; the Set methods below
        /// only ever add bits.
        /// </summary>
        public uint _uiChangeFlags;

        /// <summary>
        /// The body re-sets fields that already have initializers. It is also the only place
        /// ColorRGB gets a value, Black; without it ColorRGB would stay default(Color), which is
        /// Color.Empty.
        /// </summary>
        public MTextSimpleChunk()
        {
            _uiChangeFlags = 0;

            this.Text = "";

            this.IsBold = false;
            this.IsItalic = false;
            this.IsUnderlined = false;
            this.IsOverlined = false;
            this.IsStriked = false;
            this.IsTab = false;
            this.IsLineBreak = false;
            this.IsNewParagraph = false;
            this.IsNewLineSpacing = false;

            this.LineSpacing = 1.0;

            this.TextHeight = 0.0;

            this.ColorIndex = 0;
        this.ColorRGB = Color.Black;

            this.XScale = 1.0;
            this.ObliqueAngle = 0.0;

            this.IsFraction = false;
            this.FrData = new MTextFractionData();
        }

        /// <summary>
        /// Each test masks one bit. With flags 0x0A, IsColorChanged and IsTextSizeChanged are true,
        /// while IsLineSpacingChanged is false.
        /// </summary>
        public Boolean IsLineSpacingChanged()
        {
            return ((_uiChangeFlags & (uint)ChangeFlagsEnum.kLineSpacing) != 0);
        }
        public Boolean IsTextSizeChanged()
        {
            return ((_uiChangeFlags & (uint)ChangeFlagsEnum.kTextSize) != 0);
        }
        public Boolean IsIndexColorChanged()
        {
            return ((_uiChangeFlags & (uint)ChangeFlagsEnum.kIndexColor) != 0);
        }
        public Boolean IsColorChanged()
        {
            return ((_uiChangeFlags & (uint)ChangeFlagsEnum.kColor) != 0);
        }
        public Boolean IsXScaleChanged()
        {
            return ((_uiChangeFlags & (uint)ChangeFlagsEnum.kXScale) != 0);
        }
        public Boolean IsObliqueAngleChanged()
        {
            return ((_uiChangeFlags & (uint)ChangeFlagsEnum.kObliqueAngle) != 0);
        }
        /// <summary>
        /// OR leaves the other bits untouched, and setting the same flag twice changes nothing.
        /// </summary>
        public void SetLineSpacingChanged()
        {
            _uiChangeFlags |= (uint)ChangeFlagsEnum.kLineSpacing;
        }
        public void SetTextSizeChanged()
        {
            _uiChangeFlags |= (uint)ChangeFlagsEnum.kTextSize;
        }
        public void SetIndexColorChanged()
        {
            _uiChangeFlags |= (uint)ChangeFlagsEnum.kIndexColor;
        }
        public void SetColorChanged()
        {
            _uiChangeFlags |= (uint)ChangeFlagsEnum.kColor;
        }
        public void SetXScaleChanged()
        {
            _uiChangeFlags |= (uint)ChangeFlagsEnum.kXScale;
        }
        public void SetObliqueAngleChanged()
        {
            _uiChangeFlags |= (uint)ChangeFlagsEnum.kObliqueAngle;
        }

        /// <summary>
        /// The field initializers run before the constructor body, so every field is initialized
        /// twice.
        /// </summary>
        public String Text = "";

        public Boolean IsBold = false;
        public Boolean IsItalic = false;
        public Boolean IsUnderlined = false;
        public Boolean IsOverlined = false;
        public Boolean IsStriked = false;

        public Boolean IsTab = false;
        public Boolean IsLineBreak = false; 	// New line
        public Boolean IsNewParagraph = false; // New paragraph
        public Boolean IsNewLineSpacing = false;

        /// <summary>
        /// 1.0 is the default line spacing; a changed value is marked with kLineSpacing.
        /// </summary>
        public Double LineSpacing = 1.0;

        /* Text size for symbols */
        public Double TextHeight = 0.0;

        /* Index (AutoCAD) color */
        public Int32 ColorIndex = 0;

        /* Full (True) color (AutoCAD 2004 or better) */
      public System.Drawing.Color ColorRGB;

        /* Sets/gets Width scale of the symbols */
        public Double XScale = 1.0d;

        /* Sets/gets oblique)/ angle of the symbols */
        public Double ObliqueAngle = 0.0d;


        // Fraction
        public Boolean IsFraction = false;
        public MTextFractionData FrData = new MTextFractionData();
        #endregion
    };
    public class McNetTextParser: IDisposable
    {
         public String NativeTextStyleName = "";

        /// <summary>
        /// The body is empty, so disposing has no effect beyond suppressing finalization.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
        }

        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
