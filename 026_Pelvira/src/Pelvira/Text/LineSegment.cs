/*
 * A serializable segment that stands for a drawn line rather than text, such as a fraction bar, a
 * text decoration or a cursor. It carries a color and a style-override flag. How many symbols it
 * counts for depends only on its LineType.
 */
using System;
using Renlelia.Types.Generics;
using System.Drawing;

namespace Pelvira.Text
{
    [Serializable]
    public sealed class LineSegment : Segment
    {
        Color color;
        bool _bStyleOverriden;

        public enum LineSegmentType
        {
            Unknown = 0,
            FractionDivider = 1,
            TextDecoration = 2,
            Cursor = 3
        }

        LineSegmentType _lineType = LineSegmentType.Unknown;
        /// <summary>
        /// Defaults to 0 until a caller assigns it.
        /// </summary>
        int _startSegmentIndex = 0;

        public Color Color { get => color; set => color = value; }
        public bool StyleOverriden { get => _bStyleOverriden; set => _bStyleOverriden = value; }

        public LineSegmentType LineType { get => _lineType; set => _lineType = value; }

        public override int SymbolsCount
        {
            get
            {
                // Recomputes the shared _iSymbolsCount on every read: FractionDivider counts as 1
                // symbol, and every other type, Unknown included, counts as 0. The setter
                // inherited from Segment still stores a value, but the next read overwrites it.
                switch (_lineType)
                {
                    case LineSegmentType.FractionDivider:
                        _iSymbolsCount = 1;
                        break;

                    case LineSegmentType.TextDecoration:
                        _iSymbolsCount = 0;
                        break;

                    case LineSegmentType.Cursor:
                        _iSymbolsCount = 0;
                        break;

                    default:
                        _iSymbolsCount = 0;
                        break;
                }
                return _iSymbolsCount;
            }
        }

        public int StartSegmentIndex { get => _startSegmentIndex; set => _startSegmentIndex = value; }

        public LineSegment()
        { }
    }
}
