using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using static Pelvira.Mc3D.Service;
using BelneNor;

// ReSharper disable SuggestBaseTypeForParameter
namespace VelleVel.Extensions
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Расширения для <see cref="MbFace" />
    /// </summary>
    internal static class MbFaceExtension
    {
        /// <summary>
        /// Линия располагается на плоскости грани.
        /// </summary>
        /// <param name="face">Грань</param>
        /// <param name="line">Линия</param>
        public static bool IsLineOnFace(this MbFace face, MbCurve3D line)
        {
            // Only the two ends of the line are checked, so a line that leaves the face in its
            // middle can still count as on it.
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }

            if (line == null)
            {
                throw new ArgumentNullException(nameof(line));
            }

            // Проверка просочением начала и конца на грани
            var begPoint = new MbCartPoint3D();
            var endPoint = new MbCartPoint3D();
            
            line.GetLimitPoint(1, begPoint);
            line.GetLimitPoint(2, endPoint);
            
            var facePlacement3D = new MbPlacement3D();
            face.GetPlanePlacement(facePlacement3D);
            var plane = new MbPlane(facePlacement3D);

            // Линии на плоскости грани ?
            if (plane.IsPointOn(begPoint, null) && plane.IsPointOn(endPoint, null))
            {
                double eps = dTol3d;
                // One end on the face surface is enough.
                if (face.surface.IsPointOn(begPoint, eps) 
                    || face.surface.IsPointOn(endPoint, eps))
                {
                    return true;   
                }
                
                // Стенки сгиба
                ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
                face.GetEdges(edges);
                foreach (var item in edges)
                {
                    var p1 = new List<double>();
                    var p2 = new List<double>();
                    
                    if (ActionPoint.CurveCurveIntersection(line, item.curve, p1, p2, dTol3d, BelneNor.Math.DefaultMathVersion()) > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Получить все ребра грани
        /// </summary>
        public static List<MbCurveEdge> GetAllEdges(this MbFace face)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }
            
            ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
            face.GetEdges(edges);
            return edges.ToList();
        }

        /// <summary>
        /// Получить все вершины грани
        /// </summary>
        /// <param name="face">Грань</param>
        public static List<MbVertex> GetAllVertices(this MbFace face)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }
            
            ICollection<MbVertex> vertices = new List<MbVertex>();
            face.GetVertices(vertices);
            return vertices.ToList();
        }

        /// <summary>
        /// Грань является гранью листового тела
        /// </summary>
        /// <param name="face">Грань</param>
        public static bool IsSheetFace(this MbFace face)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }

            return face.name.IsSheet();
        }

        /// <summary>
        /// Грань является гранью сгиба
        /// </summary>
        /// <param name="face">Грань</param>
        public static bool IsBendFace(this MbFace face)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }

            return face.name.IsInnerBend() || face.name.IsOuterBend();
        }

        /// <summary>
        /// Получить обе грани <see cref="MbFace.name"/> сгиба по одной
        /// </summary>
        /// <param name="bendFace">Грань сгиба</param>
        /// <param name="outerFace">Внешняя грань</param>
        /// <param name="innerFace">Внутреняя грань</param>
        public static void GetBendFaces(this MbFace bendFace, out MbFace innerFace, out MbFace outerFace)
        {
            if (bendFace == null)
            {
                throw new ArgumentNullException(nameof(bendFace));
            }

            if (bendFace.name.IsInnerBend())
            {
                innerFace = bendFace;
                outerFace = bendFace.GetPairBendFace();
                return;
            }
            
            if (bendFace.name.IsOuterBend())
            {
                innerFace = bendFace.GetPairBendFace();
                outerFace = bendFace;
                return;
            }
                
            
            throw new ArgumentException("Грань не является гранью сгиба", nameof(bendFace));
        }

        /// <summary>
        /// Получить смежные грани которые являются гранями листового тела 
        /// </summary>
        /// <param name="face">Грань</param>
        public static IEnumerable<MbFace> GetAdjacentSheetFaces(this MbFace face)
        {
            if (face == null)
            {
                return Enumerable.Empty<MbFace>();
            }
            
            ICollection<MbFace> faces = new List<MbFace>();
            face.GetNeighborFaces(faces);
            return faces.Where(x => x.IsSheetFace());
        }

        /// <summary>
        /// Получить смежные грани которые не являются гранями листового тела 
        /// </summary>
        /// <param name="face">Грань</param>
        public static IEnumerable<MbFace> GetAdjacentSideFaces(this MbFace face)
        {
            ICollection<MbFace> faces = new List<MbFace>();
            face.GetNeighborFaces(faces);
            return faces.Where(x => !x.IsSheetFace());
        }

        /// <summary>
        /// Грань является боковой гранью сгиба
        /// </summary>
        /// <param name="face">Грань</param>
        public static bool IsSideFaceOfBend(this MbFace face)
        {
            if (face.IsSheetFace())
            {
                return false;
            }

           // A side face of a bend touches exactly two curved sheet faces, the inner and outer
           // bend surfaces.
           if (face.GetAdjacentSheetFaces().Where(x => !x.IsPlanar()).Count() == 2)
           {
               return true;
           }
           
           return false;
        }

        /// <summary>
        /// Грани смежны боковыми гранями сгиба
        /// </summary>
        /// <param name="face">Грань</param>
        /// <param name="otherFace">Грань</param>
        public static bool IsAdjacentSideFace(this MbFace face, MbFace otherFace)
        {
            // Sheet faces never count as adjacent side faces, so false covers both null and sheet
            // input.
            if (face == null || otherFace == null || face.IsSheetFace() || otherFace.IsSheetFace())
            {
                return false;
            }

            var adjSideFaces = face.GetAdjacentSideFaces();
            // Containment is by topology identity, not geometry.
            return adjSideFaces.Contains(otherFace, new TopologyItemEqualityComparer<MbFace>());
        }

        /// <summary>
        /// Кнолинеарны ли грани
        /// </summary>
        /// <param name="face">Первая грань</param>
        /// <param name="otherFace">Вторая грань</param>
        public static bool IsColinearPlacement(this MbFace face, MbFace otherFace)
        {
            // A null first face is not checked and fails on the placement call.
            if (otherFace == null)
            {
                return false;
            }

            MbPlacement3D pacement1 = new MbPlacement3D();
            face.GetPlanePlacement(pacement1);
            MbPlacement3D pacement2 = new MbPlacement3D();
            otherFace.GetPlanePlacement(pacement2);

            if (pacement1.Colinear(pacement2, null))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Совпадают ли концы отрезка с конечными вершинами рёбер одной из составляющих грань
        /// </summary>
        /// <param name="face">Грань</param>
        /// <param name="points">Точки пересечения</param>
        public static bool IsAnyPointBelongVertex(this MbFace face, params MbCartPoint3D[] points)
            => face.IsAnyPointBelongVertex((IEnumerable<MbCartPoint3D>)points);

        public static bool IsAnyPointBelongVertex(this MbFace face, IEnumerable<MbCartPoint3D> points)
        {
            ICollection<MbVertex> vertexes = new List<MbVertex>();
            face.GetVertices(vertexes);

            foreach (var limitPoint in points)
            {
                // Points match a vertex within the 3D tolerance; one match is enough and an empty
                // sequence gives false.
                var foundVertex =  vertexes.FirstOrDefault(x => x.cartPoint.IsSame(limitPoint, dTol3d));
                if (foundVertex != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Получение толщины тела под гранью листового тела.
        /// </summary>
        /// <returns>Значение >= 0</returns>
        public static double GetThicknessMetalUnderFace(this MbFace face)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }
            
            // Thickness is the distance from the sheet face to its paired bend face; a face
            // without a pair throws instead of returning 0.
            var closestBendFace = ActionSheet.FindPairBendFace(face);
            if (closestBendFace == null)
            {
                throw new Exception("Не удалось получить толщину листового тела под гранью.");
            }
            
            return ActionSheet.GetDistanceIfSameAndOpposite(face, closestBendFace);
        }

        /// <summary>
        /// Получение ближайшей грани сгиба
        /// </summary>
        /// <param name="face">Грань</param>
        /// <exception cref="InvalidOperationException">Не удалось получить парную грань</exception>
        public static MbFace GetPairBendFace(this MbFace face)
        {
            if (face == null)
            {
                throw new ArgumentNullException(nameof(face));
            }
            
            var closestBendFace = ActionSheet.FindPairBendFace(face);
            if (closestBendFace == null)
            {
                throw new InvalidOperationException("Не удалось получить парную грань.");
            }

            return closestBendFace;
        }

        /// <summary>
        /// Получить общие ребра
        /// </summary>
        /// <param name="first">Первая грань</param>
        /// <param name="second">Вторая грань</param>
        public static List<MbCurveEdge> FindCommonEdges(this MbFace first, MbFace second)
        {
            if (first == null)
            {
                throw new ArgumentNullException(nameof(first));
            }

            if (second == null)
            {
                throw new ArgumentNullException(nameof(second));
            }
            
            ICollection<MbCurveEdge> firstEdges = new List<MbCurveEdge>();
            first.GetEdges(firstEdges);
            ICollection<MbCurveEdge> secondEdges = new List<MbCurveEdge>();
            second.GetEdges(secondEdges);
            
            var commonEdges = new List<MbCurveEdge>();
            foreach (var firstEdge in firstEdges)
            {
                // Edges are matched by identity and kept once, in the order of the first face.
                if (secondEdges.Any(x => x.EqualsPtr(firstEdge)) && commonEdges.All(x => !x.EqualsPtr(firstEdge)))
                {
                    commonEdges.Add(firstEdge);
                }
            }

            return commonEdges;
        }

        /// <summary>
        /// Проверяет, что содержит все <paramref name="curveEdges"/> в гранях.
        /// </summary>
        /// <param name="face">Грань для проверки</param>
        /// <param name="curveEdges">Рёбра, которые необходимо проверить</param>
        public static bool ContainsAllEdgesToPtr(this MbFace face, List<MbCurveEdge> curveEdges)
        {
            // An empty list gives false, not a vacuous true.
            if (face == null || curveEdges == null || curveEdges.Count == 0)
            {
                return false;
            }

            var edges = face.GetAllEdges();
            foreach (var edge in curveEdges)
            {
                if (edges.Find( n => n.EqualsPtr(edge)) == null)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
