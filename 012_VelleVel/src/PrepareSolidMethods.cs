/*
 * Cuts a relief hole into a sheet-metal solid along a bend line and fills in the reference keys of
 * the resulting topology. CreateHoleInSolid gathers the edges of the faces that hold the bend
 * line. The nested HoleContourManager turns the bend's end points and those edges into up to two
 * closed 2D contours in the sketch profile's placement, and the contours go to
 * ActionSheet.SheetSolidHole with a swept thickness on one side only. After the cut, the code
 * keeps the detached part that still carries the bend line and runs HoleRKAlgorithm over the
 * contours and their corner points. HoleContourManager does all its work in its constructor: it
 * derives four points on the bend line and a direction across the bend, casts rays from the points
 * onto the edges, picks the crossings and closes each contour with edges projected into the
 * profile plane.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using Math = System.Math;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Holds only static members, so no state is kept between calls; each call builds its own
    /// HoleContourManager.
    /// </summary>
    public class PrepareSolidMethods
    {
        /// <summary>
        /// Returns r1354_ObjectMissing before any modelling when no face of currentSolid holds
        /// lineBend or those faces have no edges. Otherwise it returns the result of
        /// SheetSolidHole, and resultSolid only carries the cut solid on rt_Success. width becomes
        /// the clearance that pushes the outer corners away from the bend ends, and depth plus
        /// offset is how far the contour reaches across the bend.
        /// </summary>
        public static MbResultType CreateHoleInSolid(MbSolid currentSolid, ref MbSolid resultSolid, SketchProfile profile, MbCurve3D lineBend, double width, double depth, double offset, double thicknessMetal, bool includeBendWidth, bool isSide)
        {
            ICollection<MbFace> innerFaces = GetFacesFromSolid(currentSolid, lineBend);
            if (innerFaces.Count == 0)
                return MbResultType.r1354_ObjectMissing;

            // Neighbouring faces share edges, so edges are deduplicated by native pointer; a
            // shared edge would otherwise yield its ray hits twice, and its group in
            // GetPrepareCrossEdge would exceed four records.
            List<MbCurveEdge> innerEdges = innerFaces.SelectMany(n => n.GetAllEdges()).DistinctBy(n => n.MPtr).ToList();
            if (innerEdges.Count == 0)
                return MbResultType.r1354_ObjectMissing;
            // Index 0 and 1 are the two limiting points of the bend; isSide swaps which one
            // becomes the manager's start (m_p2) and which its end (m_p3), and it also sets the
            // manager's reverse flag.
            List<MbCartPoint3D> lineBendLimitPoints = lineBend.GetLimitingPoints().ToList();
            HoleContourManager holeContourManager = null;
            if (isSide)
                holeContourManager = new HoleContourManager(profile, lineBendLimitPoints[1], lineBendLimitPoints[0], width, depth + offset, innerEdges, includeBendWidth, isSide);
            else
                holeContourManager = new HoleContourManager(profile, lineBendLimitPoints[0], lineBendLimitPoints[1], width, depth + offset, innerEdges, includeBendWidth, isSide);

            // Side1 is zero and side2 is the metal thickness, so the hole is swept through the
            // sheet toward one side of the profile plane only.
            MbSheetMetalValues sheetMetalPars = new MbSheetMetalValues();
            sheetMetalPars.side2 = new MbSweptSide(thicknessMetal);
            sheetMetalPars.side1 = new MbSweptSide(0);
            
            // The placement passed here is the same one HoleContourManager projected into, so the
            // 2D contours line up with the solid.
            MbResultType res = ActionSheet.SheetSolidHole(currentSolid, MbeCopyMode.mcCopyKeepTag, profile.GetPlacementC3d(), holeContourManager.m_contours, sheetMetalPars, 
                true, new MbSNameMaker_RPArray() { new MbSNameMaker() }, ref resultSolid);

            if (res != MbResultType.rt_Success)
                return res;

            //Отсоединяем часть призмы                
            ICollection<MbSolid> parts = new List<MbSolid>();
            // DetachParts splits resultSolid into its separate pieces, and the first piece that
            // still has a face holding lineBend replaces resultSolid; if no piece qualifies,
            // resultSolid stays as SheetSolidHole left it.
            ActionSolid.DetachParts(resultSolid, parts, true, new MbSNameMaker());
            foreach (var part in parts)
            {
                var faces = GetFacesFromSolid(part, lineBend);
                if (faces.Count != 0)
                {
                    resultSolid = part;
                    break;
                } 
            }
            // Items are sampled before HoleRKAlgorithm runs, so this list holds only topology that
            // had no reference key straight after the cut.
            ICollection<MbTopologyItem> items = new List<MbTopologyItem>();
            resultSolid.GetItems(items);
            items = items.Where(n => SmUtils.GetRefKeyFEV(n).IsNull).ToList();
            // The service is disposed right after Run, before the keys are read back below.
            using (HoleRKAlgorithm service = new HoleRKAlgorithm(resultSolid, profile, holeContourManager.m_contours, holeContourManager.m_contourPoints))
            {
                service.Run();
            }

            // For each item that started without a key, the key read now is extended with a 0 and
            // written back to the native item.
            foreach(var item in items)
            {
                Pelvira.RefKeyFEV rk = SmUtils.GetRefKeyFEV(item);
                rk.AppendData(0);
                rk.SetToNativeFEV(SmUtils.ToNativePtr(item.MPtr));
            }

            return res;
        }

        #region Helpful methods
        /// <summary>
        /// Keeps only the faces on which lineBend lies; an empty result means the bend is not on
        /// this solid, which both the initial check and the part selection rely on.
        /// </summary>
        private static List<MbFace> GetFacesFromSolid(MbSolid solid, MbCurve3D lineBend)
        {
            ICollection<MbFace> faces = new List<MbFace>();
            solid.GetFaces(faces);

            faces = faces.Where(x => x.IsLineOnFace(lineBend)).ToList();
            return faces.ToList();
        }

        /// <summary>
        /// Класс контроллирует вычисление профиля отверстия (создание контура отверстия)
        /// </summary>
        private class HoleContourManager
        {
            /// <summary>
            /// One ray hit: the edge struck, the corner index 0 to 3 of the ray's start point (m_p1
            /// to m_p4), the hit point and its distance from that start point. One edge can produce
            /// up to four of these.
            /// </summary>
            private class CrossEdgeInfo
            {
                public MbCurveEdge m_edge;
                public readonly Point3d m_point;
                public double m_distance;
                public int m_pointIndex;

                public CrossEdgeInfo(MbCurveEdge edge, int index, Point3d point, double distance)
                {
                    m_edge = edge;
                    m_point = point;
                    m_pointIndex = index;
                    m_distance = distance;
                }
            }

            #region Feilds

            private SketchProfile m_profile;
            
            /// <summary>
            /// Four points along the bend line in index order 0 to 3: m_p2 and m_p3 are the bend
            /// ends, m_p1 and m_p4 are copies shifted by the clearance. The corner indices in
            /// CrossEdgeInfo refer to this order.
            /// </summary>
            private MbCartPoint3D m_p1 = new MbCartPoint3D();
            private MbCartPoint3D m_p2 = new MbCartPoint3D();
            private MbCartPoint3D m_p3 = new MbCartPoint3D();
            private MbCartPoint3D m_p4 = new MbCartPoint3D();    

            /// <summary>
            /// m_vector is the bend's normal in the profile placement's u,v coordinates; m_vector3d
            /// is the same direction in model space and serves as the ray direction.
            /// </summary>
            private Pelvira.Geometry.Vector3d m_vector3d;
            private MbVector m_vector;
            private bool m_includeBendWidth;
            private double m_clearance;
            private double m_depth;
            private bool m_reverse;

            /// <summary>
            /// Results read by CreateHoleInSolid: up to two contours, and four corner points for
            /// each CreateContour call that gets past its input check, in an order that depends on
            /// m_reverse.
            /// </summary>
            public MbContour_RPArray m_contours = new MbContour_RPArray();
            public List<MbCartPoint> m_contourPoints = new List<MbCartPoint>();
            
            #endregion

            #region Constructor
            /// <summary>
            /// All work happens here. When any input is null or edges is empty, the constructor
            /// returns at once and both result lists stay empty.
            /// </summary>
            public HoleContourManager(SketchProfile profile, MbCartPoint3D startPoint, MbCartPoint3D endPoint, double clearance, double depth, List<MbCurveEdge> edges, bool includeBendWidth, bool reverse)
            {
                if (profile == null || startPoint == null || endPoint == null || edges == null || edges.Count == 0)
                    return;

                m_profile = profile;
                m_includeBendWidth = includeBendWidth;
                m_reverse = reverse;

                m_p2 = startPoint;
                m_p3 = endPoint;

                /// Точки перпендикулярные сгибу отдвигаем на расстояние зазора сгиба
                /// Участки, параллельные сгибу и ограниченные поределением вершин будут находиться на игибе
                m_p1 = new MbCartPoint3D(m_p2.x, m_p2.y, m_p2.z);
                // New points are built from coordinates, so the MoveAlongLine calls below shift
                // only m_p1 and m_p4 and leave the bend end points untouched.
                m_p4 = new MbCartPoint3D(m_p3.x, m_p3.y, m_p3.z);

                m_clearance = clearance;
                m_depth = depth;

                // m_p1 moves by minus the clearance on the line toward m_p3, and m_p4 by the same
                // amount on the line toward m_p2, so the two outer points are displaced
                // symmetrically by the clearance.
                m_p1.MoveAlongLine(m_p3, -m_clearance);
                m_p4.MoveAlongLine(m_p2, -m_clearance);

                // InitVectors needs m_p1 and m_p2 already set, because it takes the bend direction
                // from them. It must also run before ComputContours, which casts its rays along
                // m_vector3d.
                InitVectors();

                ComputContours(edges);
            }
            #endregion

            /// <summary>
            /// Метод вычисляет информацию о полных пересечениях всех рёбер и заполняет список информацией о вычисленных пересечениях.
            /// </summary>
            /// <param name="edges">Список рёбер для проверки пересечений</param>
            /// <returns>Список пересечений рёбер</returns>
            private List<CrossEdgeInfo> GetCrossEdgesInfo(List<MbCurveEdge> edges)
            {
                List<CrossEdgeInfo> crossEdges = new List<CrossEdgeInfo>();

                Point3d point1 = new Point3d(m_p1.x, m_p1.y, m_p1.z);
                Point3d point2 = new Point3d(m_p2.x, m_p2.y, m_p2.z);
                Point3d point3 = new Point3d(m_p3.x, m_p3.y, m_p3.z);
                Point3d point4 = new Point3d(m_p4.x, m_p4.y, m_p4.z);

                Point3d crossPoint = new Point3d();
                double distance = 0;

                // Each edge is tested against all four rays; for example, an edge running across
                // the bend beyond all four points yields four records with indices 0, 1, 2 and 3.
                foreach (var edge in edges)
                {
                    // Edges whose geometry is not a curve are skipped.
                    Curve3d curve = edge.GetEntityGeometry().AsCurve();
                    if (curve == null)
                        continue;

                    if (GetDistanceByVector(point1, curve, out crossPoint, out distance))
                        crossEdges.Add(new CrossEdgeInfo(edge, 0, crossPoint, distance));
                    if (GetDistanceByVector(point2, curve, out crossPoint, out distance))
                        crossEdges.Add(new CrossEdgeInfo(edge, 1, crossPoint, distance));
                    if (GetDistanceByVector(point3, curve, out crossPoint, out distance))
                        crossEdges.Add(new CrossEdgeInfo(edge, 2, crossPoint, distance));
                    if (GetDistanceByVector(point4, curve, out crossPoint, out distance))
                        crossEdges.Add(new CrossEdgeInfo(edge, 3, crossPoint, distance));
                }

                return crossEdges;
            }
            /// <summary>
            /// Метод возвращает список данных для ребер пересечения, если какие-то ребра уже пересекают полностью ребра вершин.
            /// Такие ребра мы берем сразу как основу контура, т.к. у них вычисляется минимальная дистанция от вершин до пересечения,
            /// а если для всех ребер минимальная дистанция не вычисляется, то мы составляем новый список из минимальной дистанцией по каждой вершине.
            /// </summary>
            /// <param name="crossEdges">Список информации о пересечениях</param>
            /// <returns>Список пересечений, рёбер, если получилось их вычислить</returns>
            private List<CrossEdgeInfo> GetPrepareCrossEdge(ref List<CrossEdgeInfo> crossEdges)
            {
                List<CrossEdgeInfo> targetCrossEdges = new List<CrossEdgeInfo>();

                //Вычисляем ребро, которое рассекает все 4 вершины помне что в резульате метода GetCrossEdges для одного ребра может быть несколько строк информации о пересечениях.
                var fullCrossEdges = crossEdges.GroupBy(n => n.m_edge.MPtr).Where(n => n.Count() == 4);
                if (fullCrossEdges.Count() > 0)
                {
                    fullCrossEdges = fullCrossEdges.OrderBy(n => n.Sum(m => m.m_distance));
                    targetCrossEdges = fullCrossEdges.First().ToList();
                    //Удаляем из рассмотрения ребра и вершины, которые уже обработали
                    foreach (var removeItem in targetCrossEdges)
                        crossEdges.RemoveAll(n => n.m_pointIndex == removeItem.m_pointIndex && n.m_distance >= removeItem.m_distance);

                }
                else
                {
                    //Находим минимальное ребро для каждой точки
                    for (int i = 0; i < 4; i++)
                    {
                        // Without a full crossing, each corner gets its nearest hit. On a tie,
                        // Find returns the first one in list order, and a corner without hits is
                        // left out, so fewer than four records can result.
                        List<CrossEdgeInfo> minCrossInfos = crossEdges.Where(n => n.m_pointIndex == i).ToList();
                        if (minCrossInfos.Count == 0)
                            continue;

                        double minDistance = minCrossInfos.Min(n => n.m_distance);
                        CrossEdgeInfo info = minCrossInfos.Find(n => n.m_distance == minDistance);
                        if (info != null)
                        {
                            //Добавляем минимальное ребро для точки
                            targetCrossEdges.Add(info);
                        }
                    }
                }

                return targetCrossEdges;
            }
            /// <summary>
            /// Tries to replace the chosen hits by a chain of connected edges that together take
            /// all four crossings. The chain starts at each chosen edge's vertex that lies on the
            /// segment m_p1 to m_p4 and walks to neighbouring edges while the reached vertex still
            /// lies on that segment.
            /// </summary>
            private List<CrossEdgeInfo> CalculateTargetCrossEdge(List<MbCurveEdge> edges, List<CrossEdgeInfo> crossEdges, List<CrossEdgeInfo> targetCrossEdges)
            {
                List<CrossEdgeInfo> res = targetCrossEdges;

                Pelvira.Geometry.LineSeg3d baseLine3d = new LineSeg3d(new Point3d(m_p1.x, m_p1.y, m_p1.z), new Point3d(m_p4.x, m_p4.y, m_p4.z));

                //Создаем функцию проверки вершины Если не полное пересечение ребер то ищем минимальное, для этого обрабатываем минимальное ребро для вершин
                List<Tuple<MbCurveEdge, MbVertex>> pairs = new List<Tuple<MbCurveEdge, MbVertex>>();
                foreach (var info in targetCrossEdges)
                {
                    if (CheckVertexBelongSegment(baseLine3d, info.m_edge.begVertex.ConvertToPoint3d()))
                        pairs.Add(new Tuple<MbCurveEdge, MbVertex>(info.m_edge, info.m_edge.begVertex));
                    if (CheckVertexBelongSegment(baseLine3d, info.m_edge.endVertex.ConvertToPoint3d()))
                        pairs.Add(new Tuple<MbCurveEdge, MbVertex>(info.m_edge, info.m_edge.endVertex));
                }

                //Может прилетать несколько подходящих вариантов
                List<List<CrossEdgeInfo>> validInfo = new List<List<CrossEdgeInfo>>();
                foreach (var pair in pairs)
                {
                    List<MbCurveEdge> checkEdges = new List<MbCurveEdge>() { pair.Item1 };
                    MbVertex vertex = pair.Item2;
                    // Each step takes the first unvisited edge sharing the current vertex and
                    // moves to its other vertex; the edge that leads off the segment is still
                    // added before the loop stops.
                    while (vertex != null)
                    {
                        MbCurveEdge searchEdge = edges.Where(n => checkEdges.FindIndex(m => m.EqualsPtr(n)) < 0).ToList().Find(n => n.begVertex.EqualsPtr(vertex) || n.endVertex.EqualsPtr(vertex));
                        if (searchEdge == null)
                            break;
                        checkEdges.Add(searchEdge);

                        vertex = searchEdge.GetOppositeVertexPtr(vertex);

                        Point3d point = vertex.ConvertToPoint3d();
                        if (!CheckVertexBelongSegment(baseLine3d, point))
                            break;

                    }

                    // A chain becomes a candidate only if exactly four records of crossEdges
                    // belong to its edges. With several candidates, the one with the smallest
                    // distance sum wins; with none, the input choice stands.
                    var resultSearchInfo = crossEdges.Where(n => checkEdges.FindIndex(m => m.EqualsPtr(n.m_edge)) >= 0).ToList();
                    if (resultSearchInfo.Count == 4)
                        validInfo.Add(resultSearchInfo);
                }

                //Проверить на количество и взять с минимальной суммой дистанций или с последней вершикой, например по индексу.
                if (validInfo.Count > 1)
                    validInfo = validInfo.OrderBy(n => n.Sum(m => m.m_distance)).ToList();

                if (validInfo.Count > 0)
                    res = validInfo.First();

                // Sorting by corner index orders the records 0 to 3; GetCrossEdgeInfoByIndex
                // returns null for any index that has no record.
                res = res.OrderBy(n => n.m_pointIndex).ToList();

                return res;
            }

            /// <summary>
            /// Returns false only when no ray hits any edge; otherwise it returns true even if
            /// neither contour could be built. The constructor ignores the result.
            /// </summary>
            private bool ComputContours(List<MbCurveEdge> edges)
            {
                List<CrossEdgeInfo> crossEdges = GetCrossEdgesInfo(edges);
                if (crossEdges.Count == 0)
                    return false;

                //Есть какое то ребро с полным перемещением
                List<CrossEdgeInfo> targetCrossEdges = GetPrepareCrossEdge(ref crossEdges);
                targetCrossEdges = CalculateTargetCrossEdge(edges, crossEdges, targetCrossEdges);

                MbContour contour = null;
                
                // Corners 0 and 1 (m_p1, m_p2) form one contour and corners 2 and 3 (m_p3, m_p4)
                // the other. m_reverse only changes which contour is added first, and with it the
                // order of m_contourPoints.
                if(m_reverse)
                {
                    //Первый контур
                    if (CreateContour(m_p3, m_p4, GetCrossEdgeInfoByIndex(targetCrossEdges, 2), GetCrossEdgeInfoByIndex(targetCrossEdges, 3), edges, out contour))
                        m_contours.Add(contour);
                    //Второй контур
                    if (CreateContour(m_p1, m_p2, GetCrossEdgeInfoByIndex(targetCrossEdges, 0), GetCrossEdgeInfoByIndex(targetCrossEdges, 1), edges, out contour))
                        m_contours.Add(contour);
                }
                else
                {
                    //Первый контур
                    if (CreateContour(m_p1, m_p2, GetCrossEdgeInfoByIndex(targetCrossEdges, 0), GetCrossEdgeInfoByIndex(targetCrossEdges, 1), edges, out contour))
                        m_contours.Add(contour);
                    //Второй контур
                    if (CreateContour(m_p3, m_p4, GetCrossEdgeInfoByIndex(targetCrossEdges, 2), GetCrossEdgeInfoByIndex(targetCrossEdges, 3), edges, out contour))
                        m_contours.Add(contour);
                }
             
                return true;
            }

            /// <summary>
            /// Returns the first record for that corner, or null.
            /// </summary>
            private CrossEdgeInfo GetCrossEdgeInfoByIndex(List<CrossEdgeInfo> infoEdges, int index)
            {
                return infoEdges.Find(o => o.m_pointIndex == index);
            }
            private bool CheckVertexBelongSegment(LineSeg3d line3d, Point3d point)
            {
                // The segment's parameter is taken to run from 0 at its start to 1 at its end;
                // rounding to seven decimals keeps a vertex sitting on an end point, for example
                // at 1.00000000004, inside the range.
                double param = Math.Round((line3d as Curve3d).ParamOf(point, Service.Tol3d), 7);
                return param >= 0 && param <= 1;
            }
            /// <summary>
            /// Builds a closed 2D contour for one end of the bend from the edge chain of
            /// GetAdditionalContourEdges plus a closing path through the two corner points pushed
            /// back by the depth. It returns false only when a record or the edges are missing. If
            /// neither end of the chain lies on the closing line, the edge list is cleared, and an
            /// empty contour is still created and returned with true.
            /// </summary>
            private bool CreateContour(MbCartPoint3D firstPoint, MbCartPoint3D secondPoint, CrossEdgeInfo firstEdgeInfo, CrossEdgeInfo secondEdgeInfo, List<MbCurveEdge> edges, out MbContour contour)
            {
                contour = null;
                if (firstEdgeInfo == null || secondEdgeInfo == null || edges == null || edges.Count == 0)
                    return false;

                MbPlacement3D place = m_profile.GetPlacementC3d();
                double u = 0.0, v = 0.0;
                MbVector3D normal = place.Normal();
                // Both corners are projected along the placement normal into its u,v coordinates,
                // the same system that m_vector uses.
                place.DirectPointProjection(firstPoint, normal, ref u, ref v);
                MbCartPoint point2d1 = new MbCartPoint(u, v);
                place.DirectPointProjection(secondPoint, normal, ref u, ref v);
                MbCartPoint point2d2 = new MbCartPoint(u, v);

                //Переносим точки вглубь оптимального размера на размер глубины трубы
                point2d1.Move(m_vector * -m_depth);
                // Moving against m_vector by m_depth places the far side of the hole; for example,
                // depth 5 and m_vector (0,1) move (10,0) to (10,-5).
                point2d2.Move(m_vector * -m_depth);

                List<MbCurve> contourEdges = GetAdditionalContourEdges(firstPoint, secondPoint, firstEdgeInfo, secondEdgeInfo, edges, out MbCartPoint begPoint, out MbCartPoint endPoint);

                // The line through point2d2 along m_vector decides the orientation. If the chain
                // starts on it, the path runs end to point2d1 to point2d2 to begin; if the chain
                // ends on it, the path runs end to point2d2 to point2d1 to begin, so the contour
                // stays one continuous loop either way.
                MbLine mbLine1 = new MbLine(point2d2, m_vector);
                if (Util.FEQ(0, mbLine1.DistanceToPoint(begPoint), Service.Tol3d.EqualPoint))
                {
                    contourEdges.Add(new MbLineSegment(endPoint, point2d1));
                    // With includeBendWidth set and a clearance that is not zero at three
                    // decimals, the side between the corners is an arc; in the other branch the
                    // arc's points are swapped and its last argument has the opposite sign.
                    if (m_includeBendWidth && Math.Round(m_clearance, 3) > 0)
                        contourEdges.Add(new MbArc(point2d1, point2d2, 1));
                    else
                        contourEdges.Add(new MbLineSegment(point2d1, point2d2));
                    contourEdges.Add(new MbLineSegment(point2d2, begPoint));
                }
                else if (Util.FEQ(0, mbLine1.DistanceToPoint(endPoint), Service.Tol3d.EqualPoint))
                {
                    contourEdges.Add(new MbLineSegment(endPoint, point2d2));
                    if (m_includeBendWidth && Math.Round(m_clearance, 3) > 0)
                        contourEdges.Add(new MbArc(point2d2, point2d1, -1));
                    else
                        contourEdges.Add(new MbLineSegment(point2d2, point2d1));
                    contourEdges.Add(new MbLineSegment(point2d1, begPoint));
                }
                else
                {
                    contourEdges.Clear();
                }

                contour = new MbContour(contourEdges, true);
                contour.InitClosed(true);

                // Four points are appended per call, whether or not the edge list was cleared, and
                // their order flips with m_reverse.
                if (m_reverse)
                {
                    m_contourPoints.Add(point2d2);
                    m_contourPoints.Add(point2d1);
                    m_contourPoints.Add(begPoint);
                    m_contourPoints.Add(endPoint);
                }
                else
                {
                    m_contourPoints.Add(point2d1);
                    m_contourPoints.Add(point2d2);
                    m_contourPoints.Add(endPoint);
                    m_contourPoints.Add(begPoint);
                }

                return true;
            }

            /// <summary>
            /// Returns the projected edge curves that form the part of the contour lying along the
            /// solid's edges, with begPoint set to the first curve's start and endPoint to the last
            /// curve's end. An empty list is returned when no chain is found, and the two points
            /// then keep their defaults.
            /// </summary>
            private List<MbCurve> GetAdditionalContourEdges(MbCartPoint3D point1, MbCartPoint3D point2, CrossEdgeInfo begCrossInfo, CrossEdgeInfo endCrossInfo, List<MbCurveEdge> edges, out MbCartPoint begPoint, out MbCartPoint endPoint)
            {
                begPoint = new MbCartPoint();
                endPoint = new MbCartPoint();
                List<MbCurve> mbCurves = new List<MbCurve>();

                // When both corners hit the same edge, the contour side is the piece of that edge
                // between the two hits. The edge is split at the smaller parameter and the piece
                // past it is kept, then that piece is split at the larger parameter and the piece
                // before it is kept.
                if (begCrossInfo.m_edge.EqualsPtr(endCrossInfo.m_edge))
                {
                    Curve3d edgeCurve3d = begCrossInfo.m_edge.GetEntityGeometry().AsCurve();
                    Curve3d part1 = null, part2 = null;
                    double begParam = edgeCurve3d.ParamOf(begCrossInfo.m_point, Service.Tol3d);
                    double endParam = edgeCurve3d.ParamOf(endCrossInfo.m_point, Service.Tol3d);

                    double minParam = Math.Min(begParam, endParam);
                    double maxParam = Math.Max(begParam, endParam);

                    edgeCurve3d.GetSplitCurves(minParam, ref part1, ref part2);

                    Curve3d work = null;
                    if (part1 != null && part2 != null)
                    {
                        double param1 = part1.ParamOf(part1.MidPoint, Service.Tol3d);
                        double param2 = part2.ParamOf(part2.MidPoint, Service.Tol3d);
                        // Comparing the split parameter with part1's own midpoint parameter
                        // decides which of the two pieces is kept.
                        work = minParam > param1 ? part2: part1;
                    }
                    else
                    {
                        // If a split yields only one piece, for example when the parameter falls
                        // on the curve's end, that piece is used.
                        work = part1 ?? part2;
                    }

                    work.GetSplitCurves(maxParam, ref part1, ref part2);
                    if (part1 != null && part2 != null)
                    {
                        double param1 = part1.ParamOf(part1.MidPoint, Service.Tol3d);
                        double param2 = part2.ParamOf(part2.MidPoint, Service.Tol3d);
                        work = maxParam > param1 ? part1 : part2;
                    }
                    else
                    {
                        work = part1 ?? part2;
                    }

                    // The 3D piece is converted to a modeler curve and projected into the profile
                    // placement, so it shares the 2D system of the corner points.
                    MbCurve mbCurve = SmUtils.Curve3dFromNativePtr(work.To3dModelerCurve()).GetProjection(m_profile.GetPlacementC3d(), BelneNor.Math.DefaultMathVersion());
                    mbCurve.GetStartPoint(begPoint);
                    mbCurve.GetEndPoint(endPoint);

                    mbCurves.Add(mbCurve);
                    return mbCurves;
                }

                Point3d p1 = new Point3d(point1.x, point1.y, point1.z);
                Point3d p2 = new Point3d(point2.x, point2.y, point2.z);

                // Here the base segment runs between the two unshifted corners passed in, not the
                // full span m_p1 to m_p4.
                LineSeg3d baseLine3d = new LineSeg3d(p1, p2);

                // Each edge is cut at its hit point and the piece that lies over the base segment
                // is kept, along with its end away from the hit. isFirst tells whether that piece
                // is the part after the hit.
                if (!GetEdgeSegment(begCrossInfo.m_edge, begCrossInfo.m_point, baseLine3d, out Curve3d curve1, out MbCartPoint3D p3, out bool isFirst1))
                    return mbCurves;

                if (!GetEdgeSegment(endCrossInfo.m_edge, endCrossInfo.m_point, baseLine3d, out Curve3d curve2, out MbCartPoint3D p4, out bool isFirst2))
                    return mbCurves;

                List<Curve3d> canContourCurves3d = new List<Curve3d>();
                // If curve1 is the part after its hit, the chain starts with it. Otherwise it
                // starts with curve2, and the far points swap so that p3 is the walk's start and
                // p4 its goal.
                if (isFirst1)
                {
                    canContourCurves3d.Add(curve1);
                }
                else
                {
                    canContourCurves3d.Add(curve2);
                    MbCartPoint3D t = p3;
                    p3 = p4;
                    p4 = t;
                }

                // The remaining edges are followed only in their begin-to-end direction. Each step
                // needs exactly one edge whose begin vertex equals p3; if there are none or
                // several, the walk stops and an empty list is returned.
                var otherEdges = edges.Where(n => !n.EqualsPtr(begCrossInfo.m_edge) && !n.EqualsPtr(endCrossInfo.m_edge)).ToList(); ;
                bool begEdgeFind = false;
                while (true)
                {
                    // Reaching p4 means the chain has arrived at the far end of the other hit
                    // piece.
                    if (p3 == p4)
                    {
                        begEdgeFind = true;
                        break;
                    }

                    List<MbCurveEdge> searchEdges = new List<MbCurveEdge>();
                    foreach (var edge in otherEdges)
                    {
                        if (edge.begVertex.cartPoint == p3)
                            searchEdges.Add(edge);
                    }

                    if (searchEdges.Count != 1)
                        break;


                    p3 = searchEdges[0].endVertex.cartPoint;
                    canContourCurves3d.Add(searchEdges[0].GetEntityGeometry().AsCurve());
                    // Removing the used edge keeps the walk from taking it twice.
                    otherEdges.Remove(searchEdges[0]);
                }

                if (!begEdgeFind)
                    return mbCurves;

                // The other hit piece closes the chain.
                if (isFirst1)
                {
                    canContourCurves3d.Add(curve2);
                }
                else
                {
                    canContourCurves3d.Add(curve1);
                }

                foreach (var curve3d in canContourCurves3d)
                {
                    MbCurve mbCurve = SmUtils.Curve3dFromNativePtr(curve3d.To3dModelerCurve()).GetProjection(m_profile.GetPlacementC3d(), BelneNor.Math.DefaultMathVersion());
                    mbCurves.Add(mbCurve);
                }

                // The chain's outer ends are what CreateContour connects to the pushed-back
                // corners.
                mbCurves.First().GetStartPoint(begPoint);
                mbCurves.Last().GetEndPoint(endPoint);
                return mbCurves;
            }

            /// <summary>
            /// Splits the edge at the hit and decides which side lies over baseLine3d. It probes
            /// points just before and after the hit and casts lines from them back toward the base,
            /// against m_vector3d. The probe offset grows by one EqualPoint tolerance per pass
            /// while both sides still hit, and the method succeeds only when exactly one side hits.
            /// </summary>
            private bool GetEdgeSegment(MbCurveEdge edge, Point3d crossPoint, LineSeg3d baseLine3d, out Curve3d part, out MbCartPoint3D point, out bool isFirst)
            {
                point = null;
                part = null;
                isFirst = false;

                Curve3d curve = edge.GetEntityGeometry().AsCurve();
                Curve3d restCurve = null;

                double param = curve.ParamOf(crossPoint, Service.Tol3d);
                curve.GetSplitCurves(param, ref part, ref restCurve);
                // A hit at either end of the edge gives only one piece, so the edge is rejected.
                if (part == null || restCurve == null)
                    return false;

                MbCartPoint3D crossMBPoint3D = new MbCartPoint3D();
                edge.Point(param, crossMBPoint3D);
                Vector3d toLineVec = new Vector3d(-m_vector3d.X, -m_vector3d.Y, -m_vector3d.Z);

                bool intersectByFirst = false;
                bool intersectBySecond = false;
                int i = 1;
                do
                {
                    Point3d firstPoint = GetParamPoint(edge, param - Service.Tol3d.EqualPoint * i);
                    Point3d secondPoint = GetParamPoint(edge, param + Service.Tol3d.EqualPoint * i);

                    intersectByFirst = IntersectEdgeWithVector(firstPoint, toLineVec, baseLine3d);
                    intersectBySecond = IntersectEdgeWithVector(secondPoint, toLineVec, baseLine3d);

                    i++;
                }
                while (intersectByFirst && intersectBySecond);

                if (intersectByFirst && intersectBySecond || (!intersectByFirst && !intersectBySecond))
                    return false;

                // If the side after the hit reaches the base, that piece is kept and point is its
                // end; otherwise the piece before the hit is kept and point is its start. Either
                // way, point is the piece's end away from the hit.
                if (intersectBySecond)
                {
                    part = restCurve;
                    isFirst = true;
                }

                if (isFirst)
                    point = new MbCartPoint3D(part.EndPoint.X, part.EndPoint.Y, part.EndPoint.Z);
                else
                    point = new MbCartPoint3D(part.StartPoint.X, part.StartPoint.Y, part.StartPoint.Z);

                return true;
            }

            /// <summary>
            /// Evaluates the edge at param minus one EqualPoint tolerance and converts the result
            /// to a Point3d.
            /// </summary>
            private Point3d GetParamPoint(MbCurveEdge edge, double param)
            {
                MbCartPoint3D mbPoint = new MbCartPoint3D();
                edge.Point(param - Service.Tol3d.EqualPoint, mbPoint);
                return new Point3d(mbPoint.x, mbPoint.y, mbPoint.z);
            }

            /// <summary>
            /// Метод вычисляет вектор сгиба, если ccd размещения профиля в глобальном пространстве.
            /// </summary>
            private void InitVectors()
            {
                // Projecting m_p1 and m_p2 into u,v gives the bend direction in the placement, and
                // the normal of that 2D segment becomes m_vector.
                MbPlacement3D place = m_profile.GetPlacementC3d();
                MbVector3D normal = place.Normal();

                double u = 0.0, v = 0.0;
                place.DirectPointProjection(m_p1, normal, ref u, ref v);
                MbCartPoint point2d1 = new MbCartPoint(u, v);
                place.DirectPointProjection(m_p2, normal, ref u, ref v);
                MbCartPoint point2d2 = new MbCartPoint(u, v);

                MbLineSegment line = new MbLineSegment(point2d1, point2d2);

                double t = 0;
                m_vector = line.Normal(ref t) * 1;

                // The 2D vector is lifted into 3D by placing its components on the two axes left
                // over when the normal's z, else x, else y component is non-zero. It is then
                // transformed by the profile's ECS; for example, with a normal along z, (0,1)
                // becomes (0,1,0) before the transform.
                if (normal.z != 0)
                    m_vector3d = new Pelvira.Geometry.Vector3d(m_vector.x, m_vector.y, 0);
                else if (normal.x != 0)
                    m_vector3d = new Pelvira.Geometry.Vector3d(0, m_vector.x, m_vector.y);
                else
                    m_vector3d = new Pelvira.Geometry.Vector3d(m_vector.x, 0, m_vector.y);

                m_profile.GetECS(out Pelvira.Geometry.Matrix3d ecs);

                m_vector3d = m_vector3d.TransformBy(ecs);
            }

            /// <summary>
            /// Метод показывает, пересекает ли вектор кривую.
            /// </summary>
            /// <param name="point">Точка пересечения</param>
            /// <param name="line">Проверяемый линия</param>
            /// <returns>Истина, если пересекает</returns>
            private bool GetDistanceByVector(Point3d point, Curve3d line, out Point3d crossPoint, out double distance)
            {
                crossPoint = new Point3d();
                distance = 0;

                if (line == null)
                    return false;

                // The ray is a segment starting at point and running along m_vector3d scaled by
                // 50,000,000, so only hits in front of the point count.
                LineSeg3d lineSeg = new LineSeg3d(point, m_vector3d * 50000000);

                line.GetClosestPointTo(lineSeg, out Point3dOnCurve p1, out Point3dOnCurve p2);

                // A negative parameter on either curve means the closest point lies before that
                // curve's start, and the pair counts as no hit.
                if (p1.Parameter < 0 || p2.Parameter < 0)
                    return false;

                // Differing closest points mean the curves pass each other without meeting.
                if (p1.Pnt3d != p2.Pnt3d)
                    return false;

                crossPoint = p1.Pnt3d;
                // distance is measured from the corner point, so smaller values mean edges nearer
                // to the bend.
                distance = point.DistanceTo(crossPoint);
                return true;
            }
            /// <summary>
            /// Метод показывает, пересекает ли по заданному вектору кривая ребер
            /// </summary>
            /// <param name="point">Точка пересечения</param>
            /// <param name="line">Проверяемый линия</param>
            /// <returns>Истина, если пересекает</returns>
            private bool IntersectEdgeWithVector(Point3d point, Vector3d vector, LineEnt3d line)
            {
                // Casts an unbounded line through point along vector and treats it as meeting line
                // when the closest points on both have non-negative parameters and lie at the same
                // distance from point, compared at seven decimals.
                if (line == null)
                    return false;

                Line3d lineX = new Line3d(point, vector);
                Point3dOnCurve resultPointOnX = new Point3dOnCurve();
                Point3dOnCurve resultPointOnY = new Point3dOnCurve();
                lineX.GetClosestPointTo(line as Curve3d, ref resultPointOnX, ref resultPointOnY, Service.Tol3d);

                if (resultPointOnX.Parameter < 0 || resultPointOnY.Parameter < 0)
                    return false;

                double distance1 = resultPointOnX.Pnt3d.DistanceTo(point);
                double distance2 = resultPointOnY.Pnt3d.DistanceTo(point);
                if (Math.Round(distance1, 7) - Math.Round(distance2, 7) != 0 )
                    return false;

                if (resultPointOnX.Parameter < 0 || resultPointOnY.Parameter < 0)
                    return false;


                return true;
            }
        }
        #endregion
    }   
}
