/*
 * A text run that stores its text together with its font size, horizontal scale, oblique angle and
 * alignment. NeedSegmentUnion tells whether another run with given metrics lies on the same
 * baseline with the same font settings, so the two can be joined.
 */
using System;
using Renlelia.Types.Generics;


namespace Pelvira.Text
{
    [Serializable]
    public class TextSegment : Segment
    {
        double _rFontSize;

        string _sText;

        double _rScaleX;

        double _rOblique;

        /// <summary>
        /// The field initializers read the public static defaults when each segment is created, so
        /// changing those statics affects only segments made afterwards.
        /// </summary>
        HorizontalAlignment _horizontalAlign = TextSegment.HorAlignDefault;

        VerticalAlignment _verticalAlign = TextSegment.VertAlignDefault;

        public static HorizontalAlignment HorAlignDefault = HorizontalAlignment.Left;

        public static VerticalAlignment VertAlignDefault = VerticalAlignment.Default;

        public double FontSize { get => _rFontSize; set => _rFontSize = value; }

        public string Text { get => _sText; set => _sText = value; }

        public double ScaleX { get => _rScaleX; set => _rScaleX = value; }

        public double Oblique { get => _rOblique; set => _rOblique = value; }

        public HorizontalAlignment HorizontalAlign { get => _horizontalAlign; set => _horizontalAlign = value; }

        public VerticalAlignment VerticalAlign { get => _verticalAlign; set => _verticalAlign = value; }

        public override int SymbolsCount
        {
            get
            {
                // Not tied to Text: assigning Text leaves this count unchanged, so callers must
                // set it themselves.
                return _iSymbolsCount ;
            }

            set
            {
                _iSymbolsCount = value;
            }
        }

        public TextSegment()
        {
            // ScaleX starts at 0, FontSize at 17 and the symbol count at 0, which is the length of
            // the initial empty text.
            _rScaleX = 0;
            _rFontSize = 17f;
            _sText = String.Empty;
            _rOblique = 0d;
            _iSymbolsCount = _sText.Length;
        }

        public bool NeedSegmentUnion(double rFontSize, double rOblique, double rPointY)
        {
            // Compares only font size, oblique and Y position through Util.FEQ. X, text, ScaleX
            // and alignment are not checked.
            if (Util.FEQ(_rFontSize, rFontSize) && Util.FEQ(_rOblique, rOblique))
                if (Util.FEQ(this.Point.Y, rPointY))
                    return true;

            return false;
        }
    }
}
