// Core-type members that 044 (PeldeNor, 3D animation) calls: stream values of its saved animation
// data, box centre, polyline from points.
using System;
using System.Collections.Generic;
using Pelvira.Geometry;

namespace Pelvira
{
    public partial class McStream
    {
        /// <summary>Moves reading back to the first value.</summary>
        public void SeekStart() => m_readPos = 0;

        public bool PutTimeSpan(TimeSpan val) => Put(TagType.Int64, w => w.Write(val.Ticks));
        public bool GetTimeSpan(out TimeSpan val)
        {
            bool ok = Get(TagType.Int64, r => r.ReadInt64(), out long ticks);
            val = TimeSpan.FromTicks(ticks);
            return ok;
        }

        public bool PutPoint(Point3d val) => Put(TagType.Point, w => { w.Write(val.X); w.Write(val.Y); w.Write(val.Z); });
        public bool GetPoint(out Point3d val) => Get(TagType.Point, r => new Point3d(r.ReadDouble(), r.ReadDouble(), r.ReadDouble()), out val);

        public bool PutVector(Vector3d val) => Put(TagType.Vector, w => { w.Write(val.X); w.Write(val.Y); w.Write(val.Z); });
        public bool GetVector(out Vector3d val) => Get(TagType.Vector, r => new Vector3d(r.ReadDouble(), r.ReadDouble(), r.ReadDouble()), out val);

        /// <summary>An affine matrix as its origin and three axes.</summary>
        public bool PutMatrix(Matrix3d val) => Put(TagType.Matrix, w =>
        {
            for (int row = 0; row < 3; row++)
                for (int col = 0; col < 4; col++)
                    w.Write(val[row, col]);
        });
        public bool GetMatrix(out Matrix3d val) => Get(TagType.Matrix, r =>
        {
            double[] e = new double[12];
            for (int i = 0; i < 12; i++)
                e[i] = r.ReadDouble();
            return Matrix3d.SetCoordinateSystem(new Point3d(e[3], e[7], e[11]), new Vector3d(e[0], e[4], e[8]),
                new Vector3d(e[1], e[5], e[9]), new Vector3d(e[2], e[6], e[10]));
        }, out val);

        /// <summary>Another stream's values as one nested value.</summary>
        public bool PutStream(McStream val) => val != null && Put(TagType.SubStream, w => { byte[] d = val.ToByteArray(); w.Write(d.Length); w.Write(d); });
        public bool GetStream(out McStream val) => Get(TagType.SubStream, r => FromRawData(r.ReadBytes(r.ReadInt32())), out val);
    }
}

namespace Pelvira.Geometry
{
    public partial class Line3d
    {
        /// <summary>The X axis.</summary>
        public Line3d() : this(new Point3d(0, 0, 0), new Point3d(1, 0, 0)) { }
    }

    public partial class EntityGeometry
    {
        /// <summary>The geometry of a curve: it holds the curve (AsCurve gives it back).</summary>
        public unsafe EntityGeometry(Curve3d curve) : this(NativeHeap.New<McsEntityGeometry>(), true) { Module1.SetCurve(m_pUmObj, curve); }
        public System.Drawing.Color Color { get; set; }
    }

    public sealed partial class BoundBlock
    {
        public Point3d Center => BasePoint + (GetMaximumPoint() - BasePoint) * 0.5;
    }
}
