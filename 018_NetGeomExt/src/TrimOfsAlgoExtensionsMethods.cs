using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Geometry;

namespace NetGeomExt
{
    /// <summary>
    /// Вспомогательные методы для алгоритма 
    /// усечения/удлинения/оффсета кривых и полилиний.
    /// </summary>
    public static class TrimOfsAlgoExtensionsMethods
    {
        /// <summary>
        /// Вычислить средний параметр интервала. 
        /// Происходит интерполяция значения 
        /// [нижний параметр; верхний параметр] 
        /// по линейному закону.
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        internal static double GetMiddleParameter(this Interval interval)
        {
            // Linear midpoint of the interval: for [2; 6] this gives 2 + 4 * 0.5 = 4. Works for
            // any order of Lower and Upper.
            return interval.Lower + (interval.Upper - interval.Lower) * 0.5;
        }

        /// <summary>
        /// Содержит ли линейный сегмент <paramref name="seg"/> другой линейный сегмент
        /// <paramref name="other"/> используя определенную точность 
        /// <paramref name="tol"/>. Другими словами - содержит ли 
        /// линейный сегмент <paramref name="seg"/> часть сегмента 
        /// <paramref name="other"/>.
        /// </summary>
        /// <param name="seg"></param>
        /// <param name="other"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool TolerancedOverlap(this LineSeg3d seg, LineSeg3d other, Tolerance tol)
        {
            // Segments that are not colinear can share at most one point, so they never count as
            // overlapping here.
            if (!seg.IsColinearTo(other))
                return false;
            // Both ends of the other segment are expressed as parameters on this segment, so the
            // tests below compare plain numbers on one axis.
            double selfOtherStart = seg.ParamOf(other.StartPoint, tol);
            double selfOtherEnd = seg.ParamOf(other.EndPoint, tol);
            Interval selfInter = seg.GetInterval();
            double otherLower, otherUpper;
            // The other segment may run in the opposite direction, so its parameters are sorted
            // into a lower and an upper bound before building an interval.
            if (selfOtherStart < selfOtherEnd)
            {
                otherLower = selfOtherStart;
                otherUpper = selfOtherEnd;
            }
            else
            {
                otherLower = selfOtherEnd;
                otherUpper = selfOtherStart;
            }
            Interval otherInter = new Interval(otherLower, otherUpper, 0d);
            // The own interval is shrunk by EqualPoint at both ends, so segments that only touch
            // end to end do not count as overlapping. For [0; 10] and EqualPoint 0.001 the checked
            // range is [0.001; 9.999].
            selfInter.Set(selfInter.Lower + tol.EqualPoint,
                          selfInter.Upper - tol.EqualPoint);

            // One end of the other segment lies strictly inside this segment.
            if (selfInter.Contains(selfOtherStart) || selfInter.Contains(selfOtherEnd))
                return true;
            // Covers the case where neither end falls inside, but one segment spans the whole of
            // the other.
            if (selfInter.Contains(otherInter) || otherInter.Contains(selfInter))
                return true;
            return false;
        }

        /// <summary>
        /// Находится ли точка <paramref name="point"/> в пределах 
        /// точности <paramref name="tol"/> вблизи начальной или конечной 
        /// точки полилинии <paramref name="pline"/>. 
        /// </summary>
        /// <param name="pline"></param>
        /// <param name="point"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool IsPointCloseToPolylinePoints(this Polyline3d pline, Point3d point, Tolerance tol)
        {
            // The comparison is strict, so a point exactly EqualPoint away is not treated as
            // close.
            if (point.DistanceTo(pline.Points.FirstPoint) < tol.EqualPoint)
                return true;
            if (point.DistanceTo(pline.Points.LastPoint) < tol.EqualPoint)
                return true;
            return false;
        }

        /// <summary>
        /// Создать полилинии, которые ведут себя так же 
        /// как переданные кривые <paramref name="curvesList"/>.
        /// </summary>
        /// <param name="curvesList"></param>
        /// <returns></returns>
        public static List<Polyline3d> ToPolylines(this IEnumerable<Curve3d> curvesList)
        {
            // Each curve becomes its own polyline, so the result has one polyline per input curve,
            // in input order; empty input gives an empty list.
            List<Polyline3d> plines = new List<Polyline3d>();
            foreach (Curve3d it in curvesList)
            {
                plines.Add(new Polyline3d(it));
            }
            return plines;
        }

        /// <summary>
        /// Unlike ToPolylines, this joins all curves into a single polyline in input order.
        /// </summary>
        private static Polyline3d ToPolyline(this IEnumerable<Curve3d> curvesList)
        {
            Polyline3d pl = new Polyline3d();
            foreach (Curve3d it in curvesList)
            {
                pl.AddGeometry(it);
            }
            return pl;
        }

        /// <summary>
        /// Получить неусеченную проекцию кривой в плоскости 
        /// <paramref name="planeNormal"/> на расстоянии <paramref name="distance"/>.
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="distance"></param>
        /// <param name="planeNormal"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static Curve3d GetUntrimmedOffset(this Curve3d curve, double distance, Vector3d planeNormal, Tolerance tol)
        {
            // Extend (INF_LINE_EXT) extends the offset pieces with straight lines, so the first piece is
            // the offset without trimming.
            var projections = curve.GetTrimmedOffset(distance, planeNormal, GeOffsetCrvExtType.Extend, tol);
            // Returns null when the offset yields nothing, so callers must check for null.
            if (projections != null && projections.Count > 0)
                return projections[0];
            return null;
        }

