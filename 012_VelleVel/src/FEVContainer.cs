/*
 * Tracks one FEV object by id, together with a cached copy of its geometry and a flag saying which
 * coordinate system that copy uses. The copy is either in the host solid's coordinates (the id's
 * ParentId) or the host feature's (HostFeatureOrParentId). The Geometry_* properties convert the
 * cached copy on demand using the two entities' ECS matrices. SetPart and UpdateGeometry refresh
 * it from Service and store the result in host-solid coordinates. SetPart moves a reactor from the
 * old host feature to the new one, and UpdateGeometry acts only when called with that host
 * feature's id. The stream stores the geometry in host-feature coordinates.
 */
using System;
using System.Linq;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;
using System.Collections.Generic;

using VelleVel.Extensions;

namespace VelleVel
{
    public class FEVContainer : IMcStreamSerializable, IGeometryContainer
    {
        #region Поля
        McObjectId m_id;
        EntityGeometry m_geometry_lcs = new EntityGeometry();
        /// <summary>
        /// True when m_geometry_lcs is in host-solid coordinates, false when it is in host-feature
        /// coordinates. read sets it to false; SetPart and UpdateGeometry set it to true.
        /// </summary>
        bool m_bGeomInHostSolidCS = true;
        #endregion

        #region Конструкторы
        public FEVContainer()
        { }

        public FEVContainer(McObjectId idFEV)
        {
            m_id = idFEV;
        }

        /// <summary>
        /// A null geometry keeps the default instance and calls SetNull on it instead of storing
        /// null.
        /// </summary>
        public FEVContainer(McObjectId idFEV, EntityGeometry geometry_lcs, bool bGeomInHsCs)
        {
            m_id = idFEV;
            if (geometry_lcs == null)
                m_geometry_lcs.SetNull();
            else
                m_geometry_lcs = geometry_lcs;
            m_bGeomInHostSolidCS = bGeomInHsCs;
        }
        #endregion

        #region Свойства
        public bool IsEmpty { get { return m_id.IsNull; } }

        public McObjectId ID { get { return m_id; } }
        /// <summary>
        /// When the host feature and the parent are the same entity, both coordinate systems
        /// coincide, so identity is returned and no ECS is looked up.
        /// </summary>
        Matrix3d GetTfm_HS_to_HF()
        {
            if (m_id.HostFeatureOrParentId == m_id.ParentId)
                return Matrix3d.Identity;
            var ecsHS = TfmHostSolid;
            var ecsHF = TfmHostFeature;
            
            return Matrix3d.MakeRelative(ecsHS, ecsHF);
        }

        Matrix3d GetTfm_HF_to_HS()
        {
            if (m_id.HostFeatureOrParentId == m_id.ParentId)
                return Matrix3d.Identity;
            var ecsHS = TfmHostSolid;
            var ecsHF = TfmHostFeature;

            return Matrix3d.MakeRelative(ecsHF, ecsHS);
        }

        /// <summary>
        /// Falls back to identity when the parent id does not resolve to a McEntity.
        /// </summary>
        Matrix3d TfmHostSolid
        {
            get
            {
                var hs = m_id.ParentId.GetObjectOfType<McEntity>();
                if (hs is null)
                    return Matrix3d.Identity;
                hs.GetECS(out Matrix3d ecs);
                return ecs;
            }
        }
        Matrix3d TfmHostFeature
        {
            get
            {
                var hF = m_id.HostFeatureOrParentId.GetObjectOfType<McEntity>();
                if (hF is null)
                    return Matrix3d.Identity;
                hF.GetECS(out Matrix3d ecs);
                return ecs;
            }
        }
        /// <summary>
        /// Returns the cached instance itself when it is already in host-feature coordinates,
        /// otherwise a transformed copy, so a caller may receive the cached object.
        /// </summary>
        public EntityGeometry Geometry_hf_cs
        {
            get
            {
                if (m_bGeomInHostSolidCS == false)
                    return m_geometry_lcs;

                // перевели геометрию из координат исполнителя в координаты фичи
                var geom = new EntityGeometry(m_geometry_lcs);
                var tfm = GetTfm_HS_to_HF();
                geom.TransformBy(tfm);
                return geom;
            }
        }

        public EntityGeometry Geometry_hs_cs
        {
            get
            {
                if (m_bGeomInHostSolidCS == true)
                    return m_geometry_lcs;

                // перевели геометрию из координат фичи в координаты исполнителя
                var geom = new EntityGeometry(m_geometry_lcs);
                var tfm = GetTfm_HF_to_HS();
                geom.TransformBy(tfm);
                return geom;
            }
        }

        /// <summary>
        /// Applies the ECS of whichever entity the cached geometry is relative to. It works on a
        /// copy, so the cache is left untouched.
        /// </summary>
        public EntityGeometry Geometry_wcs
        {
            get
            {
                var geom = new EntityGeometry(m_geometry_lcs);

                if (m_bGeomInHostSolidCS )
                    geom.TransformBy(TfmHostSolid);
                else
                    geom.TransformBy(TfmHostFeature);

                return geom;
            }
        }

        public McObjectId HostFeatureOrParentId { get { return m_id.HostFeatureOrParentId; } }

        #endregion

