/*
 * Groups several FEVContainer parts, one per FEV id, in a HashSet and applies the
 * IGeometryContainer operations to each part. SetParts replaces the parts and moves the reactor
 * from the old parts' host features to the new ones. UpdateGeometry asks every part to refresh.
 * The stream holds parallel id and geometry arrays in a version block whose protocol number tells
 * read which coordinate system the geometries use.
 */
using System.Linq;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using BelneNor;

using VelleVel.Extensions;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class FEVContainerGroup : IMcStreamSerializable, IGeometryContainer
    {
        #region Поля
        HashSet<FEVContainer> m_solidParts = new HashSet<FEVContainer>();
        #endregion

        #region Конструкторы
        public FEVContainerGroup()
        { }

        /// <summary>
        /// Parts created here keep an empty geometry and register no reactor; SetParts does both.
        /// </summary>
        public FEVContainerGroup(IEnumerable<McObjectId> partIDs)
        {
            foreach (McObjectId objId in partIDs)
            {
                var partContainer = new FEVContainer(objId);
                m_solidParts.Add(partContainer);
            }
        }
        #endregion

        #region Свойства
        public bool IsEmpty
        {
            get { return !m_solidParts.Any(); }
        }
        public ICollection<FEVContainer> FEVContainers
        {
            get { return m_solidParts; }
        }

        public IEnumerable<McObjectId> IDs { get { return m_solidParts.Select(x => x.ID); } }

        public IEnumerable<T> ConvertToC3d<T>() where T : MbTopologyItem 
            => IDs.Select(x => x.ConvertToC3D<T>());
        
        /// <summary>
        /// Returns default when there are no parts. Otherwise it converts whichever id the set
        /// enumerates first, since a HashSet has no defined order.
        /// </summary>
        public T GetFirstPart<T>() where T : MbTopologyItem
        {
            if (IDs.Count() == 0)
                return default;
            return IDs.First().ConvertToC3D<T>();
        }
        #endregion

        #region Методы
        /// <summary>
        /// Compares ids as sets, so order and duplicates in otherIDs do not matter.
        /// </summary>
        public bool SetIsEquals(IEnumerable<McObjectId> otherIDs)
        {
            var hashOther = new HashSet<McObjectId>(IDs);
            return hashOther.SetEquals(otherIDs);
        }
        /// <summary>
        /// Removes the reactor from every current part before clearing, and each new part then
        /// registers it through SetPart. A non-FEV id makes SetPart throw, leaving the group with
        /// only the parts added before it.
        /// </summary>
        public void SetParts(IEnumerable<McObjectId> idFEVs, McObjectId idReartorTo)
        {
            foreach (var solidPart in m_solidParts)
                solidPart.RemoveReactor(idReartorTo);

            m_solidParts.Clear();
            foreach (McObjectId id in idFEVs)
            {
                var partContainer = new FEVContainer();
                partContainer.SetPart(id, idReartorTo);
                m_solidParts.Add(partContainer);
            }
        }
        #endregion

        #region Методы IGeometryContainer
        public void AddIDTo(ICollection<McObjectId> collection)
        {
            foreach (var part in m_solidParts)
                part.AddIDTo(collection);
        }

        public void AddParentIDTo (ICollection<McObjectId> collection)
        {
            foreach (var part in m_solidParts)
                part.AddParentIDTo(collection);
        }

        public bool UpdateGeometry(McObjectId idFeatureFromReactor)
        {
            var result = false;
            // There is no early exit: every part is asked to update, and the result is true if any
            // one of them changed.
            foreach (var part in m_solidParts)
            {
                if (part.UpdateGeometry(idFeatureFromReactor) == true)
                    result = true;
            }
            return result;
        }
        #endregion

        #region Методы IMcStreamSerializable
        public hresult write(McStream stream)
        {
            // Protocol 1 marks geometry written in host-solid coordinates.
            if (stream.PutVersion(1, 1) == false)
                return hresult.e_Fail;
            if (stream.PutIdArr(m_solidParts.Select(x => x.ID).ToArray()) == false)
                return hresult.e_Fail;
            if (stream.PutGeomEntArr(m_solidParts.Select(x => x.Geometry_hs_cs).ToArray()) == false)
                return hresult.e_Fail;
            if (stream.WriteVersionBlockEnd() == false)
                return hresult.e_Fail;
            return hresult.s_Ok;
        }

        public hresult read(McStream stream)
        {
            if (stream.GetVersion(out short buildNumber, out short protocolVersion) == false || buildNumber != 1)
                return hresult.e_DWG_read_file;

            // The group is cleared before the arrays are read, so a failed array read leaves it
            // empty.
            m_solidParts.Clear();

            if (stream.GetIdArr(out McObjectId[] solidPartIds) == false)
                return hresult.e_Fail;
            if (stream.GetGeomEntArr(out EntityGeometry[] solidPartGeomes) == false)
                return hresult.e_Fail;

            // Protocol 0 streams carry host-feature coordinates, the same form FEVContainer.write
            // produces; protocol 1 and above carry host-solid coordinates.
            bool bGeomInHostSolidCS = protocolVersion >= 1; // начиная 1 -  геометрия в системе координат исполнителя 

            // Ids and geometries are paired by index, so the geometry array is expected to be at
            // least as long as the id array.
            for (int i = 0; i < solidPartIds.Length; i++)
            {
                var fevContainer = new FEVContainer(solidPartIds[i], solidPartGeomes[i], bGeomInHostSolidCS);
                m_solidParts.Add(fevContainer);
            }

            if (stream.ReadVersionBlockEnd() == false)
                return hresult.e_Fail;
            return hresult.s_Ok;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }
        #endregion
    }
}
