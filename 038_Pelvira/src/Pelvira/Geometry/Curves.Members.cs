using System;
using System.Runtime.Serialization;

namespace Pelvira.Geometry
{
    // Members of the geometry wrappers that their own files call and the first commit lacks: the
    // segment and arc values (kept in the kernel's structs, as Line3d's), the copy constructors that
    // Clone uses, the releases that Dispose runs and the full overloads the short ones hand on to.

    public partial class GeEntity3d
    {
        /// <summary>Deserialization of an entity of kind currId: the subclass restores its native object.</summary>
        internal GeEntity3d(SerializationInfo info, StreamingContext context, GeEntityId currId) : this(info, context)
        {
        }

        /// <summary>Frees the native object this wrapper owns; a second call does nothing.</summary>
        private unsafe void iyk()
        {
            if (m_bAutoDelete == GeEntityDelFlag.kOwnIt && m_pUmObj != null)
                Module1.delete(m_pUmObj, 0);
            m_pUmObj = null;
        }
    }

    public partial class Interval
    {
        private unsafe void iye()
        {
            if (m_pUmObj != null)
                Module1.delete(m_pUmObj, (ulong)sizeof(McGeInterval));
            m_pUmObj = null;
        }
    }

    public partial class GeomKnotVector
    {
        /// <summary>Copies this vector into the native block dest and returns it.</summary>
        internal unsafe McGeKnotVector* op_Implicit(McGeKnotVector* dest)
        {
            if (m_pUmObj != null)
                *dest = *m_pUmObj;
            return dest;
        }
    }

    public partial class Curve3d
    {
        /// <summary>Wraps a native curve in the wrapper of its kind; null for a null curve or an unknown kind.</summary>
        internal static unsafe Curve3d convertFromNativeCurve(McGeCurve3d* crv, GeEntityDelFlag atDel)
        {
            if (crv == null)
                return null;
            return CreateFromNative(NativeMethods.McGeEntity3d_type((McGeEntity3d*)crv), crv, atDel) as Curve3d;
        }

        /// <summary>
        /// Same geometry within tol; with bCheckReversedCase a curve run the other way also matches.
        /// nSamples is the count of points the kernel compares (-1: its own choice).
        /// </summary>
        public bool IsEqualGeometry(Curve3d OtherCurve, Tolerance tol, bool bCheckReversedCase, int nSamples)
        {
            if ((object)OtherCurve == null)
                return false;
            if (IsEqualTo(OtherCurve, tol))
                return true;
            return bCheckReversedCase && this is LineSeg3d a && OtherCurve is LineSeg3d b &&
                a.StartPoint.IsEqualTo(b.EndPoint, tol) && a.EndPoint.IsEqualTo(b.StartPoint, tol);
        }
    }

    public partial class LineSeg3d
    {
        public unsafe LineSeg3d() : this(NativeHeap.New<McGeLineSeg3d>(), GeEntityDelFlag.kOwnIt)
        {
        }

        public unsafe LineSeg3d(Point3d start, Point3d end) : this()
        {
            Seg->start.Set(start.X, start.Y, start.Z);
            Seg->end.Set(end.X, end.Y, end.Z);
        }

        unsafe McGeLineSeg3d* Seg => (McGeLineSeg3d*)m_pUmObj;

        public unsafe Point3d StartPoint => new Point3d(&Seg->start);

        public unsafe Point3d EndPoint => new Point3d(&Seg->end);

        public double Length => StartPoint.DistanceTo(EndPoint);

        public override unsafe object TransformBy(Matrix3d tfm)
        {
            Point3d s = StartPoint.TransformBy(tfm), e = EndPoint.TransformBy(tfm);
            Seg->start.Set(s.X, s.Y, s.Z);
            Seg->end.Set(e.X, e.Y, e.Z);
            return this;
        }

        public override bool IsEqualTo(object obj, Tolerance tol) =>
            obj is LineSeg3d o && StartPoint.IsEqualTo(o.StartPoint, tol) && EndPoint.IsEqualTo(o.EndPoint, tol);
    }

    public partial class CircArc3d
    {
        /// <summary>Wraps a copy of the native arc.</summary>
        internal unsafe CircArc3d(McGeCircArc3d* src) : this(NativeHeap.Copy(src), GeEntityDelFlag.kOwnIt)
        {
        }

        /// <summary>
        /// The arc around center in the plane of normal, from startAng to endAng, angles measured
        /// from refVec towards normal x refVec.
        /// </summary>
        public unsafe CircArc3d(Point3d center, Vector3d normal, Vector3d refVec, double radius, double startAng, double endAng)
            : this(NativeHeap.New<McGeCircArc3d>(), GeEntityDelFlag.kOwnIt)
        {
            Set(center, normal.GetNormal(), refVec.GetNormal(), radius);
            Arc->startAng = startAng;
            Arc->endAng = endAng;
        }

        unsafe McGeCircArc3d* Arc => (McGeCircArc3d*)m_pUmObj;

        unsafe void Set(Point3d c, Vector3d n, Vector3d r, double radius)
        {
            Arc->center.Set(c.X, c.Y, c.Z);
            Arc->normal.Set(n.X, n.Y, n.Z);
            Arc->refVec.Set(r.X, r.Y, r.Z);
            Arc->radius = radius;
        }

