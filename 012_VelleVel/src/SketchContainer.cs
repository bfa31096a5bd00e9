/*
 * Keeps a reference to a planar sketch together with a private copy of its geometry, so a feature
 * can tell later whether the sketch changed. SetSketch is the only place that moves the owner's
 * reactor from the old sketch to the new one. SetSketch also takes the first geometry snapshot.
 * UpdateGeometry rereads the sketch and swaps the copy only when something differs. write and read
 * store the id and the geometry in a block of format version 1.0, and Equals compares two
 * containers by sketch id and geometry regardless of order.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using System.Collections.Generic;
using System.Linq;


namespace VelleVel
{
    /// <summary>
    /// Контейнер для заранее построенного эскиза. Хранит внутри копию эскиза, полученного от PelviRa
    /// </summary>
    /// <remarks>Геометрия в контейнере привязана к ЛДСК, используемой для построения оригинального эскиза</remarks>
    internal class SketchContainer : IMcStreamSerializable, IGeometryContainer
    {
        /// <summary>
        /// Returned by read when the stored major version is anything other than 1.
        /// </summary>
        private const hresult VersionMismatch = unchecked((hresult)0x8004BA10); // Неподдерживаемая версия данных

        /// <summary>
        /// Replaced as a whole list by SetSketch, UpdateGeometry and read rather than edited in
        /// place.
        /// </summary>
        private List<EntityGeometry> m_geometries = new List<EntityGeometry>(); // Копия геометрии эскиза, привязанная к локальной СК, используемой при построении эскиза
        private McObjectId m_sketchID; // Текущий эскиз

        public SketchContainer()
        {

        }

        /// <summary>
        /// A null geometry sequence keeps the empty default list; the id is stored without
        /// attaching any reactor, unlike SetSketch.
        /// </summary>
        public SketchContainer(McObjectId sketchID, IEnumerable<EntityGeometry> geometry)
        {
            m_sketchID = sketchID;
            if (geometry != null)
                m_geometries = geometry.ToList();
        }

        /// <inheritdoc/>
        public McObjectId ID => m_sketchID;

        /// <summary>
        /// Changes only the stored id: no reactor is moved and the geometry copy is left as it was.
        /// </summary>
        public void _SetKetchID(McObjectId id)
        {
            m_sketchID = id; 
        }

        public McObjectId HostFeatureOrParentId => m_sketchID.HostFeatureOrParentId;

        /// <summary>
        /// Получить плоский эскиз
        /// </summary>
        public PlanarSketch GetSketch() => m_sketchID.GetObjectOfType<PlanarSketch>();

        /// <summary>
        /// Установить эскиз по id
        /// </summary>
        /// <param name="sketchID">id эскиза</param>
        /// <param name="idReartorTo">Реактор, который будет установлен на эскиз при смене эскиза</param>
        public void SetSketch(McObjectId sketchID, McObjectId idReartorTo)
        {
            // A null result is treated by the overload below as a request to clear the container.
            var sketch = sketchID.GetObjectOfType<PlanarSketch>();
            SetSketch(sketch, idReartorTo);
        }

        /// <summary>
        /// Установить эскиз
        /// </summary>
        /// <param name="sketch">Эскиз</param>
        /// <param name="idReartorTo">Реактор, который будет установлен на эскиз при смене эскиза</param>
        public void SetSketch(PlanarSketch sketch, McObjectId idReartorTo)
        {
            // With no sketch, the reactor is detached from the previous sketch and the id and
            // geometry are reset, leaving the container empty.
            if (sketch == null)
            {
                Logger.LogError("Null");
                m_sketchID.RemoveReactor(idReartorTo, true);
                m_sketchID = McObjectId.Null;
                m_geometries = new List<EntityGeometry>();
                return;
            }

            // The same sketch again changes nothing, so the reactor is not added twice and the
            // geometry is not refreshed; UpdateGeometry does that.
            if (sketch.ID == m_sketchID)
                return;

            // The reactor moves from the old sketch to the new one, so only the current sketch
            // notifies the owner.
            m_sketchID.RemoveReactor(idReartorTo, true);
            sketch.DbEntity.AddReactor(idReartorTo, true);

            m_sketchID = sketch.ID;
            // The geometry snapshot is taken right after switching, so Equals and write see the
            // geometry of the sketch now referenced.
            m_geometries = sketch.GetGeometryWithoutProjection(true);
        }

        /// <summary>
        /// Прочитать геометрию из эскиза
        /// </summary>
        public bool UpdateGeometry()
        {
            // Rereads the sketch and returns true only when the copy was replaced. A different
            // count replaces it at once, e.g. 3 stored and 4 read. Otherwise each new element is
            // matched to the first stored element with the same GSMarker; a missing marker or a
            // pair differing by != also replaces the list.
            var newGeometries = GetGeometry();
            if (m_geometries.Count != newGeometries.Count)
            {
                m_geometries = newGeometries;
                return true;
            }

            foreach (var newGeom in newGeometries)
            {
                var oldGeom = m_geometries.FirstOrDefault(x => x.GSMarker == newGeom.GSMarker);
                if (oldGeom == null || oldGeom != newGeom)
                {
                    m_geometries = newGeometries;
                    return true;
                }
            }
            // Same count and every new element matched: the stored copy is kept and false reports
            // no change.
            return false;
        }

        /// <summary>
        /// Прочитать геометрию из эскиза
        /// </summary>
        /// <param name="idFeatureFromReactor">Id эскиза, хранящегося в контейнере</param>
        /// <remarks>Если идентификатор idFeatureFromReactor не соответствует эскизу, хранящемуся в контейнере, то геометрия обновлена не будет</remarks>
        /// <returns></returns>
        public bool UpdateGeometry(McObjectId idFeatureFromReactor)
        {
            // Without a stored sketch or an incoming id there is nothing to compare, so no update
            // happens.
            if (m_sketchID.IsNull || idFeatureFromReactor.IsNull)
                return false;

            // The incoming id is compared with the sketch's host feature or parent, not with the
            // sketch id itself; notifications from other objects are ignored.
            if (idFeatureFromReactor != m_sketchID.HostFeatureOrParentId)
                return false;

            return UpdateGeometry();
        }

        /// <summary>
        /// Both delegate to GeometryContainerHelpers with the stored sketch id.
        /// </summary>
        public void AddIDTo(ICollection<McObjectId> collection) => GeometryContainerHelpers.AddDistinctID(m_sketchID, collection);

        public void AddParentIDTo(ICollection<McObjectId> collection) => GeometryContainerHelpers.AddDistinctParentID(m_sketchID, collection);

        public hresult write(McStream stream)
        {
            // Layout is version 1.0, a one-element id array holding the sketch id, the geometry
            // array, then the block end; read expects this order. Each failed put returns E_FAIL
            // at once.
            if (!stream.PutVersion(majorVersion: 1, minorVersion: 0))
                return hresult.E_FAIL;
            if (!stream.PutIdArr(new McObjectId[] { m_sketchID }))
                return hresult.E_FAIL;
            if (!stream.PutGeomEntArr(m_geometries.ToArray()))
                return hresult.E_FAIL;
            if (!stream.WriteVersionBlockEnd())
                return hresult.E_FAIL;
            return hresult.s_Ok;
        }

        /// <summary>
        /// Order-independent comparison: each element of geoms1 must find an element of geoms2 that
        /// IsEqualTo accepts and that flags does not yet mark as claimed. Example: [a, b] against
        /// [b, a] gives true; lists of different length give false at once.
        /// </summary>
        private bool IsSameGeoms(List<EntityGeometry> geoms1, List<EntityGeometry> geoms2)
        {
            int count = geoms1.Count();
            if (count != geoms2.Count())
                return false;

            bool[] flags = new bool[count];
            for (int i = 0; i < count; i++)
                flags[i] = false;

            for (int i = 0; i < count; i++)
            {
                bool areEqual = false;
                for (int j = 0; j < count; j++)
                {
                    if (flags[j])
                        continue;
                    if (geoms1[i].IsEqualTo(geoms2[j]))
                    {
                        areEqual = true;
                        flags[j] = true;
                    }
                }
                if (!areEqual)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Used by SmBead.read to decide whether loaded data differs from the current state; the
        /// sketch id must match and the geometry must match regardless of order.
        /// </summary>
        public bool Equals(SketchContainer other)
        {
            return (m_sketchID == other.m_sketchID) && IsSameGeoms(m_geometries, other.m_geometries);
        }

        public hresult read(McStream stream)
        {
            // Only major version 1 is accepted; the minor number is read and ignored.
            if (!stream.GetVersion(out short major, out _) || major != 1)
                return VersionMismatch;

            if (!stream.GetIdArr(out McObjectId[] ids))
                return hresult.E_FAIL;
            // An empty id array yields the default id.
            m_sketchID = ids.FirstOrDefault();

            if (!stream.GetGeomEntArr(out EntityGeometry[] geoms))
                return hresult.E_FAIL;
            m_geometries = geoms.ToList();

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.s_Ok;
        }

        public bool SupportMcStreamSerialization() => true;

        /// <summary>
        /// Получить геометрию из эскиза
        /// </summary>
        private List<EntityGeometry> GetGeometry()
        {
            // A missing sketch and a null geometry list are both logged and turned into an empty
            // list, so UpdateGeometry always gets a list to count.
            PlanarSketch sketch = m_sketchID.GetObjectOfType<PlanarSketch>();
            if (sketch == null)
            {
                Logger.LogError("Не удалось получить эскиз");
                return new List<EntityGeometry>();
            }

            // Получить всю геометрию без Projection
            List<EntityGeometry> sketchGeometry = sketch.GetGeometryWithoutProjection(true);

            if (sketchGeometry == null)
            {
                Logger.LogError("Не удалось получить геометрию эскиза эскиз");
                return new List<EntityGeometry>();
            }
            return sketchGeometry;
        }
    }
}
