using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.Graphics;

using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;


namespace VelleVel
{
    /// <summary>
    /// Highlights the objects supplied by a delegate with temporary graphics of a set colour and
    /// transparency. The defaults are red and 0.6.
    /// </summary>
    internal class ColorGraphics : IColorGraphics, IDisposable
    {
        /// <summary>
        /// Создает объект для рисовки примитивов. 
        /// </summary>
        private McTransientGraphics m_transientGraphics = new McTransientGraphics();

        private Func<IEnumerable<McObjectId>> m_getObjectIDs = () => Enumerable.Empty<McObjectId>();

        public ColorGraphics()
        {
            Color = System.Drawing.Color.Red;
            Transparency = 0.6;
        }

        /// <summary>
        /// Цвет подсветки
        /// </summary>
        public System.Drawing.Color Color { get; set; }

        /// <summary>
        /// Прозрачность подсветки
        /// </summary>
        public double Transparency { get; set; }

        /// <summary>
        /// Задать объекты для подсветки.
        /// </summary>
        /// <param name="func">Функция, которая возвращает объекты для подсветки</param>
        public void UseObjects(Func<IEnumerable<McObjectId>> func)
        {
            // A null function is logged and ignored, so the previous source stays in place.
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

        /// <summary>
        /// All earlier temporary graphics are hidden before redrawing, so repeated calls do not
        /// stack copies.
        /// </summary>
        public void Show()
        {
            // скрываем все примитивы созданные ранее
            m_transientGraphics.HideAll();

            // Получаем профили созданных сечений
            var sectionProfileIds = m_getObjectIDs();
            foreach (var geom in GetGeometries(sectionProfileIds))
            {
                geom.Color = Color;
                geom.Transparency = Transparency;
                m_transientGraphics.Show(geom);
            }
        }

        public void Dispose()
        {
            m_transientGraphics.Dispose();
        }

        /// <summary>
        /// Преобразует объекты в геометрию
        /// </summary>
        /// <param name="objectIds">ID объектов</param>
        /// <returns>Геометрию объектов</returns>
        private IEnumerable<EntityGeometry> GetGeometries(IEnumerable<McObjectId> objectIds)
        {
            // Null ids are skipped.
            foreach (var id in objectIds.Where(x => !x.IsNull))
            {
                EntityGeometry geom = null;
                // если id объекта - это плоский эскиз
                if (id.GetObjectOfType<PlanarSketch>() is PlanarSketch planarSketch)
                {
                    // continue moves on to the next id. The ids after a planar sketch are
                    // still processed, whether or not it had any geometry.
                    foreach (var g in planarSketch.GetGeometry())
                    {
                        yield return g;
                    }
                    continue;
                }

                // если id объекта - это профиль эскиза
                if (id.GetObjectOfType<SketchProfile>() is SketchProfile sketchProfile)
                {
                    geom = sketchProfile.GetCurve();
                }
                // The checks run in order, and a later match overwrites an earlier one: a
                // DbGeometry takes precedence over the FEV geometry, which takes precedence over
                // the profile curve.
                if (id.IsFEV)
                {
                    geom = Service.GetFEVGeometry(id);
                }

                var geometry = id.GetObjectOfType<DbGeometry>();
                if (geometry != null)
                    geom = geometry.Geometry;

                if (geom == null)
                {
                    Logger.LogWarning("Не удалось получить геометрию объекта {0}", id);
                    continue;
                }
                yield return geom;
            }

        }
    }
}