        public unsafe Point3d Center => new Point3d(&Arc->center);
        public unsafe Vector3d Normal => new Vector3d(&Arc->normal);
        public unsafe Vector3d RefVector => new Vector3d(&Arc->refVec);
        public unsafe double Radius => Arc->radius;
        public unsafe double StartAng => Arc->startAng;
        public unsafe double EndAng => Arc->endAng;

        /// <summary>The point at the angle from the reference vector.</summary>
        public Point3d PointAt(double angle) =>
            Center + (RefVector * Math.Cos(angle) + Normal.CrossProduct(RefVector) * Math.Sin(angle)) * Radius;

        public Point3d StartPoint => PointAt(StartAng);
        public Point3d EndPoint => PointAt(EndAng);
        public double Length => Radius * Math.Abs(EndAng - StartAng);

        /// <summary>Moves the centre and turns the plane; the radius scales with the matrix.</summary>
        public override object TransformBy(Matrix3d tfm)
        {
            Vector3d r = RefVector.TransformBy(tfm);
            Set(Center.TransformBy(tfm), Normal.TransformBy(tfm).GetNormal(), r.GetNormal(), Radius * r.Length);
            return this;
        }
    }

    public partial class EllipArc3d
    {
        unsafe McGeEllipArc3d* Ell => (McGeEllipArc3d*)m_pUmObj;

        public unsafe Point3d Center => new Point3d(&Ell->center);
        public unsafe Vector3d MajorAxis => new Vector3d(&Ell->majorAxis);
        public unsafe Vector3d MinorAxis => new Vector3d(&Ell->minorAxis);
        public unsafe double MajorRadius => Ell->majorRadius;
        public unsafe double MinorRadius => Ell->minorRadius;
        public unsafe double StartAng => Ell->startAng;
        public unsafe double EndAng => Ell->endAng;
    }

    public partial class Point3dOnCurve
    {
        /// <summary>A point on the curve, at its start parameter.</summary>
        public unsafe Point3dOnCurve(Curve3d crv)
            : this(NativeMethods.McGePointOnCurve3d_new(crv == null ? null : (McGeCurve3d*)crv.m_pUmObj), GeEntityDelFlag.kOwnIt)
        {
        }
    }

    public partial class OffsetCurve3d
    {
        /// <summary>Takes a copy of the native offset curve; its base curve stays the kernel's.</summary>
        private unsafe void initFromNative(McGeOffsetCurve3d* src)
        {
            m_pUmObj = NativeHeap.Copy(src);
            m_pSrcNativeCurve = null;
        }

        private unsafe void Dispose2()
        {
            m_pSrcNativeCurve = null;
        }
    }

    public partial class Cone
    {
        internal unsafe Cone(Cone src) : this(NativeHeap.Copy((mcsCone*)src.m_pUmObj), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Cylinder
    {
        internal unsafe Cylinder(Cylinder src) : this(NativeHeap.Copy((mcsCylinder*)src.m_pUmObj), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Torus
    {
        internal unsafe Torus(Torus src) : this(NativeHeap.Copy((mcsTorus*)src.m_pUmObj), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Arrow
    {
        internal unsafe Arrow(Arrow src) : this(NativeHeap.Copy((mcsArrow*)src.m_pUmObj), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Triangle
    {
        internal unsafe Triangle(Triangle src) : this(NativeHeap.Copy((mcsTriangle*)src.m_pUmObj), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class RepeatedShape
    {
        internal unsafe RepeatedShape(RepeatedShape src) : this(NativeHeap.Copy((mcsRepeatedShape*)src.m_pUmObj), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Hatch
    {
        internal unsafe Hatch(mcsHatch* src) : this(NativeHeap.Copy(src), GeEntityDelFlag.kOwnIt) { }

        public string ToString(IFormatProvider provider) => string.Format(provider, "{0}", GetType());
    }

    public partial class EntityGeometry
    {
        internal unsafe EntityGeometry(McsEntityGeometry* src) : this(NativeHeap.Copy(src), true) { }

        /// <summary>The path of the repeated shape.</summary>
        internal unsafe EntityGeometry(RepeatedShape shape) : this(MCRING_PINVOKE.GeRepeatedShape_GetPath(shape), true) { }

        public unsafe double DistanceTo(Point3d pnt, bool b3d) => Module1.EntityGeometry_distanceTo(m_pUmObj, pnt, b3d);
    }

    public partial class Image3d
    {
        /// <summary>Frees the native image this wrapper owns; a second call does nothing.</summary>
        private unsafe void ReleaseNative()
        {
            if (m_bDelNativeImg && m_pNative3dImg != null)
                Module1.delete(m_pNative3dImg, 0);
            m_pNative3dImg = null;
        }
    }

    public sealed partial class BoundBlock
    {
        public unsafe BoundBlock()
        {
            m_pboundBlock = NativeHeap.New<mcsBoundBlock>();
        }

        public unsafe BoundBlock(BoundBlock src)
        {
            m_pboundBlock = src == null ? NativeHeap.New<mcsBoundBlock>() : NativeHeap.Copy(src.m_pboundBlock);
        }

        public Point3d GetMinimumPoint() => BasePoint;

        /// <summary>The corner opposite the base point, along the three directions by the sizes.</summary>
        public Point3d GetMaximumPoint() => BasePoint + Direction1 * SizeByX + Direction2 * SizeByY + Direction3 * SizeByZ;
    }
}
