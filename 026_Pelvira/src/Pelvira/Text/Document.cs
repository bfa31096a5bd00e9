/*
 * Holds a laid-out block of text as an ordered list of lines, each holding positioned segments,
 * and answers geometric questions about it. The bounds (MinCorner, MaxCorner and Size.Width) are
 * recomputed on every read by scanning the lines and segments, so they follow any segment move at
 * once but cost a full pass each time. MakeXOffset and MakeYOffset move content by replacing each
 * segment's Point and leave each Line's own Point unchanged. Size is a nested subclass that keeps
 * a reference back to the document: its height is stored, while its width comes from the lines.
 */
using System;
using Pelvira;
using System.Collections.Generic;
using Renlelia.Types;
using Renlelia.Types.Generics;

namespace Pelvira.Text
{
    public class Document
    {
        /// <summary>
        /// Created once in the constructor and never replaced; callers add and remove lines through
        /// the Lines property, which hands out this same list.
        /// </summary>
        readonly List<Line> _lines;

        Size<double> _size;

        /// <summary>
        /// True when no line has any segment, including when there are no lines at all, so a
        /// document made only of empty lines still counts as empty.
        /// </summary>
        public bool IsEmpty { get
            {
                foreach (var line in _lines)
                    if (line.Segments.Count > 0)
                        return false;

                return true;
            } }

        public Point<double> MinCorner
        {
            get
            {
                // Starting from double.MaxValue means an empty document returns (MaxValue,
                // MaxValue) rather than the origin; check IsEmpty before using the result.
                double x = double.MaxValue, y = double.MaxValue;
                for (int i = 0; i < _lines.Count; i++)
                {
                    for (int j = 0; j < _lines[i].Segments.Count; j++)
                    {
                        x = Math.Min(x, _lines[i].Segments[j].Point.X);
                        y = Math.Min(y, _lines[i].Segments[j].Point.Y);
                    }
                }
                return new Point<double>(x, y);

            }
        }

        public Point<double> MaxCorner
        {
            get
            {
                // Measures each segment's far edge as Point plus Size. For example, a segment at
                // (10, 4) of size 30×12 pushes the corner to at least (40, 16). An empty document
                // returns (MinValue, MinValue).
                double x = double.MinValue, y = double.MinValue;
                for (int i = 0; i < _lines.Count; i++)
                {
                    for (int j = 0; j < _lines[i].Segments.Count; j++)
                    {
                        x = Math.Max(x, _lines[i].Segments[j].Point.X + _lines[i].Segments[j].Size.Width);
                        y = Math.Max(y, _lines[i].Segments[j].Point.Y + _lines[i].Segments[j].Size.Height);
                    }
                }
                return new Point<double>(x, y);

            }
        }

        public Document()
        {
            _lines = new List<Line>();
            // The size object holds a reference to this document, so its Width reads the current
            // lines each time it is asked rather than a stored snapshot.
            _size = new _Size(this);
        }

        public List<Line> Lines { get => _lines; }

        public Size<double> Size { get => _size; }

        /// <summary>
        /// Flattens the segments in line order and then segment order into a new list. Lines whose
        /// Segments is null or empty are skipped, and an empty document gives an empty list, never
        /// null.
        /// </summary>
        public List<Segment> GetAllSegments()
        {
            List<Segment> result = new List<Segment>();

            if (_lines == null || _lines.Count < 1)
                return result;

            for (int i = 0; i < _lines.Count; i++)
                if (_lines[i].Segments != null && _lines[i].Segments.Count >= 1)
                    for (int j = 0; j < _lines[i].Segments.Count; j++)
                    {
                        result.Add(_lines[i].Segments[j]);
                    }

            return result;
        }

        /// <summary>
        /// Adds rDeltaY to every segment's Y by assigning a new Point. For example, a segment at
        /// (5, 10) with rDeltaY −3 ends at (5, 7). Line.Point is not moved.
        /// </summary>
        public void MakeYOffset(double rDeltaY)
        {
            foreach (var line in _lines)
                foreach (var segment in line.Segments)
                    segment.Point = new Point<double>(segment.Point.X, segment.Point.Y + rDeltaY);
        }

        /// <summary>
        /// Same pass as MakeYOffset, but on X only; Y values and Line.Point stay unchanged.
        /// </summary>
        public void MakeXOffset(double rDeltaX)
        {
            foreach (var line in _lines)
                foreach (var segment in line.Segments)
                    segment.Point = new Point<double>(segment.Point.X + rDeltaX, segment.Point.Y);
        }

        /// <summary>
        /// Height is stored in the base like a plain size. Width is the largest Line.Size.Width,
        /// and it is 0 when there are no lines.
        /// </summary>
        private class _Size : Size<double>
        {
            Document parent;

            public override double Height
            {
                get
                {
                    return base.Height;
                }

                set
                {
                    base.Height = value;
                }
            }

            public override double Width
            {
                get
                {
                    double max = 0d;
                    for (int i = 0; i < parent._lines.Count; i++)
                        max = Math.Max(parent._lines[i].Size.Width, max);
                    return max;
                }

                set
                {
                    // Width is derived, so any assignment throws instead of being stored.
                    throw new FieldAccessException("Can not directly set document width");
                }
            }

            public _Size(Document parent)
            {
                this.parent = parent;
            }

            public override string ToString()
            {
                // Copies the computed width into the base fields before base.ToString runs; the
                // height line writes base.Height back to itself.
                base.Height = this.Height;
                base.Width = this.Width;
                return base.ToString();
            }
        }
    }
}
