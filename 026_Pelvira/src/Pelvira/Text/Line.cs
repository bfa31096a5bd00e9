/*
 * Represents one row of a document as a list of positioned segments together with a starting point
 * that is fixed at construction. Its Size is a nested subclass holding a reference back to the
 * line, so Height and Width are computed from the current segments on every read, and assigning
 * either of them throws.
 */
using System;
using Pelvira;
using System.Collections.Generic;
using Renlelia.Types;
using Renlelia.Types.Generics;

namespace Pelvira.Text
{
    public sealed class Line
    {
        Size<double> size;
        Point<double> _point;
        readonly List<Segment> segments;

        public Size<double> Size
        {
            get
            {
                return size;
            }
        }
        public Point<double> Point { get => _point; }
        public List<Segment> Segments { get => segments; }

        /// <summary>
        /// Returns false with rBottom 0 when there are no segments. Otherwise it returns true, and
        /// rBottom is the smallest of 0 and all the segment Y values. For example, Y values 4 and
        /// −2 give −2, while 5 and 3 give 0.
        /// </summary>
        public bool GetBottomPoint(out double rBottom)
        {
            rBottom = 0;
            bool bRet = false;

            if (Segments == null || Segments.Count < 1)
                return bRet;

            bRet = true;
            foreach (var item in Segments)
                rBottom = Math.Min(rBottom, item.Point.Y);

            return bRet;
        }

        public Line(Point<double> point)
        {
            segments = new List<Segment>();
            size = new _Size(this);
            _point = point;
        }

        private class _Size : Size<double>
        {
            Line parent;

            public override double Height
            {
                get
                {
                    // The tallest segment height. With no segments the result is 0.
                    double max = 0d;
                    for (int i = 0; i < parent.segments.Count; i++)
                        max = Math.Max(max, parent.segments[i].Size.Height);
                    return max;
                }

                set
                {
                    throw new FieldAccessException("Can not directly set line height");
                }
            }

            public override double Width
            {
                get
                {
                    // With no segments the width is 0. Otherwise it is the absolute value of the
                    // largest right edge (X + Width). For example, segments ending at 20 and 35
                    // give 35, and a single segment ending at −3 gives 3.
                    if (parent.segments.Count == 0)
                        return 0d;
                    double max = Double.MinValue;
                    for (int i = 0; i < parent.segments.Count; i++)
                        max = Math.Max(max,
                                      parent.segments[i].Point.X +
                                      parent.segments[i].Size.Width);
                    return Math.Abs(max);
                }

                set
                {
                    throw new FieldAccessException("Can not directly set line width");
                }
            }

            public _Size(Line parent)
            {
                this.parent = parent;
            }

            public override string ToString()
            {
                // Stores the computed height and width in the base fields so that base.ToString
                // can format them.
                base.Height = this.Height;
                base.Width = this.Width;
                return base.ToString();
            }
        }
    }
}