        #region Методы
        /// <summary>
        /// Throws ArgumentException for a non-FEV id and does nothing when the id is unchanged. The
        /// reactor must be removed from the old host feature before m_id is replaced, because after
        /// that the old host can no longer be found. A null reactor id skips both reactor steps.
        /// </summary>
        public void SetPart(McObjectId idFEV, McObjectId idReartorTo)
        {
            if (idFEV.IsFEV == false)
                throw new ArgumentException($"Объект с id {idFEV} не является FEV");

            if (idFEV == m_id)
                return;
            // убираем реактор
            if (idReartorTo.IsNull == false)
            {
                if (m_id.IsNull == false)
                    m_id.HostFeatureOrParentId.RemoveReactor(idReartorTo, true);
                idFEV.HostFeatureOrParentId.AddReactor(idReartorTo, true);
            }

            m_id = idFEV;
            // GetGeometry returns host-solid coordinates, which is why the flag is set to true
            // right after.
            m_geometry_lcs = GetGeometry();
            m_bGeomInHostSolidCS = true;
        }
        #endregion

        #region Методы IGeometryContainer
        public void RemoveReactor(McObjectId idReartorTo)
        {
            this.HostFeatureOrParentId.RemoveReactor(idReartorTo, true);
        }

        public bool UpdateGeometry(McObjectId idFeatureFromReactor)
        {
            // Empty ids and reactor calls from any entity other than this part's host feature are
            // ignored.
            if (idFeatureFromReactor.IsNull || m_id.IsNull || idFeatureFromReactor != HostFeatureOrParentId)
                return false;

            var geometry_lcs = GetGeometry();
            // The comparison is made in host-solid coordinates within Service.Tol3d. Only a
            // difference beyond that tolerance replaces the cache and returns true.
            if (Geometry_hs_cs.IsEqualTo(geometry_lcs, Service.Tol3d, true) == false)
            {
                m_geometry_lcs = geometry_lcs;
                m_bGeomInHostSolidCS = true;
                return true;
            }
            return false;
        }

        public void AddIDTo(ICollection<McObjectId> collection)
        {
            GeometryContainerHelpers.AddDistinctID(m_id, collection);
        }

        public void AddParentIDTo(ICollection<McObjectId> collection)
        {
            GeometryContainerHelpers.AddDistinctParentID(m_id, collection);
        }

        #endregion

        public T ConvertToC3D<T>() where T : BelneNor.MbTopologyItem
        {
            return m_id.ConvertToC3D<T>();
        }

        #region Методы IMcStreamSerializable
        /// <summary>
        /// Geometry is written in host-feature coordinates, converted if needed; read relies on
        /// this by setting the flag to false.
        /// </summary>
        public hresult write(McStream stream)
        {
            if (stream.PutVersion(1, 0) == false)
                return hresult.e_Fail;
            if (stream.PutIdArr(new[] { m_id }) == false)
                return hresult.e_Fail;
            if (stream.PutGeomEntArr(new[] { Geometry_hf_cs }) == false)
                return hresult.e_Fail;
            if (stream.WriteVersionBlockEnd() == false)
                return hresult.e_Fail;
            return hresult.s_Ok;
        }

        public hresult read(McStream stream)
        {
            // A failed version read and a build number other than 1 both return e_DWG_read_file.
            if (stream.GetVersion(out short buildNumber, out short protocolVersion) == false || buildNumber != 1)
                return hresult.e_DWG_read_file;
            if (stream.GetIdArr(out McObjectId[] ids) == false)
                return hresult.e_Fail;
            // write stores single-element arrays, so only the first element of each array is
            // taken.
            m_id = ids.FirstOrDefault();

            if (stream.GetGeomEntArr(out var geoms) == false)
                return hresult.e_Fail;
            m_geometry_lcs = geoms.FirstOrDefault();
            m_bGeomInHostSolidCS = false;

            if (stream.ReadVersionBlockEnd() == false)
                return hresult.e_Fail;
            return hresult.s_Ok;
        }

        /// <summary>
        /// Compares the id and the cached geometry using the != operator; the coordinate-system
        /// flag is not part of the comparison.
        /// </summary>
        public bool Equals(FEVContainer other)
        {
            if (m_id != other.m_id) { return false; }
            if (m_geometry_lcs != other.m_geometry_lcs) { return false; }

            return true;
        }

        #endregion

        #region IBackedGeometry

        public bool SupportMcStreamSerialization()
        {
            return true;
        }
        #endregion
        #region Закрытые методы
        /// <summary>
        /// Fetches the FEV geometry from Service and transforms it by the inverse of the parent
        /// HistoryItem's ECS, putting it in that parent's local coordinates. Each failure is logged
        /// and yields an empty EntityGeometry rather than null.
        /// </summary>
        EntityGeometry GetGeometry()
        {
            EntityGeometry geometry = Service.GetFEVGeometry(m_id);

            if (geometry == null)
            {
                Logger.LogWarning("Не удалось получить геометрию по ID: {0}", m_id);
                return new EntityGeometry();
            }

            var host = m_id.ParentId.GetObjectOfType<HistoryItem>();
            if (host == null)
            {
                Logger.LogError("Не удалось получить родительский объект по ID: {0}", m_id.ParentId);
                return new EntityGeometry();
            }

            if (host.GetECS(out Matrix3d feECS) == false)
            {
                Logger.LogError("Не удалось получить систему координат фичи {0}", host.Name);
                return new EntityGeometry();
            }

            geometry.TransformBy(feECS.Inverse());
            return geometry;
        }
        #endregion

    }
}
