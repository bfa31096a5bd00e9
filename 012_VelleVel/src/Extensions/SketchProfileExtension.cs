/*
 * Extension methods that turn a SketchProfile's curves into geometry-kernel objects and query the
 * profile. GetPolylines is the shared source: GetMbContours, GetPrimitiveCurves and GetDataPoints
 * all start from its list. ConvertCurveToContour projects each curve onto the profile's placement
 * to make a contour, and GetMbContours swaps contours that IsCircle accepts for a single
 * full-circle arc. Null handling differs per method: some throw ArgumentNullException, while
 * others return null, an empty list or do nothing.
 */
using Pelvira;
using Pelvira.Algorithm;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.FieldBaseData;
using Pelvira.FieldExplorer;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Symbols;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.Extensions
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    static class SketchProfileExtension
    {
        /// <summary>
        /// The parent sketch's planar entity is cleared only when the profile has a host solid and
        /// that host is not IdCreatingSolid. With no host, or with the same host, it stays.
        /// </summary>
        public static void ResetSketchPlanarEntityID(this SketchProfile profile, McObjectId IdCreatingSolid)
        {
            if (profile == null)
                throw new ArgumentNullException(Util.GetNameOf(() => profile));

            if (!profile.HostSolidID.IsNull && profile.HostSolidID != IdCreatingSolid)
                profile.ParentSketch.PlanarEntityID = McObjectId.Null;
        }

        public static void HideNow(this SketchProfile profile)
        {
            if (profile == null)
                return;
            // HideNow writes 0 and ShowNow writes 1, each followed by Update so the entity takes
            // the new value.
            profile.DbEntity.Visibility = 0;
            profile.DbEntity.Update();
        }

        public static void ShowNow(this SketchProfile profile)
        {
            if (profile == null)
                return;
            profile.DbEntity.Visibility = 1;
            profile.DbEntity.Update();
        }

        /// <summary>
        /// Succeeds only for a profile curve made of exactly one line segment. A missing curve,
        /// several segments or a non-line segment logs an error and gives null; a polyline of two
        /// lines, for example, returns null.
        /// </summary>
        public static MbCurve3D AsLineC3D(this SketchProfile sketchProfile)
        {
            if (sketchProfile == null)
                return null;

            var pol = sketchProfile.GetCurve(false);

            if (pol == null || pol.Segments.Count != 1 || !pol.Segments.IsOnlyLines())
            {
                Logger.LogError("Кривая в эскизном профиле не прямолинейна.");
                return null;
            }

            return SmUtils.Curve3dFromNativePtr(pol.To3dModelerCurve());
        }

        public static MbLineSegment3D AsLineC3D(this SketchProfile profile, double offSet)
        {
            var curveC3D = AsLineC3D(profile);

            if (curveC3D == null)
                return null;

            // The line is projected onto the profile's own placement, offset in that plane by
            // offSet, then placed back in 3D with the same placement. A null base curve, which
            // includes the case of a null profile, returns null before the placement is read.
            var projection = curveC3D.GetProjection(profile.GetPlacementC3d(), BelneNor.Math.DefaultMathVersion());
            var result = new MbLineSegment3D((MbLineSegment)projection.Offset(offSet), profile.GetPlacementC3d());

            return result;
        }

        /// <summary>
        /// Возвращает контуры PathLine эскизного профиля
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static MbContour_RPArray GetMbContours(this SketchProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException(Util.GetNameOf(() => profile));

            var contours = new MbContour_RPArray();

            // One contour is produced per polyline, in GetPolylines order.
            var polylines = GetPolylines(profile);

            foreach (var polyline in polylines)
            {
                MbPlacement3D globalPlane = profile.GetPlacementC3d();
                var contour = ConvertCurveToContour(polyline, globalPlane);

                // A two-segment contour that IsCircle accepts is rebuilt as one full circle, using
                // the first arc's centre and the contour's radius.
                if (IsCircle(contour))
                {
                    var curve = (MbArc)contour.GetSegment(0);
                    var centre = curve.GetCentre();
                    var radius = contour.GetRadius();
                    contour = new MbContour(new MbArc(centre, radius), true);
                }

                contours.Add(contour);

            }
            return contours;
        }

        /// <summary>
        /// Возвращает внешние контуры замкнутых фигур профиля эскиза (после пересечения всех линий между собой)
        /// </summary>
        /// <param name="profile">Исходный эскиз</param>
        /// <returns></returns>
        public static MbContour_RPArray GetCloseContoursC3D(this SketchProfile profile)
        {
            var contours = new MbContour_RPArray();
            // Only the External loop of each contour is used. Curves that fail to convert are left
            // out, so the result can be shorter than the contour list.
            var polylines = profile.GetContours(false).Select(x => x.External);

            foreach (var polyline in polylines)
            {
                MbPlacement3D globalPlane = profile.GetPlacementC3d();
                var contour = ConvertCurveToContour(polyline, globalPlane);
                if (contour != null)
                    contours.Add(contour);
            }

            return contours;
        }

        /// <summary>
        /// Получение полилиний эскизного профиля
        /// </summary>
        public static List<Polyline3d> GetPolylines(this SketchProfile profile)
        {
            List<Polyline3d> curves3d = new List<Polyline3d>();

            if (profile == null)
                return curves3d;
            // Area and Contour profiles contribute every loop of every contour, and Curve profiles
            // their single curve. Any other type yields an empty list, as does a null profile.
            if (profile.ProfileGeomType == SketchProfile.GeomType.Area || profile.ProfileGeomType == SketchProfile.GeomType.Contour)
                profile.GetContours(false).ForEach(locLoops => curves3d.AddRange(locLoops.GetAllContours()));
            else if (profile.ProfileGeomType == SketchProfile.GeomType.Curve)
                curves3d.Add(profile.GetCurve(false));
            return curves3d;
        }

        /// <summary>
        /// Получение примитивных объектов эскизного профиля
        /// </summary>
        public static List<Curve3d> GetPrimitiveCurves(this SketchProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException(Util.GetNameOf(() => profile));

            var polylines = GetPolylines(profile);
            // Each polyline is exploded into its primitive curves, and the results are flattened
            // into one list in polyline order.
            var primitiveCurves = polylines.SelectMany(x => x.Explode()).ToList();

            return primitiveCurves;
        }

        /// <summary>
        /// Возвращает точки эскизного профиля
        /// </summary>
        public static Dictionary<MbCartPoint3D, long> GetDataPoints(this SketchProfile profile)
        {
            var polylines = profile.GetPolylines();

            Dictionary<MbCartPoint3D, long> points = new Dictionary<MbCartPoint3D, long>();

            foreach (var polyline in polylines)
            {
                for (int i = 0; i < polyline.Vertices.Count; i++)
                {
                    Point3d nodePoint3D;
                    long iData;

                    nodePoint3D = polyline.Vertices[i].Point;
                    MbCartPoint3D point = new MbCartPoint3D(nodePoint3D.X, nodePoint3D.Y, nodePoint3D.Z);

                    // A vertex is kept only if no stored point lies within Service.dTol3d of it.
                    // So two vertices within tolerance of each other produce one entry, holding
                    // the persistent data of the first one met.
                    if (points.Keys.Where(x => x.IsSame(point, Service.dTol3d)).Count() <= 0)
                    {
                        iData = polyline.Vertices.GetVertexPersistentData((uint)i);
                        points.Add(point, iData);
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Returns limit points 1 and 2 of the converted profile curve, in that order. A null
        /// profile, curve or conversion gives an empty list.
        /// </summary>
        public static List<MbCartPoint3D> GetLimitPoints(this SketchProfile profile)
        {
            var result = new List<MbCartPoint3D>();

            if (profile == null)
                return result;

            var polyline = profile.GetCurve(false);

            if (polyline == null)
                return result;

            var c3d = SmUtils.Curve3dFromNativePtr(polyline.To3dModelerCurve());

            if (c3d == null)
                return result;

            result.Add(c3d.GetLimitPoint(1));
            result.Add(c3d.GetLimitPoint(2));

            return result;
        }

        /// <summary>
        /// Возвращает пересечение эскизного профиля и родительской грани.
        /// Метод не проверяет параметричность эскиза.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static MbFace GetFaceUnderSketch(this SketchProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException(Util.GetNameOf(() => profile));

            // Throws when the sketch has no planar entity, and also when the ID does not convert
            // to a face or converts to an empty wrapper.
            if (profile.ParentSketch.PlanarEntityID.IsNull)
                throw new Exception("PlanarEntityID is null");

            var face = profile.ParentSketch.PlanarEntityID.ConvertToC3D<MbFace>();
            if (face == null || face.IsEmptyWrapper)
                throw new Exception("Не удалось получить грань под эскизом");
            return face;
        }

        public static double GetThicknessMetalUnderProfile(this SketchProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException(Util.GetNameOf(() => profile));

            var face = profile.ParentSketch.PlanarEntityID.ConvertToC3D<MbFace>();
            // A face that does not convert gives 0 instead of an exception. Otherwise the
            // thickness comes from GetThicknessMetalUnderFace.
            if (face == null)
                return 0;
            return face.GetThicknessMetalUnderFace();
        }

        /// <summary>
        /// Returns null for a null curve or placement. Otherwise it converts the curve to a kernel
        /// 3D curve, projects it onto the placement, and builds a contour from that one projected
        /// curve.
        /// </summary>
        private static MbContour ConvertCurveToContour(Curve3d curve, MbPlacement3D placement3D)
        {
            if (curve == null || placement3D == null)
                return null;

            var mbCurve3d = SmUtils.Curve3dFromNativePtr(curve.To3dModelerCurve());
            var mbCurve = mbCurve3d.GetProjection(placement3D, BelneNor.Math.DefaultMathVersion());

            var contour = new MbContour(mbCurve, false);

            return contour;
        }

        /// <summary>
        /// Accepts only two segments with equal non-zero radii, shared end points, and midpoints as
        /// far apart as the chord; two half-circles satisfy all of these. With radius 5, halves
        /// from 0° to 180° and 180° to 360° have a chord of 10 and midpoints 10 apart, so the
        /// result is true. Arcs of 90° and 270° have a chord of about 7.07 but midpoints 10 apart,
        /// so the result is false.
        /// </summary>
        private static bool IsCircle(MbContour contour)
        {
            var SEG0 = 0;
            var SEG1 = 1;

            if (contour.segmentsCount != 2)
                return false;

            // Если два сегмента образуют окружность, их радиусы должны быть равны
            MbCurve curve0 = contour.GetSegment((uint)SEG0);
            var radius0 = curve0.GetRadius();

            MbCurve curve1 = contour.GetSegment((uint)SEG1);
            var radius1 = curve1.GetRadius();

            if (radius0 == 0 || radius1 == 0 || Util.FNE(radius0, radius1))
                return false;

            // Начальные и конечные точки сегментов должны попарно совпадать
            MbCartPoint endPoint1 = new MbCartPoint();
            curve0.GetEndPoint(endPoint1);
            MbCartPoint startPoint1 = new MbCartPoint();
            curve0.GetStartPoint(startPoint1);
            MbCartPoint endPoint2 = new MbCartPoint();
            curve1.GetEndPoint(endPoint2);
            MbCartPoint startPoint2 = new MbCartPoint();
            curve1.GetStartPoint(startPoint2);
            // Either end of curve0 may match either end of curve1, so the second arc passes in
            // both orientations.
            if (endPoint1 != endPoint2 && endPoint1 != startPoint2)
                return false;

            if (startPoint1 != endPoint2 && startPoint1 != startPoint2)
                return false;

            // Расстояния должны быть равны
            MbCartPoint middlePoint1 = new MbCartPoint();
            curve0.GetMiddlePoint(middlePoint1);
            MbCartPoint middlePoint2 = new MbCartPoint();
            curve1.GetMiddlePoint(middlePoint2);

            var middlePointsDistance = middlePoint1.DistanceToPoint(middlePoint2);
            var chordLength = endPoint1.DistanceToPoint(startPoint1);

            if (Util.FNE(middlePointsDistance, chordLength))
                return false;

            return true;
        }
    }

}