        /// <summary>
        /// Получить неусеченную проекцию дуги 
        /// на расстоянии <paramref name="distance"/>.
        /// </summary>
        /// <param name="circArc"></param>
        /// <param name="distance"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static CircArc3d GetUntrimmedOffset(this CircArc3d circArc, double distance, Tolerance tol)
        {
            Point3d center = circArc.Center;
            Vector3d startNormal = (circArc.StartPoint - center).GetNormal();
            Vector3d endNormal = (circArc.EndPoint - center).GetNormal();
            // The arc normal's Z sign picks the offset side: with Normal.Z = 1, radius 10 and
            // distance 2 the new radius is 8; with Z = -1 it is 12.
            distance = circArc.Radius - (distance * circArc.Normal.Z);
            // The bulge is the tangent of a quarter of the swept angle. For a half circle (angle
            // pi) this gives tan(pi/4) = 1.
            double bulge = Math.Tan(startNormal.GetAngleTo(endNormal, circArc.Normal) / 4 );
            // The new end points lie on the same radial directions as the old ones, so the offset
            // arc keeps the centre and the swept angle.
            CircArc3d res = CircArc3d.MakeArcWithBulge(center + startNormal * distance,
                                                       center + endNormal * distance,
                                                       circArc.Normal,
                                                       bulge,
                                                       tol);
            return res;
        }

        /// <summary>
        /// Пересекаются ли кривые <paramref name="curve1"/> и <paramref name="curve2"/> 
        /// на расстоянии определяемой точности или нет.
        /// </summary>
        /// <param name="curve1"></param>
        /// <param name="curve2"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool IntersectsWith(this Curve3d curve1, Curve3d curve2, Tolerance tol)
        {
            // This is a distance test, so curves that come within EqualPoint of each other count
            // as intersecting even if they never cross.
            return curve1.DistanceTo(curve2) < tol.EqualPoint;
        }

        /// <summary>
        /// Если кривые пересекают друг друга в определенной точности,
        /// то записать в переменную <paramref name="points"/> список с результатами
        /// пересечения и вернуть true. Иначе вернуть false.
        /// </summary>
        /// <param name="curve1"></param>
        /// <param name="curve2"></param>
        /// <param name="points"></param>
        /// <param name="planeNormal"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool IntersectsWith(this Curve3d curve1, Curve3d curve2, out List<Point3dOnCurve> points,
                                          Vector3d planeNormal, Tolerance tol)
        {
            CurveCurveInt3d curveIntersections = new CurveCurveInt3d(curve1, curve2, planeNormal, tol);
            int pointsCount = curveIntersections.NumIntPoints;
            // points is null, not empty, when false is returned.
            points = null;
            if (pointsCount == 0)
                return false;

            points = new List<Point3dOnCurve>();
            for(int i = 0; i < pointsCount; i++)
            {
                // Only the points as seen on curve1 are collected, so their parameters refer to
                // curve1.
                points.Add(curveIntersections.GetPointOnCurve1(i));
            }
            return true;
        }

        /// <summary>
        /// Содержит ли полилиния <paramref name="pl1"/> хотя бы одну 
        /// граничную точку полилинии <paramref name="pline"/>.
        /// </summary>
        /// <param name="pl1"></param>
        /// <param name="pline"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool IsPolylinePointsIn(this Polyline3d pl1, Polyline3d pline, Tolerance tol)
        {
            return pl1.IsIn(pline.Points.FirstPoint) || pl1.IsIn(pline.Points.LastPoint);
        }

        /// <summary>
        /// Равны ли начальные и конечные точки кривых 
        /// в пределах точности <paramref name="tol"/> 
        /// либо совпадают ли они в обратном порядке 
        /// (начало одной с концом другой).
        /// </summary>
        /// <param name="curve1"></param>
        /// <param name="curve2"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public static bool IsCurvePointsEquals(this Curve3d curve1, Curve3d curve2, Tolerance tol)
        {
            // When a curve has no start or end point, the default point stays in its place and is
            // still compared.
            Point3d cu1StartPt = default(Point3d), cu1EndPt = default(Point3d),
                    cu2StartPt = default(Point3d), cu2EndPt = default(Point3d);
            curve1.HasStartPoint(ref cu1StartPt);
            curve1.HasEndPoint(ref cu1EndPt);
            curve2.HasStartPoint(ref cu2StartPt);
            curve2.HasEndPoint(ref cu2EndPt);
            // First check same direction: start to start and end to end.
            if (cu1StartPt.DistanceTo(cu2StartPt) < tol.EqualPoint &&
                cu1EndPt.DistanceTo(cu2EndPt) < tol.EqualPoint)
                return true;
            // Then check reversed direction: start to end and end to start.
            if (cu1StartPt.DistanceTo(cu2EndPt) < tol.EqualPoint &&
                cu1EndPt.DistanceTo(cu2StartPt) < tol.EqualPoint)
                return true;
            return false;
        }
    }
}
