/*
 * Draws preview geometry for a set of database objects as transient graphics. The caller first
 * supplies a function that yields object IDs through UseObjects. Each Show call runs that function
 * again, hides whatever was drawn before, converts each ID to geometry and shows it with the
 * current Color and Transparency. Hide clears the drawing and keeps the ID source. Dispose
 * releases the transient graphics object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Pelvira;
using Pelvira.Mc3D;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.DatabaseServices.StandardObjects;
using  Pelvira.DatabaseServices;

namespace VelleVel
{
    // Отображение различных примитивов
    class ColorGraphics : IColorGraphics
    {
        McTransientGraphics m_transientGraphics = new McTransientGraphics();

        /// <summary>
        /// Starts as an empty sequence, so Show draws nothing until UseObjects supplies a source.
        /// </summary>
        Func<IEnumerable<McObjectId>> m_getObjectIDs = () => Enumerable.Empty<McObjectId>();

        public ColorGraphics()
        {
            Color = Color.Red;
            Transparency = 0.6;
        }

        public Color Color { get; set; }

        public double Transparency { get; set; }

        public void UseObjects(Func<IEnumerable<McObjectId>> func)
        {
            // A null function is logged and ignored, and the previous source stays in use.
            if (func == null)
            {
                Logger.LogError("Null");
                return;
            }

            m_getObjectIDs = func;
        }

        public void Hide()
        {
            m_transientGraphics.HideAll();
        }

        public void Show()
        {
            // Clearing first stops repeated Show calls from stacking copies of the same geometry.
            m_transientGraphics.HideAll();

            var objectIDs = m_getObjectIDs();

            foreach (var geometry in GetGeometries(objectIDs))
            {
                geometry.Color = Color;
                geometry.Transparency = Transparency;

                m_transientGraphics.Show(geometry);
            }
        }

        /// <summary>
        /// Lazily maps each non-null ID to geometry. A planar sketch yields all of its curves and
        /// skips the remaining checks. Otherwise each later check overwrites the earlier ones, so
        /// database geometry wins over FEV geometry, which wins over a profile curve. IDs that give
        /// no geometry are logged and skipped.
        /// </summary>
        IEnumerable<EntityGeometry> GetGeometries(IEnumerable<McObjectId> objectIds)
        {
            foreach (var item in objectIds.Where(x => !x.IsNull))
            {
                EntityGeometry entityGeometry = null;

                var sketch = item.GetObjectOfType<PlanarSketch>();
                if (sketch != null)
                {
                    foreach (var pline in sketch.GetGeometry())
                    {
                        yield return pline;
                    }
                    continue;
                }

                var profile = item.GetObjectOfType<SketchProfile>();
                if (profile != null)
                {
                    entityGeometry = profile.GetCurve();
                }

                if (item.IsFEV)
                {
                    entityGeometry = Service.GetFEVGeometry(item);
                }

                var dbGeometry = item.GetObjectOfType<DbGeometry>();
                if (dbGeometry != null)
                {
                    entityGeometry = dbGeometry.Geometry;
                }

                if (entityGeometry == null)
                {
                    Logger.LogWarning("Не удалось получить геометрию объекта {0}", item);
                    continue;
                }

                yield return entityGeometry;
            }
        }

        public void Dispose()
        {
            m_transientGraphics.Dispose();
        }
    }
}
