using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Geometry;
using static Pelvira.Mc3D.Service;
using BelneNor;

namespace VelleVel.Extensions
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Расширения для <see cref="MbCurveEdge" />
    /// </summary>
    internal static class MbCurveEdgeExtension
    {
        /// <summary>
        /// Ребро принадлежит грани боковой стенки сгиба
        /// </summary>
        /// <param name="edge">Ребро</param>
        /// <returns>True - принадлежит</returns>
        public static bool IsEdgeOfSideFaceBend(this MbCurveEdge edge)
        {
            // Throws, like GetFaces, when the edge lacks either adjacent face.
            return GetFaces(edge).Any(x => x.IsSideFaceOfBend());
        }

        /// <summary>
        /// Ребро соединяет две боковые грани
        /// </summary>
        /// <param name="edge">Ребро</param>
        /// <returns></returns>
        public static bool IsConnectTwoSideFaces(this MbCurveEdge edge)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            // True when neither adjacent face carries a sheet name.
            return GetFaces(edge).All(x => !x.name.IsSheet());
        }

        /// <summary>
        /// Сегмент пересекается с ребром
        /// </summary>
        /// <param name="edge">Ребро</param>
        /// <param name="segment">Сегмент</param>
        public static bool IsOverlapWithSegment(this MbCurveEdge edge, MbLineSegment3D segment)
        {
            // The edge must be a bounded segment while the other curve may be any line entity;
            // anything else gives false.
            var thisLine = SmUtils.ConvertToCurve3d(edge.curve) as LineSeg3d;
            var otherLine = SmUtils.ConvertToCurve3d(segment) as LineEnt3d;
            if (thisLine == null || otherLine == null)
            {
                return false;
            }

            return thisLine.Overlap(otherLine, out _ ,Tol3d);
        }

        /// <summary>
        /// Геометрия идентичная другому ребру 
        /// </summary>
        /// <param name="first">Первый объект</param>
        /// <param name="edge">Второй объект</param>
        public static bool IsEqual(this MbCurveEdge first, MbCurveEdge edge)
        {
            if (edge == null || first == null)
            {
                return false;
            }
            
            var edgeGeom = edge.GetEntityGeometry();
            return IsEqual(first, edgeGeom);
        }

        /// <summary>
        /// Проверка геометрии в плоскости ребра
        /// </summary>
        /// <param name="first">Первый объект</param>
        /// <param name="edgeGeom">Второй объект</param>
        public static bool IsEqual(this MbCurveEdge first, EntityGeometry edgeGeom)
        {
            if (first == null || edgeGeom == null)
            {
                return false;
            }

            var firstGeom = first.GetEntityGeometry();
            var overlapType = firstGeom.CurvesOverlappingStatus(edgeGeom, Tol3d);
            // Partial overlap also counts as equal, so a shorter edge lying along a longer one
            // matches.
            return overlapType == EntityGeometry.GeomOverlappingStatus.BothPartlyOverlapping
                   || overlapType == EntityGeometry.GeomOverlappingStatus.Equal;
        }

        /// <summary>
        /// Whether the edge lies along the geometry (equal or overlapping, in either direction).
        /// </summary>
        public static bool IsOverlapped(this MbCurveEdge edge, EntityGeometry geometry)
            => edge != null && geometry != null
               && edge.GetEntityGeometry().CurvesOverlappingStatus(geometry, Tol3d) < EntityGeometry.GeomOverlappingStatus.NotOverlapped;

        /// <summary>
        /// Получение обоих граней ребра
        /// </summary>
        /// <param name="edge">Ребро</param>
        internal static List<MbFace> GetFaces(this MbCurveEdge edge)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            // A boundary edge with only one face cannot be classified, so this throws rather than
            // return a single face.
            if (edge.faceMinus == null || edge.facePlus == null)
            {
                throw new InvalidOperationException("Невозможно получить грани ребра.");
            }

            // The list always has two items, minus face first, so callers may index 0 and 1.
            return new List<MbFace> {edge.faceMinus, edge.facePlus};
        }

        /// <summary>
        /// Получить обе вершины ребра
        /// </summary>
        /// <param name="edge">Ребро</param>
        internal static List<MbVertex> GetVertices(this MbCurveEdge edge)
        {
            return new List<MbVertex>
            {
                edge.begVertex,
                edge.endVertex
            };
        }

        /// <summary>
        /// Является перемычкой листового тела
        /// </summary>
        /// <param name="edge">Ребро</param>
        public static bool IsConnectTwoSheetFaces(this MbCurveEdge edge)
        {
            return edge.GetFaces().All(x => x.name.IsSheet());
        }

        /// <summary>
        /// В принципе ребро смежно с какой-либо гранью от листового тела?
        /// </summary>
        /// <param name="edge">Ребро</param>
        internal static bool IsSheetSide(this MbCurveEdge edge)
        {
            if (edge == null)
            {
                return false;
            }

            var face = ActionSheet.FindSheetFace(edge);
            if (face == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ребро смежно одной боковой грани и смежно одной грани листового тела
        /// </summary>
        /// <param name="edge">Ребро</param>
        internal static bool IsJointSheetFaceAndSideFace(this MbCurveEdge edge)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            // Exactly one sheet face means the other face is a side face.
            return edge.GetFaces().Where(x => x.IsSheetFace()).Count() == 1;
        }

        /// <summary>
        /// Все смежные грани от листового тела
        /// </summary>
        /// <param name="edge">Ребро</param>
        internal static IEnumerable<MbFace> GetSheetFaces(this MbCurveEdge edge)
        {
            foreach (var item in edge.GetFaces())
            {
                if (item != null && item.IsSheetFace())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Все боковые грани смежные ребру
        /// </summary>
        internal static List<MbFace> GetSideFaces(this MbCurveEdge edge)
        {
            var result = new List<MbFace>();
            
            foreach (var item in edge.GetFaces())
            {
                if (item.IsSheetFace())
                {
                    continue;
                }
                
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Получить парное ребро для текущего
        /// </summary>
        /// <remarks>Перемычка всегда смежна только одному ребру с грани</remarks>
        internal static MbCurveEdge GetPairEdge(this MbCurveEdge edge)
        {
            // Only an edge with a single side face has a pair; the pair is another edge of that
            // side face that touches exactly one sheet face.
            var sideFaces = edge.GetSideFaces();
            if (sideFaces.Count == 1)
            {
                ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
                sideFaces.First().GetEdges(edges);
                foreach (var item in edges)
                {
                    if (!item.EqualsPtr(edge) && item.GetSheetFaces().Count() == 1)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Получения смежной грани к перемычке
        /// </summary>
        /// <param name="edge">Ребро</param>
        internal static IEnumerable<MbFace> FindAdjacentBendFaces(this MbCurveEdge edge)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            return edge.GetFaces().Where(x => x.name.IsInnerBend() || x.name.IsOuterBend());
        }

        /// <summary>
        /// Получения толщины тела от грани смежной с ребром
        /// </summary>
        /// <param name="edge">Ребро</param>
        internal static double GetThicknessMetal(this MbCurveEdge edge)
        {   
            // Returns 0 when no adjacent face is a sheet face, instead of throwing as the face
            // method does.
            var faces = edge.GetSheetFaces().ToList();
            if (faces.Count == 0)
            {
                return 0;
            }

            return faces[0].GetThicknessMetalUnderFace();
        }

        /// <summary>
        /// Получение смещённого ребра
        /// </summary>
        /// <param name="edge">Ребро</param>
        /// <param name="distance">Дистанция</param>
        internal static MbLineSegment3D GetOffsetLineSeg(this MbCurveEdge edge, double distance)
        {
            var face = edge.GetSheetFaces().FirstOrDefault();
            if (face == null)
            {
                return null;
            }

            // The sign is flipped when the face normal agrees with its surface, so a positive
            // distance always offsets to the same side relative to the material.
            if (face.sameSense)
            {
                distance = -distance;
            }

            MbPlacement3D plane = new MbPlacement3D();
            if (!face.GetPlanePlacement(plane))
            {
                return null;
            }

            // The edge is projected into the face plane so the offset is a planar operation; a
            // non-line result gives null.
            var curve = edge.curve.GetProjection(plane, BelneNor.Math.DefaultMathVersion());
            var offsetCurve = curve.Offset(distance);
            if (!(offsetCurve is MbLineSegment newLine))
            {
                return null;
            }

            return new MbLineSegment3D(newLine, plane);
        }

        /// <summary>
        /// Проверка на наличие общей вершины между рёбрами
        /// </summary>
        /// <param name="edge">Текущее ребро</param>
        /// <param name="otherEdge">Проверочное ребро</param>
        internal static bool IsCommonVertex(this MbCurveEdge edge, MbCurveEdge otherEdge)
        {
            if (edge == null || otherEdge == null)
            {
                return false;
            }

            var vertices = edge.GetVertices();
            // Vertices are compared as topology items, not by coordinates.
            return otherEdge.GetVertices().Intersect(vertices, new TopologyItemEqualityComparer<MbVertex>()).Any();
        }

        /// <summary>
        /// Получение левой и правой вершины в направлении от правой к левой между смежными гранями ребра
        /// </summary>
        internal static bool GetLeftRightVertex(this MbCurveEdge curveEdge, out MbVertex leftVertex, out MbVertex rightVertex)
        {
            leftVertex = null;
            rightVertex = null;
            
            var faces = curveEdge.GetFaces();
            // GetFaces always returns two items, so this check never fails; a missing face throws
            // instead.
            if (faces.Count != 2)
            {
                return false;
            }

            var point = new MbCartPoint3D();
            curveEdge.Point(curveEdge.curve.tMid, point);
            
            var dir1 = new MbVector3D();
            var dir2 = new MbVector3D();
            var dir3 = new MbVector3D();

            double t1 = 0;
            double t2 = 0;
            var error = new TelvoVel.SizeTSizeT_StdPair();
            var ptr = (TelvoVel.PtrDiffT)0;
            // Both projections reuse the same parameter and error variables, so only the normals
            // are used afterwards.
            faces[0].NearPointProjection(point, ref t1, ref t2, dir1, error, ref ptr);
            faces[1].NearPointProjection(point, ref t1, ref t2, dir2, error, ref ptr);
            curveEdge.Tangent(curveEdge.curve.tMid, dir3);

            // The cross product of the two face normals is compared with the edge tangent at its
            // middle; a negative sign means the edge runs from left to right, so the ends are
            // swapped.
            if ((dir1 | dir2) * dir3 < 0)
            {
                leftVertex = curveEdge.endVertex;
                rightVertex = curveEdge.begVertex;
            }
            else
            {
                rightVertex = curveEdge.endVertex;
                leftVertex = curveEdge.begVertex;
            }

            return true;
        }

        /// <summary>
        /// Вернуть крайнюю вершину по геометрии относительно у которой <paramref name="vertex"/>
        /// </summary>
        /// <param name="curveEdge">Ребро</param>
        /// <param name="vertex">Вершина</param>
        internal static MbVertex GetOppositeVertexGeometry(this MbCurveEdge curveEdge, MbVertex vertex)
        {
            if (curveEdge == null || vertex == null)
            {
                return null;
            }

            // Vertices are matched by coordinates with zero tolerance, so coincident but distinct
            // vertices also match.
            var begEq = curveEdge.begVertex.IsEqualToGeometry(vertex, 0);
            var endEq = curveEdge.endVertex.IsEqualToGeometry(vertex, 0);
            if (!begEq && !endEq)
            {
                return null;
            }

            // When both ends match, the end vertex is returned.
            if (!begEq)
            {
                return curveEdge.begVertex;
            }
            
            return curveEdge.endVertex;
        }

        /// <summary>
        /// Вернуть крайнюю вершину по указателю относительно у которой <paramref name="vertex"/>
        /// </summary>
        /// <param name="curveEdge">Ребро</param>
        /// <param name="vertex">Вершина</param>
        internal static MbVertex GetOppositeVertexPtr(this MbCurveEdge curveEdge, MbVertex vertex)
        {
            if (curveEdge == null || vertex == null)
            {
                return null;
            }

            // Matching is by identity, unlike GetOppositeVertexGeometry which compares
            // coordinates.
            var begEq = curveEdge.begVertex.EqualsPtr(vertex);
            var endEq = curveEdge.endVertex.EqualsPtr(vertex);
            if (!begEq && !endEq)
            {
                return null;
            }

            if (!begEq)
            {
                return curveEdge.begVertex;
            }
            
            return curveEdge.endVertex;
        }

        /// <summary>
        /// Содержит вершину
        /// </summary>
        /// <param name="curveEdge">Ребро</param>
        /// <param name="vertex">Вершина</param>
        internal static bool ContaintVertex(this MbCurveEdge curveEdge, MbVertex vertex)
        {
            if (curveEdge == null || vertex == null)
            {
                return false;
            }

            return curveEdge.begVertex.EqualsPtr(vertex) || curveEdge.endVertex.EqualsPtr(vertex);
        }
    }
}
