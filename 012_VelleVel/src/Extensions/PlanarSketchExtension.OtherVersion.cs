/*
 * Planar sketch helpers that hide or show a sketch through its database entity and compare two
 * sketches' geometry as unordered sets. They also list sketch geometry and curves while leaving
 * out projected items. GetCurvesWithoutProjection is built on GetGeometryWithoutProjection, which
 * filters the key/geometry pairs from GetAllItemsGeometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;

namespace VelleVel.Extensions
{
    internal static class PlanarSketchExtension
    {
        /// <summary>
        /// Спрятать эскиз
        /// </summary>
        public static void HideNow(this PlanarSketch sketch)
        {
            // Visibility 0 hides and 1 shows, and each change is followed by Update on the
            // database entity.
            sketch.DbEntity.Visibility = 0;
            sketch.DbEntity.Update();
        }
        /// <summary>
        /// Показать эскиз
        /// </summary>
        public static void ShowNow(this PlanarSketch sketch)
        {
            sketch.DbEntity.Visibility = 1;
            sketch.DbEntity.Update();
        }
        /// <summary>
        /// Проверка двух эскизов на примитивное сходство geometry
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool EqualGeometry(this PlanarSketch sketch, PlanarSketch otherSketch)
        {
            if (sketch is null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => sketch));
            }

            if (otherSketch is null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => otherSketch));
            }

            var ge1 = sketch.GetGeometry(false);
            var ge2 = otherSketch.GetGeometry(false);

            // Two null geometry results count as equal sketches.
            if (ge1 is null && ge2 is null)
                return true;

            // Set comparison ignores order and duplicates, so [a, a, b] equals [b, a]. Matching
            // relies on EntityGeometry's own equality and hash code.
            var set = new HashSet<EntityGeometry>(ge1);
            return set.SetEquals(ge2);
        }
        /// <summary>
        /// Показать список геометрий без проекций
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public static List<EntityGeometry> GetGeometryWithoutProjection(this PlanarSketch sketch, bool sketchCS = false)
        {
            if (sketch is null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => sketch));
            }

            // Each pair keys a sketch item to its geometry. Pairs whose key identifies a
            // ProjectionSketchEnt are dropped, and the remaining geometries keep their original
            // order.
            return sketch.GetAllItemsGeometry(sketchCS)
                .Where(x => !x.Key.IdentifiesObjectOfType<ProjectionSketchEnt>())
                .Select(x => x.Value)
                .ToList();
        }
        /// <summary>
        /// Показать список кривых без проекций
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public static List<Curve3d> GetCurvesWithoutProjection(this PlanarSketch sketch)
        {
            if (sketch is null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => sketch));
            }

            // The geometry is taken in the default sketchCS = false form. Entries that AsCurve
            // turns into null, meaning geometry that is not a curve, are left out.
            return sketch
                .GetGeometryWithoutProjection()
                .Select(x => x.AsCurve())
                .Where(x => x != null)
                .ToList();
        }
    }
}
