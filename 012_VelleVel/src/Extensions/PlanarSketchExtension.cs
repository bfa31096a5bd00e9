/*
 * Sketch helpers that toggle visibility through the database entity and compare two sketches'
 * geometry as sets. They also extract geometry or curves while leaving out projection items. Curve
 * extraction builds on geometry extraction, which filters the sketch's items by the object type
 * their key identifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using static Pelvira.Util;

namespace VelleVel.Extensions
{
	internal static class PlanarSketchExtension
	{
		#region Public Methods

		public static void HideNow(this PlanarSketch sketch)
		{
			// Visibility 0 hides and 1 shows; each change is followed at once by Update on the
			// same entity.
			sketch.DbEntity.Visibility = 0;
			sketch.DbEntity.Update();
		}
		
		public static void ShowNow(this PlanarSketch sketch)
		{
			sketch.DbEntity.Visibility = 1;
			sketch.DbEntity.Update();
		}

		public static bool EqualGeometry(this PlanarSketch sketch, PlanarSketch otherSketch)
		{
			if (sketch == null)
				throw new ArgumentNullException(GetNameOf(() => sketch));
			if (otherSketch == null)
				throw new ArgumentNullException(GetNameOf(() => otherSketch));

			var sketchGeom = sketch.GetGeometry();
			var otherGeom = otherSketch.GetGeometry();
			if (sketchGeom == null && otherGeom == null)
				return true;
			// The set comparison ignores order and duplicates and relies on EntityGeometry
			// equality, so a sketch holding an item twice equals one holding it once.
			return new HashSet<EntityGeometry>(sketchGeom).SetEquals(otherGeom);
		}

		/// <summary>
		/// Получить вложенную геометрию без проекций
		/// </summary>
		/// <param name="sketch"></param>
		/// <param name="sketchCS"></param>
		/// <returns></returns>
		public static List<EntityGeometry> GetGeometryWithoutProjection(this PlanarSketch sketch, bool sketchCS = false)
		{
			if (sketch == null)
				throw new ArgumentNullException(GetNameOf(() => sketch));

			var geometries = sketch.GetAllItemsGeometry(sketchCS);

			// Filters on the key's object type, so projection items are dropped before their
			// geometry values are taken.
			return geometries.Where(x => !x.Key.IdentifiesObjectOfType<ProjectionSketchEnt>())
				.Select(x => x.Value).ToList();
		}

		/// <summary>
		/// Получить кривые без проекций
		/// </summary>
		/// <param name="sketch"></param>
		/// <returns></returns>
		public static List<Curve3d> GetCurvesWithoutProjection(this PlanarSketch sketch)
		{
			if (sketch == null)
				throw new ArgumentNullException(GetNameOf(() => sketch));

			// Uses the default sketchCS flag of false; geometry for which AsCurve gives null is
			// dropped.
			return GetGeometryWithoutProjection(sketch).Select(x => x.AsCurve()).Where(x => x != null).ToList();
		}

		#endregion Public Methods
	}
}
