/*
 * Vertex helpers that find the edges meeting at a vertex, either by scanning a given list or by
 * asking the solid. They also compare vertices and points coordinate by coordinate. The default
 * comparisons use a shared tolerance from the service's EqualPoint setting. Overloads with an
 * explicit tolerance let callers supply their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Geometry;
using BelneNor;

namespace VelleVel.Extensions
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
	internal static class MbVertexExtension
	{
		/// <summary>
		/// Read once at type initialisation, so later changes to the service tolerance are not seen
		/// here.
		/// </summary>
		private static double s_tolerance = Pelvira.Mc3D.Service.Tol3d.EqualPoint;

		public static IEnumerable<MbCurveEdge> GetEdges(this MbVertex vertex, IEnumerable<MbCurveEdge> edges)
		{
			// Matches by native identity through EqualsPtr, so an edge whose end lies at the same
			// spot but is a different vertex object is not returned. The filter is lazy.
			return edges.Where(x => x.begVertex.EqualsPtr(vertex) || x.endVertex.EqualsPtr(vertex));
		}

		public static IEnumerable<MbCurveEdge> GetEdges(this MbVertex vertex, MbSolid solid)
		{
			if (vertex == null || solid == null)
			{
				Logger.LogError("Null");
				return Enumerable.Empty<MbCurveEdge>();
			}

			var result = new List<MbCurveEdge>();
			// The solid fills the list passed in; null arguments are logged and give an empty
			// sequence.
			solid.FindEdgesForVertex(vertex, result);

			return result;
		}

		public static Point3d ConvertToPoint3d(this MbVertex vertex)
		{
			return new Point3d(vertex.cartPoint.x, vertex.cartPoint.y, vertex.cartPoint.z);
		}

		public static bool IsEqualToGeometry(this MbVertex _vertex, MbVertex vertex)
		{
			if (_vertex == null || vertex == null)
				return false;

			// This is a per-axis check, not a distance. With tolerance 0.001, points differing by
			// 0.0008 on every axis count as equal, though they are about 0.0014 apart.
			if (Math.Abs(_vertex.cartPoint.x - vertex.cartPoint.x) > s_tolerance)
				return false;
			if (Math.Abs(_vertex.cartPoint.y - vertex.cartPoint.y) > s_tolerance)
				return false;
			if (Math.Abs(_vertex.cartPoint.z - vertex.cartPoint.z) > s_tolerance)
				return false;

			return true;
		}

		public static bool IsEqualToGeometry(this MbVertex _vertex, MbCartPoint3D vertex)
		{
			if (_vertex == null || vertex == null)
				return false;

			if (Math.Abs(_vertex.cartPoint.x - vertex.x) > s_tolerance)
				return false;
			if (Math.Abs(_vertex.cartPoint.y - vertex.y) > s_tolerance)
				return false;
			if (Math.Abs(_vertex.cartPoint.z - vertex.z) > s_tolerance)
				return false;

			return true;
		}
		public static bool IsEqualToGeometry(this MbCartPoint3D _vertex, MbCartPoint3D vertex)
		{
			if (_vertex == null || vertex == null)
				return false;

			if (Math.Abs(_vertex.x - vertex.x) > s_tolerance)
				return false;
			if (Math.Abs(_vertex.y - vertex.y) > s_tolerance)
				return false;
			if (Math.Abs(_vertex.z - vertex.z) > s_tolerance)
				return false;

			return true;
		}

		// With a tolerance of the caller's (the forms of MbVertexExtension.OtherVersion.cs that the callers use).
		public static bool IsEqualToGeometry(this MbVertex _vertex, MbVertex vertex, double tolerance) =>
			_vertex != null && vertex != null && _vertex.cartPoint.IsEqualToGeometry(vertex.cartPoint, tolerance);
		public static bool IsEqualToGeometry(this MbVertex _vertex, MbCartPoint3D vertex, double tolerance) =>
			_vertex != null && _vertex.cartPoint.IsEqualToGeometry(vertex, tolerance);
		/// <summary>
		/// Written as not-greater-than, so a difference exactly equal to the tolerance still counts
		/// as equal.
		/// </summary>
		public static bool IsEqualToGeometry(this MbCartPoint3D _vertex, MbCartPoint3D vertex, double tolerance) =>
			_vertex != null && vertex != null && !(Math.Abs(_vertex.x - vertex.x) > tolerance)
			&& !(Math.Abs(_vertex.y - vertex.y) > tolerance) && !(Math.Abs(_vertex.z - vertex.z) > tolerance);
	}
}
