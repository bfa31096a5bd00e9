/*
 * Defines a sheet-metal feature that closes corners of a sheet body along a set of chosen edges,
 * using gap, overlap and cut-type settings. The edge IDs live in a geometry container that is
 * registered at creation. Setting the edges recomputes the list of features the corner depends on
 * and moves reactor registrations from the old list to the new one. Serialization writes version
 * 4.2; majors 2 and 3 have their own readers, and when they lack a stored dependency list they set
 * a flag so the next solid build rebuilds it. The build maps the stored cut types to closed-corner
 * options and applies the corner operation edge by edge, each step working on the body the
 * previous step produced, while the gap can be bound to a document variable kept in sync through
 * the reactor and variable-update overrides.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.DatabaseServices.Events;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using NetTopology;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>Замыкание угла листового тела</summary>
    [CustomEntity("4333DD31-7FAE-4545-8243-F63F1A215C27", "SmCorner", "VelleVel.Resources.Strings.resources/SmCorner")]
    public class SmCorner : SmSheetMetalFeature, ISmCorner
    {
        /// <summary> Список из Id ребер</summary>
        private FEVContainerGroup m_edges = new FEVContainerGroup();

        /// <summary>Task 103692: Пересчет образмеривания</summary>
        public McObjectId m_idVarGap;
        /// <summary>
        /// Зазор между гранями вырезаемого тела и изгиба.
        /// </summary>
        private double m_gap;
        /// <summary>
        /// Overlap sheets flag.
        /// </summary>
        private bool m_isProlong;
        /// <summary>
        /// Флаг, чтоб накладки выходили с разных сторон углом
        /// </summary>
        private bool m_isOverlapSide;
        /// <summary>
        /// Тип углового выреза
        /// </summary>
        private SheetSolidCloseCornerType m_cornerType;
        /// <summary>
        /// Тип выреза сгиба
        /// </summary>
        private SheetSolidCloseBendsType m_bendsType;
        /// <summary>
        /// Set by the version 2 reader and by version 3 data with minor 0, neither of which stores
        /// a dependency list; BuildSolid then rebuilds the list, registers reactors and clears the
        /// flag.
        /// </summary>
        private bool m_needUpdateDependenceOnList = false;
        /// <summary> Список зависимостей данного элемента построения от других </summary>
        private List<McObjectId> m_dependenceOnList = new List<McObjectId>();

        /// <summary>
        /// Конструктор с указанием флагов создания объекта.
        /// </summary>
        /// <param name="flags"> Флаги создания объекта.</param>
        public SmCorner(CreateObjectFlags flags)
            : base(3)
        {
            // OnCreate registers m_edges in the geometry container collection; read later swaps
            // this registered container for the freshly read one, so registration must already
            // exist.
            OnCreate(flags);
        }

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public SmCorner()
            : this(CreateObjectFlags.Default)
        {
        }

        /// <summary>
        /// Type ID of custom entity.
        /// </summary>
        public static Guid TypeID
        {
            get { return McCustom3dFeature.GetTypeID(typeof(SmCorner)); }
        }

        /// <summary>
        /// Имя класса. (Система.)
        /// </summary>
        public override string _SystemName
        {
            get { return "SmCorner"; }
        }

        /// <summary>
        /// Зазор между гранями вырезаемого тела и изгиба.
        /// </summary>
        public double Gap
        {
            get
            {
                return m_gap;
            }
            set
            {
                this.ChangeValue(ref m_gap, value);
            }
        }

        /// <summary>
        /// Флаг, нужно ли накладывать пересекающиеся накладки с разных сторон.
        /// </summary>
        public bool IsProlong
        {
            get
            {
                return m_isProlong;
            }
            set
            {
                this.ChangeValue(ref m_isProlong, value);
            }
        }

        /// <summary>
        /// Флаг, чтоб накладки выходили с разных сторон углом 
        /// </summary>
        public bool IsOverlapSide
        {
            get
            {
                return m_isOverlapSide;
            }
            set
            {
                this.ChangeValue(ref m_isOverlapSide, value);
            }
        }

        /// <summary>
        /// Тип углового выреза
        /// </summary>
        public SheetSolidCloseCornerType CornerType
        {
            get
            {
                return m_cornerType;
            }
            set
            {
                this.ChangeValue(ref m_cornerType, value);
            }
        }

        /// <summary>
        /// Тип выреза сгиба
        /// </summary>
        public SheetSolidCloseBendsType BendsType
        {
            get
            {
                return m_bendsType;
            }
            set
            {
                this.ChangeValue(ref m_bendsType, value);
            }
        }

        public override string GetClassName()
        {
            return Strings.SmCorner;
        }

        /// <summary>
        /// Rebuilds m_dependenceOnList from the faces next to each stored edge. Each face id,
        /// resolved against the edge's host feature, contributes its host feature list, or its
        /// single host-or-parent id when that list is null. Example: faces yielding A, B and the
        /// list [A, C] give A, B, A, C, which the final Distinct reduces to A, B, C.
        /// </summary>
        private void UpdateDependsOnList()
        {
            // Clearing comes first, so a null or empty container leaves the list empty and no
            // reactors will be added for it.
            m_dependenceOnList.Clear();
            if (m_edges == null || m_edges.IsEmpty) return;

            foreach (var item in m_edges.IDs)
            {
                McObjectId featureID = item.HostFeatureOrParentId;
                // A null host id or an edge that cannot be converted to a kernel edge ends the
                // whole method here, not only this edge, so ids already gathered are kept without
                // the Distinct pass.
                if (featureID.IsNull) return;
                MbCurveEdge edge = item.ConvertToC3D<MbCurveEdge>();
                if (edge == null) return;

                foreach (var face in edge.GetFaces())
                {
                    McObjectId id = face.GetId(featureID);
                    // Faces whose id or host-or-parent id is null add nothing.
                    if (id.IsNull) continue;
                    if (id.HostFeatureOrParentId.IsNull)
                        continue;

                    if (id.HostFeaturesIds == null)
                        m_dependenceOnList.Add(id.HostFeatureOrParentId);
                    else
                    {
                        m_dependenceOnList.AddRange(id.HostFeaturesIds);
                    }
                }
            }
            m_dependenceOnList = m_dependenceOnList.Distinct().ToList();
        }

        public List<McObjectId> EdgeIDs
        {
            get
            {
                // The getter returns a new list, so changes by the caller do not reach the
                // container.
                return m_edges.IDs.ToList();
            }
            set
            {
                this.ChangeGeometry(() =>
                {
                    // Reactors are removed using the old dependency list before
                    // UpdateDependsOnList clears and refills it; doing it afterwards would leave
                    // the old registrations in place and unreachable. The new reactors are added
                    // only after the list is rebuilt.
                    RemoveReactors();
                    // The new edge ids are stored with this feature's ID as owner.
                    m_edges.SetParts(value, ID);
                    // The feature is placed under the parent of the first edge; with an empty list
                    // FirstOrDefault yields the default id.
                    AddToDocument(m_edges.IDs.FirstOrDefault().ParentId);
                    UpdateDependsOnList();
                    AddReactors();
                });
            }
        }

        /// <summary>
        /// Unregisters this feature from the host or parent of each dependency; AddReactors is its
        /// mirror, and the pair only balances when both see the same list.
        /// </summary>
        private void RemoveReactors()
        {
            foreach (var item in m_dependenceOnList)
            {
                item.HostFeatureOrParentId.RemoveReactor(ID);
            }
        }

        private void AddReactors()
        {
            foreach (var item in m_dependenceOnList)
            {
                item.HostFeatureOrParentId.AddReactor(ID);
            }
        }

        /// <summary>Добавить в модель костыль</summary>
        private void AddToDocument(McObjectId parentId)
        {
            // Nothing happens for a null parent id.
            if (parentId.IsNull) return;
            if (!DbEntity.DocumentID.IsNull)
            {
                // An entity already in a document is moved only while it is in edit and its parent
                // differs; otherwise it is left as is. A move removes it, sets the new parent and
                // adds it back, while an entity in no document is simply parented and added.
                if (!(DbEntity.IsInEdit) || DbEntity.ParentId.Equals(parentId)) return;
                McObjectManager.RemoveFromDocument(DbEntity);
            }
            DbEntity.ParentId = parentId;
            McObjectManager.Add2Document(DbEntity);
        }

        /// <summary>
        /// Writes data to stream.
        /// </summary>
        /// <param name="stream">Reference to McStream interface.</param>
        /// <returns> Error code.</returns>
        public override hresult write(McStream stream)
        {
            // Writes major 4, minor 2. The field order must match the version 4 branch of read,
            // and minor 2 tells read that the gap variable id follows the dependency array.
            const short majorVersion = 4;

            if (!stream.PutVersion(majorVersion, 2))
            {
                return hresult.E_FAIL;
            }

            if (base.write(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutDouble(m_gap))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutBool(m_isProlong))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutBool(m_isOverlapSide))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutEnumerable(m_cornerType))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutEnumerable(m_bendsType))
            {
                return hresult.E_FAIL;
            }

            if (m_edges.write(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutIdArr(m_dependenceOnList.ToArray()))
            {
                return hresult.E_FAIL;
            }

            stream.PutId(m_idVarGap);
           

            if (!stream.WriteVersionBlockEnd())
            {
                return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        /// <summary>
        /// Reads data from stream.
        /// </summary>
        /// <param name="stream">Reference to McStream interface.</param>
        /// <returns> Error code.</returns>
        public override hresult read(McStream stream)
        {
            // Dispatches on the stored major version: 2 and 3 go to the legacy readers, anything
            // above 4 is rejected as a size mismatch, and the rest is parsed as the current
            // layout.
            short majorVersion, minorVersion;
            if (!stream.GetVersion(out majorVersion, out minorVersion))
            {
                return hresult.E_VARSIZENOTMATCH;
            }
            // Cleared before any branch, so a legacy branch that reads no dependency list leaves
            // it empty until BuildSolid rebuilds it.
            m_dependenceOnList.Clear();

            if (majorVersion == 2)//старая тряпка
            {
                return ReadMajor2(stream);
            }
            if (majorVersion == 3)//старая тряпка
            {
                return ReadMajor3(stream, minorVersion);
            }
            if (majorVersion > 4)
            {
                return hresult.E_VARSIZENOTMATCH;
            }

            if (base.read(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            // Values are staged in locals and copied into fields only after the block end is read,
            // so a failure midway leaves the corner settings and edges unchanged.
            if (!stream.GetDouble(out double _gap))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetBool(out bool _isProlong))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetBool(out bool _isOverlapSide))
            {
                return hresult.E_FAIL;
            }


            SheetSolidCloseCornerType cornerType = default;
            if (!stream.GetEnumerable(out cornerType))
            {
                return hresult.E_FAIL;
            }


            SheetSolidCloseBendsType bendsType = default;
            if (!stream.GetEnumerable(out bendsType))
            {
                return hresult.E_FAIL;
            }
            var edges = new FEVContainerGroup();
            if (edges.read(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetIdArr(out McObjectId[] dependenceOnList))
            {
                return hresult.E_FAIL;
            }

            // Minor versions below 2 carry no gap variable id, so it resets to null; data written
            // as 4.1 ends at the dependency array.
            m_idVarGap = McObjectId.Null;
            if (minorVersion >= 2 && !stream.GetId(ref m_idVarGap))
            {
                return hresult.E_FAIL;
            }
            
            if (!stream.ReadVersionBlockEnd())
            {
                return hresult.E_FAIL;
            }

            // In normal command mode, any difference between the current and newly read settings,
            // or an edge-id set that SetIsEquals finds different, marks the geometry as changed;
            // other modes skip the comparison.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Normal)
            {
                if (m_gap != _gap || m_isProlong != _isProlong || m_isOverlapSide != _isOverlapSide
                    || m_cornerType != cornerType || m_bendsType != bendsType || !m_edges.SetIsEquals(edges.IDs))
                {
                    GeomChanged = true;
                }
            }

            m_gap = _gap;
            m_isProlong = _isProlong;
            m_isOverlapSide = _isOverlapSide;
            m_cornerType = cornerType;
            m_bendsType = bendsType;
            m_dependenceOnList = dependenceOnList.ToList();
            // The registered container is replaced in the collection before the field is
            // reassigned, so the collection and m_edges refer to the same instance afterwards.
            ReplaceGeometryContainerInCollection(m_edges, edges);
            m_edges = edges;

            return EndRead();
        }

        /// <summary> Постротить тело </summary>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();

            // No bend data is produced, and the created body is not united with the current one.
            BendsData = null;
            //выключаем по умолчанию 
            NeedToUniteCreateSolid = false;
            // A dependency rebuild deferred by a legacy read runs once here; clearing the flag
            // makes later builds skip it.
            if (m_needUpdateDependenceOnList)
            {
                UpdateDependsOnList();
                AddReactors();
                m_needUpdateDependenceOnList = false;
            }
            // LoopOut and any unlisted corner type keep the AddToAngleDraw default; LoopIn maps to
            // ExtendToBody and Ellips to the ellipse way.
            MbClosedCornerValues.MbeCloseCornerWay cornerWay = MbClosedCornerValues.MbeCloseCornerWay.ccwAddToAngleDraw; //по умолчанию
            switch (m_cornerType)
            {
                case SheetSolidCloseCornerType.LoopIn:
                    cornerWay = MbClosedCornerValues.MbeCloseCornerWay.ccwExtendToBody;
                    break;
                case SheetSolidCloseCornerType.LoopOut:
                    cornerWay = MbClosedCornerValues.MbeCloseCornerWay.ccwAddToAngleDraw;
                    break;
                case SheetSolidCloseCornerType.Ellips:
                    cornerWay = MbClosedCornerValues.MbeCloseCornerWay.ccwEllipse;
                    break;
                default:
                    break;
            }
            // Sheear and any unlisted bend type give OnBody, Circle gives the circle way, and
            // EllipsArc gives the ellipse sector.
            MbClosedCornerValues.MbeCloseBendsWay bendsWay = MbClosedCornerValues.MbeCloseBendsWay.cbwOnBody;
            switch (m_bendsType)
            {
                case SheetSolidCloseBendsType.Sheear:
                    bendsWay = MbClosedCornerValues.MbeCloseBendsWay.cbwOnBody;
                    break;
                case SheetSolidCloseBendsType.Circle:
                    bendsWay = MbClosedCornerValues.MbeCloseBendsWay.cbCircle;
                    break;
                case SheetSolidCloseBendsType.EllipsArc:
                    bendsWay = MbClosedCornerValues.MbeCloseBendsWay.cbwEllipseSector;
                    break;
                default:
                    break;
            }

            // Gap, overlap-side and prolong come from the feature; the other numeric arguments are
            // fixed constants here.
            MbClosedCornerValues cornerValues = new MbClosedCornerValues(cornerWay, bendsWay, MbClosedCornerValues.MbeCloseBendsCirclePos.bcpOutside,
                 m_gap, 0, 0, 0.4, 0.4, Math.PI / 4, m_isOverlapSide, m_isProlong);
            MbResultType res = MbResultType.rt_Success;
            // With an empty edge list the loop never runs, and the current body is returned
            // unchanged with rt_Success.
            createdSolid = currentSolid;
            MbSolid ps = currentSolid;
            // Edges are processed in container order, and each CreateSolid call works on the body
            // the previous call produced. With three edges, the second closes its corner on the
            // first result, the third on the second, and createdSolid ends as the third result.
            foreach (var item in m_edges.IDs)
            {
                // An edge id that no longer converts to a kernel curve edge aborts the whole build
                // with NullObject.
                if (item.ConvertToC3D<MbCurveEdge>() is not MbCurveEdge edge) return MbResultType.NullObject;

                res = CreateSolid(ps, cornerValues, ref createdSolid, edge);

                // Only NullObject stops the loop; other results carry on, and the method returns
                // the result of the last edge.
                if (res == MbResultType.NullObject) return res;

                ps = createdSolid;
            }
            return res;
        }

        /// <summary>Замыкание угла по одному ребру</summary>
        private MbResultType CreateSolid(MbSolid currentSolid, MbClosedCornerValues cornerValues, ref MbSolid createdSolid, MbCurveEdge edge)
        {
            // The passed edge is not used on currentSolid directly. Its reference key is matched
            // against the curve edges of currentSolid, and exactly one match is required.
            MbResultType res = MbResultType.NullObject;
            var key = SmUtils.GetRefKeyFEV(edge);

            // A null key, a body with no curve edges, or zero or several matching edges each
            // return NullObject.
            if (key.IsNull) return res;

            ICollection<MbTopologyItem> els = new List<MbTopologyItem>();
            currentSolid.GetItems(els);
            els = els.Where(n => n is MbCurveEdge).ToList();

            if (els.Count == 0) return res;

            List<MbCurveEdge> ppEdges = els.Where(n => SmUtils.GetRefKeyFEV(n).Equals(key)).Select(n => n as MbCurveEdge).ToList();

            if (ppEdges.Count != 1) return res;

            // The single matched edge is passed as both edge arguments of CloseCorner.
            res = ActionSheet.CloseCorner(currentSolid, MbeCopyMode.cm_Copy, ppEdges[0], ppEdges[0], cornerValues, new MbSNameMaker(), ref createdSolid);

            return res;
        }

        /// <summary>
        /// Процедура вызывается в момент создания экземпляра объекта и передает его флаги создания.
        /// Добавление параметров фейча в контейнер. Все параметры необходимо добавлять в 
        /// Контейнер в конструкторе с аргументами.
        /// </summary>
        /// <param name="createObjectFlags">Флаги создания объекта.</param>
        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            // Runs from the constructor, so the edge container is in the collection before any
            // read replaces it.
            Name = Strings.SmCorner;
            AddToGeometryContainerCollection(m_edges);
        }

        /// <summary> Чтение старой версии</summary>
        private hresult ReadMajor2(McStream stream)
        {
            // The version 2 layout is read through OldRead instead of base.read and holds a single
            // edge container. Settings go straight into fields, so a failure partway can leave
            // some of them changed.
            if (OldRead(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetDouble(out m_gap))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetBool(out m_isProlong))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetBool(out m_isOverlapSide))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetEnumerable(out m_cornerType))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetEnumerable(out m_bendsType))
            {
                return hresult.E_FAIL;
            }

            FEVContainer edge = new FEVContainer();

            if (edge.read(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if (!stream.ReadVersionBlockEnd())
            {
                return hresult.E_FAIL;
            }

            // The single edge becomes a one-element edge list owned by this feature; no dependency
            // list is stored, so the flag defers its rebuild to BuildSolid.
            m_edges.SetParts(new List<McObjectId>() { edge.ID }, ID);
            m_needUpdateDependenceOnList = true;

            return EndRead();
        }

        /// <summary> Чтение версии второй граф. Данные имеют версию 2 только для записи геометрии</summary>
        private hresult ReadMajor3(McStream stream, short minor)
        {
            // Version 3 uses base.read and stages values like the current reader, but it stores a
            // single edge container and no gap variable id, so m_idVarGap keeps its prior value
            // and no geometry-change comparison is made.
            if (base.read(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetDouble(out var _gap))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetBool(out var _isProlong))
            {
                return hresult.E_FAIL;
            }

            if (!stream.GetBool(out var _isOverlapSide))
            {
                return hresult.E_FAIL;
            }


            SheetSolidCloseCornerType cornerType = default;
            if (!stream.GetEnumerable(out cornerType))
            {
                return hresult.E_FAIL;
            }


            SheetSolidCloseBendsType bendsType = default;
            if (!stream.GetEnumerable(out bendsType))
            {
                return hresult.E_FAIL;
            }

            FEVContainer edge = new FEVContainer();
            if (edge.read(stream).IsFailure())
            {
                return hresult.E_FAIL;
            }

            // Only minor 1 and above carry a dependency array; minor 0 sets the rebuild flag
            // instead.
            if (minor >= 1)
            {
                if (!stream.GetIdArr(out McObjectId[] dependenceOnList))
                {
                    return hresult.E_FAIL;
                }
                m_dependenceOnList = dependenceOnList.ToList();
            }
            else
            {
                m_needUpdateDependenceOnList = true;
            }
            if (!stream.ReadVersionBlockEnd())
            {
                return hresult.E_FAIL;
            }

            m_gap = _gap;
            m_isProlong = _isProlong;
            m_isOverlapSide = _isOverlapSide;
            m_cornerType = cornerType;
            m_bendsType = bendsType;
            m_edges.SetParts(new List<McObjectId>() { edge.ID }, ID);

            return EndRead();
        }


        /// <summary> Получить мейкер для этого элемента построения</summary>
        /// <param name="parentSolid"> Родительское тело</param>
        /// <param name="createdSolid"> Созданное тело</param>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            // Builds the reference-key algorithm from the body before and after the corner
            // operation; the bend data argument is not used.
            return new ClosedCornerRKAlgorithm(parentSolid, createdSolid);
        }

        /// <summary>Возвращает список объектов, от которых зависит данный объект и который реагирует на события их изменения.</summary>
        /// <param name="AutoReplaceSubentIdByParentId">Вхождения заменить их родителями</param>
        /// <param name="RigidGeomDependsOnly"></param>
        /// <returns>Список ID</returns>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            // Returns a fresh copy of the dependency list, so callers can add to it without
            // touching the stored one.
            var list = m_dependenceOnList.Select(o => o).ToList();

            // The gap variable id is appended only when NeedAddVarsToDependsOnList allows it for
            // the given RigidGeomDependsOnly and the id is set.
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarGap.IsNull) list.Add(m_idVarGap);
            }

            return list;
        }

        /// <summary>Возвращает список объектов, которые реагируют на изменение данного объекта. </summary>
        /// <param name="idsFrom"></param>
        /// <returns></returns>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The caller's list is replaced with at most one entry, the gap variable id; the
            // method returns false in every case.
            idsFrom.Clear();
            if (!m_idVarGap.IsNull) idsFrom.Add(m_idVarGap);
            return false;


        }
        /// <summary>Обработчик события запроса изменения объекта. Метод вызывается, когда изменяется объект, определенный в GetDependsOn. 
        /// В данном методе происходит перестроение данного объекта в соответствии с изменениями объекта, от которого он зависит. </summary>
        /// <param name="ObjFrom">Обратный объект.</param>
        /// <param name="EventType">Тип события</param>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            //проверяем на null - task 109117
            var documentManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.AutoCAD);
            // If the host document or its variables manager is missing, handling stops after the
            // base reactor.
            if (documentManager == null) return;

            // The gap is copied so that m_gap changes only when ProcessReactorForVariable reports
            // success; 0 and MaxLength are passed as bounds.
            var gapRet = m_gap;

            if (ProcessReactorForVariable(documentManager, EventType, ObjFrom.ID, m_idVarGap, ref gapRet, 0, MaxLength))
            {
                m_gap = gapRet;
            }
        }

        /// <summary>Срабатывает вручную.</summary>
        protected override void UpdateVariables()
        {
            //проверяем на null - task 109117
            var documentManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.AutoCAD);
            // Without a variables manager nothing is synced. Otherwise the gap is pushed to its
            // length variable with bounds 0 and MaxLength, and m_idVarGap is passed by reference
            // so the manager can set or replace it.
            if (documentManager == null) return;

            //Task 103692: Пересчет образмеривания
            documentManager.OnUpdateVariable(ID, ref m_idVarGap, m_gap, 0, MaxLength, VariableValueType.Length, Strings.param_gap);
        }

        /// <summary>
        /// Read-only access to the gap variable id that GetDependsOn and OnGetReactorsToThis also
        /// report.
        /// </summary>
        public McObjectId GapVarID => m_idVarGap;
    }
}
