using System;
using System.Collections.Generic;
using System.IO;
using Teigha.Colors;
using Teigha.Geometry;

namespace HostMgd.Native
{
    /// <summary>
    /// Reads a slide (.sld) file: a 31-byte header (signature, type, level, high x and y dot,
    /// aspect ratio times 10^7, fill flag, byte-order word 0x1234) and then 16-bit records: vectors,
    /// offset vectors (0xFB), end (0xFC), solid fills (0xFD), common-endpoint vectors (0xFE) and
    /// colour changes (0xFF).
    /// </summary>
    public unsafe partial class vSlide
    {
        private readonly List<vEntity> m_entities = new List<vEntity>();
        private int m_position = -1;

        public vSlide(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            if (data.Length < 31 || System.Text.Encoding.ASCII.GetString(data, 0, 13) != "AutoCAD Slide")
                throw new InvalidDataException("Not a slide file: " + fileName);
            bool swap = data[29] == 0x12;
            int pos = 19;
            Func<int> word = () => { int w = swap ? (data[pos] << 8) | data[pos + 1] : data[pos] | (data[pos + 1] << 8); pos += 2; return w; };
            Width = word();
            Height = word();
            Aratio = data[23] | (data[24] << 8) | (data[25] << 16) | (data[26] << 24);
            pos = 31;
            short color = 7;
            Point2d last = new Point2d();
            List<Point2d> fill = null;
            while (pos + 1 < data.Length)
            {
                int w = word();
                int kind = w >> 8;
                Func<int, sbyte> b = i => unchecked((sbyte)(i & 0xFF));
                if (kind < 0x80)
                {
                    Point2d from = new Point2d(w, word()), to = new Point2d(word(), word());
                    AddLine(from, to, color);
                    last = from;
                }
                else if (kind == 0xFB)
                {
                    // Offset vector: dx of the from point in the low byte, then dy, and dx, dy of the to point.
                    Point2d from = new Point2d(last.X + b(w), last.Y + b(data[pos]));
                    Point2d to = new Point2d(last.X + b(data[pos + 1]), last.Y + b(data[pos + 2]));
                    pos += 3;
                    AddLine(from, to, color);
                    last = from;
                }
                else if (kind == 0xFC)
                    break;
                else if (kind == 0xFD)
                {
                    int x = word(), y = (short)word();
                    if (y < 0)
                    {
                        if (fill != null && fill.Count > 0)
                            m_entities.Add(new vRegion { vertices = fill, count = fill.Count, color = Color.FromColorIndex(ColorMethod.ByAci, color) });
                        fill = fill == null ? new List<Point2d>() : null;
                    }
                    else if (fill != null)
                        fill.Add(new Point2d(x, y));
                }
                else if (kind == 0xFE)
                {
                    Point2d to = new Point2d(last.X + b(w), last.Y + b(data[pos++]));
                    AddLine(last, to, color);
                    last = to;
                }
                else if (kind == 0xFF)
                    color = (short)(w & 0xFF);
            }
        }

        private void AddLine(Point2d from, Point2d to, short color)
        {
            m_entities.Add(new vLine { start = from, end = to, color = Color.FromColorIndex(ColorMethod.ByAci, color) });
        }

        /// <summary>High x dot of the slide's screen.</summary>
        public int Width { get; }

        /// <summary>High y dot of the slide's screen.</summary>
        public int Height { get; }

        /// <summary>Aspect ratio of the screen times 10,000,000.</summary>
        public int Aratio { get; }

        internal vEntity Current() => m_entities[m_position];

        internal bool MoveNext() => ++m_position < m_entities.Count;

        private void ReleaseNative() => m_entities.Clear();

        private void FinalizeNative() { }
    }
}
