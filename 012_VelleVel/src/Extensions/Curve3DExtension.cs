/*
 * Extension iterators that yield a curve's end points, one for each of two curve models. Each
 * result is lazy and is computed only when enumerated.
 */
using System;
using System.Collections.Generic;
using Pelvira.Geometry;
using BelneNor;
using static Pelvira.Util;

namespace VelleVel.Extensions
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
	internal static class MbCurve3DExtension
	{
		public static IEnumerable<MbCartPoint3D> GetLimitingPoints(this MbCurve3D curve)
		{
			// Because this is an iterator, the null check runs at the first enumeration, not at
			// the call.
			if (curve == null)
				throw new ArgumentNullException(GetNameOf(() => curve));
			yield return curve.GetLimitPoint(1);
			yield return curve.GetLimitPoint(2);
		}
	}

	internal static class Curve3DExtension
	{
		public static IEnumerable<Point3d> GetLimitingPoints(this Curve3d curve)
		{
			if (curve == null)
				throw new ArgumentNullException(GetNameOf(() => curve));
			Point3d starPoint = default;
			// Only the ends the curve reports having are yielded, so the sequence can hold zero,
			// one or two points.
			if (curve.HasStartPoint(ref starPoint))
				yield return starPoint;
			Point3d endPoint = default;
			if (curve.HasEndPoint(ref endPoint))
				yield return endPoint;
		}
	}
}
