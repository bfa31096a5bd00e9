/*
 * Vertex helpers that find the edges meeting at a vertex, convert a vertex to a Pelvira point, and
 * compare vertices and points coordinate by coordinate within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Geometry;
using BelneNor;

namespace VelleVel.Extensions
{
    internal static class MbVertexExtension
    {
        public static IEnumerable<MbCurveEdge> GetEdges(this MbVertex vertex, IEnumerable<MbCurveEdge> edges)
        {
            // Matching uses native identity through EqualsPtr, so an edge end that is a different
            // vertex object at the same position is not matched. The filter runs lazily, each time
            // the result is enumerated.
            return edges.Where(x=> x.begVertex.EqualsPtr(vertex) || x.endVertex.EqualsPtr(vertex));
        }
        public static IEnumerable<MbCurveEdge> GetEdges(this MbVertex vertex, MbSolid solid)
        {
            if (vertex is null || solid is null)
            {
                Logger.LogError("Null");
                return Enumerable.Empty<MbCurveEdge>();
            }

            // The solid fills the list passed in, and that list is returned as is.
            var edges = new List<MbCurveEdge>();
            solid.FindEdgesForVertex(vertex, edges);
            return edges;
        }

        public static Point3d ConvertToPoint3d(this MbVertex vertex)
            => new Point3d(vertex.cartPoint.x, vertex.cartPoint.y, vertex.cartPoint.z);
        public static bool IsEqualToGeometry(this MbVertex _vertex, MbVertex vertex, double tolerance = 0.0)
        {
            if (_vertex is null || vertex is null) return false;

            // Each axis is tested on its own, which makes this a box test, not a distance test.
            // With tolerance 1, (0,0,0) and (0.9,0.9,0.9) count as equal, although they are about
            // 1.56 apart. With the default tolerance 0, only exact coordinates match.
            if (Math.Abs(_vertex.cartPoint.x - vertex.cartPoint.x) > tolerance) return false;
            if (Math.Abs(_vertex.cartPoint.y - vertex.cartPoint.y) > tolerance) return false;
            if (Math.Abs(_vertex.cartPoint.z - vertex.cartPoint.z) > tolerance) return false;

            return true;
        }
        public static bool IsEqualToGeometry(this MbVertex _vertex, MbCartPoint3D vertex, double tolerance = 0.0)
        {
            if (_vertex is null || vertex is null) return false;

            // Same per-axis box test as above, against a raw point instead of a second vertex.
            if (Math.Abs(_vertex.cartPoint.x - vertex.x) > tolerance) return false;
            if (Math.Abs(_vertex.cartPoint.y - vertex.y) > tolerance) return false;
            if (Math.Abs(_vertex.cartPoint.z - vertex.z) > tolerance) return false;

            return true;
        }
        public static bool IsEqualToGeometry(this MbCartPoint3D _vertex, MbCartPoint3D vertex, double tolerance = 0.0)
        {
            if (_vertex is null || vertex is null) return false;

            // Same per-axis box test, with both sides raw points.
            if (Math.Abs(_vertex.x - vertex.x) > tolerance) return false;
            if (Math.Abs(_vertex.y - vertex.y) > tolerance) return false;
            if (Math.Abs(_vertex.z - vertex.z) > tolerance) return false;

            return true;
        }
    }
}
