/*
 * Builds a sheet-metal jumper: a plate that joins two straight edges picked on two different
 * sheet-metal bodies of equal thickness, with zero, one or two bends depending on how the bodies
 * lie to each other. Setting EdgeIDs puts the feature in the document under the first edge's body.
 * Each rebuild runs BuildSolid. There a fresh CrossSolidInfo checks the edges and computes
 * candidate plate lengths, bend positions and angles. Each candidate is then drawn as a flat
 * contour, turned into a plate, bent and united with the current solid, until one result has an
 * edge lying on the second picked edge. The accepted angles stay in m_crossInfo for CreateBends,
 * while write and read persist the parameters in a 1.4 stream format, document variables feed
 * radius, length, width and shift through OnReactor, and a BooleanFeature may be created or erased
 * to unite the two bodies.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.RuntimeDecorators;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    [CustomEntity("3B7EFBE2-8041-4007-A0C0-C357EB07DFB1", "SmJumper", "VelleVel.Resources.Strings.resources/SmJumper")]
    public class SmJumper : SmSheetMetalFeature, IBends, ISmJumping
    {
        //Структура хранения информации
        private BendCollection m_bends;
        /// <summary>
        /// The picked edges, in the order the EdgeIDs setter settles on: the first one gives the
        /// feature's parent body and the starting side in CrossSolidInfo, and the second is the
        /// edge the plate must reach. The constructor registers this container for geometry
        /// tracking, which is why read swaps the loaded container into the collection before
        /// replacing the field.
        /// </summary>
        private FEVContainerGroup m_edges;

        #region Параметры, имеющие хранение в документе

        /// <summary>
        /// Направление выталкивания
        /// </summary>
        private SheetSolidJumpingType m_jumpingType = SheetSolidJumpingType.tlIntervalAndExtend;

        /// <summary>
        /// Used both by CrossSolidInfo, where a bend's arc length is (radius + coefficient ×
        /// thickness) × angle, and by every bend that CreateBend and CreateBends create.
        /// </summary>
        private double m_coefficient = 0.4;
        /// <summary>
        /// How far the plate runs out along each side normal before it bends; in the co-direct case
        /// CrossSolidInfo treats it as a starting value and may lengthen one side so that the two
        /// ends line up.
        /// </summary>
        private double m_length = 10.0;
        /// <summary>
        /// Read only by the tlIntervalFirstEdge and tlIntervalAndSeparateFirstEdge contours;
        /// UpdateVariables keeps a width variable only for those two types.
        /// </summary>
        private double m_width = 10.0;
        /// <summary>
        /// Fraction of the first base segment at which the FirstEdge contours are anchored: 0 is
        /// its start point and 1 its end point, and the shift variable is given the limits 0 and 1.
        /// </summary>
        private double m_shift = 0.5;
        /// <summary>
        /// Requested bend radius. Bends are built with m_crossInfo.m_radius instead, which starts
        /// from this value but is replaced in the co-direct case by a radius derived from the gap
        /// between the two side extensions.
        /// </summary>
        private double m_radius = 1.0;
        /// <summary>
        /// Only flips the side toward which tlIntervalFirstEdge lays out the width from the shifted
        /// point; the other contour types do not read it.
        /// </summary>
        private bool m_isReversedDirection;

        #endregion Параметры, имеющие хранение в документе

        /// <summary>
        /// Параметр показывает необходимость отображения
        /// диалогового параметра длины.
        /// </summary>
        private bool m_showLength;

        /// <summary>
        /// Параметр показывает необходимость отображения
        /// диалогового параметра радиуса.
        /// </summary>
        private bool m_showRadius;

        /// <summary>
        /// Идентификатор параметрической команды объединения пластин
        /// </summary>
        private McObjectId m_unitedBooleanFeatureId;

        /// <summary>
        /// Признак необходимости объединения пластин
        /// </summary>
        private bool m_needUnitedSolids;

        // Идентификаторы переменных документа
        public McObjectId m_idVarRadius;

        /// <summary>
        /// Like m_idVarRadius, these stay null until UpdateVariables creates a variable. The width
        /// and shift ids are deleted and nulled again whenever the jumping type is not one of the
        /// two FirstEdge types.
        /// </summary>
        public McObjectId m_idVarLength;
        public McObjectId m_idVarWidth;
        public McObjectId m_idVarShift;

        /// <summary>
        /// Snapshots of both edges' geometry in the feature's local coordinates, transformed by the
        /// inverted ECS and retaken near the end of BuildSolid. OnReactor compares them against the
        /// edges' current geometry to decide whether a change of an edge's owner moved the edge.
        /// </summary>
        private EntityGeometry m_edge1Geom_lcs = new EntityGeometry();
        private EntityGeometry m_edge2Geom_lcs = new EntityGeometry();

        /// <summary>
        /// Идентификатор параметрической команды объединения пластин
        /// </summary>
        public McObjectId UnitedBooleanFeatureID
        {
            get { return m_unitedBooleanFeatureId; }
        }

        /// <summary>
        /// Сгибы
        /// </summary>
        public IEnumerable<SheetMetalBend> Bends
        {
            get { return m_bends; }
        }

        /// <summary>
        /// Идентификаторы ребер, по которым строится отгиб и создается фантом.
        /// </summary>
        public List<McObjectId> EdgeIDs
        {
            get
            {
                // ToList builds a new list on every call, so changing the returned list does not
                // change m_edges; assign the property to change the edges.
                return m_edges.IDs.ToList();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(Util.GetNameOf(() => value));
                }
                // Every id must be an edge; an empty list passes this check.
                if (value.Any(x => !x.IsEdge))
                {
                    throw new ArgumentException("Набор содержит объекты не являющиеся ребрами тела");
                }
                // Picking the same edges again returns before the document or the geometry is
                // touched, so no rebuild is started.
                if (m_edges.SetIsEquals(value))
                {
                    return;
                }
                // With two edges the order is adjusted: if the second edge's feature lists the
                // first edge's body among its dependents, the edges are swapped. The edge whose
                // feature has the other one as a dependent then comes first and decides the parent
                // body.
                if (value.Count == 2)
                {
                    McObjectId first = value[0].ParentId;
                    McObjectId second = value[1].ParentId;

                    SmSheetMetalFeature firstFeautre = first.GetObjectOfType<SmSheetMetalFeature>();
                    SmSheetMetalFeature secondFeature = second.GetObjectOfType<SmSheetMetalFeature>();

                    if (firstFeautre != null && secondFeature != null && secondFeature.GetAllDependent().Contains

                        (first))
                    {
                        // The swap is made in place, so the caller's list is reordered as well.
                        McObjectId bf = value[0];
                        value[0] = value[1];
                        value[1] = bf;
                    }
                }

                // Moves the entity under the first edge's body before the container changes.
                // During editing it is re-added to the document when its parent differs.
                AddToDocument(value.FirstOrDefault().ParentId);

                this.ChangeGeometry(delegate
                {
                    m_edges.SetParts(value, ID);
                    // PlaceObject does nothing once the entity has a document, so this only adds
                    // it when AddToDocument left it outside one.
                    PlaceObject();
                    NotifyPropertyChanged(() => value);
                });
            }
        }

        /// <summary>
        /// коэффициент для вычисления нейтрального слоя
        /// </summary>
        [DefaultValue]
        public double Coefficient
        {
            get { return m_coefficient; }
            set { this.ChangeValue(ref m_coefficient, value); }
        }

        /// <summary>
        /// Признак обратного направления
        /// </summary>
        [DefaultValue]
        public bool IsReversedDirection
        {
            get { return m_isReversedDirection; }
            set { this.ChangeValue(ref m_isReversedDirection, value); }
        }

        /// <summary>
        /// Параметр отображения диалогового параметра длины
        /// </summary>
        public bool ShowLength
        {
            // Set by BuildSolid: false when both plates lie in the same planes and the jumper is
            // flat, in which case CreateBendsData also returns data without bend edges.
            get { return m_showLength; }
        }

        /// <summary>
        /// Параметр отображения диалогового параметра радиуса
        /// </summary>
        public bool ShowRadius
        {
            // Set by BuildSolid: true only in the Z case, the layout that is neither coplanar nor
            // co-direct, where two bends are computed from the radius.
            get { return m_showRadius; }
        }

        /// <summary>
        /// Необходимость объеденения треугольников или трапеций
        /// буливой операцией
        /// </summary>
        public bool UnitedSolids
        {
            // Reports the actual state, that is whether a boolean feature id is stored. The setter
            // only records the request in m_needUnitedSolids, and the value read back follows the
            // stored id, which only BuildSolid and read change.
            get { return !m_unitedBooleanFeatureId.IsNull; }
            set
            {
                // While IsDependentUnitedSolids is true the request is dropped without notice, so
                // the value cannot be switched off then.
                if (!IsDependentUnitedSolids)
                {
                    this.ChangeValue(ref m_needUnitedSolids, value);
                }
            }
        }

        /// <summary>
        /// Определяет есть ли зависимые трепеция или треугольник, чтобы
        /// нельзя было отменить буливую операцию объедениения
        /// </summary>
        public bool IsDependentUnitedSolids
        {
            get
            {
                if (UnitedSolids)
                {
                    // A stored id that no longer resolves to an object counts as having no
                    // dependents.
                    McObject unitedFeatureObject = McObjectManager.GetObject(m_unitedBooleanFeatureId);

                    if (unitedFeatureObject == null)
                    {
                        return false;
                    }

                    if (unitedFeatureObject.IsKindOf(BooleanFeature.TypeID))
                    {
                        BooleanFeature feature = unitedFeatureObject.Cast<BooleanFeature>();

                        // Only a BooleanFeature with at least one dependent gives true; any other
                        // object kind falls through to false.
                        return feature.GetDependent().Count > 0;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Длина выталкивания
        /// </summary>
        [DefaultValue]
        public double Length
        {
            get { return m_length; }
            set { this.ChangeValue(ref m_length, value); }
        }

        /// <summary>
        /// Радиус сгиба в выталкиваемом куске
        /// </summary>
        [DefaultValue]
        public double Radius
        {
            get { return m_radius; }
            set { this.ChangeValue(ref m_radius, value); }
        }

        /// <summary>
        /// Ширина выталкиваемой пластины
        /// </summary>
        [DefaultValue]
        public double Width
        {
            get { return m_width; }
            set { this.ChangeValue(ref m_width, value); }
        }

        /// <summary>
        /// Параметр смещения выталкиваемого куска пластины.
        /// Доступно для SheetSolidJumpingType.Interval, SheetSolidJumpingType.IntervalAndSeparate
        /// </summary>
        [DefaultValue]
        public double Shift
        {
            get { return m_shift; }
            set { this.ChangeValue(ref m_shift, value); }
        }

        /// <summary>
        /// Направление выталкивания
        /// </summary>
        [DefaultValue]
        public SheetSolidJumpingType JumpingType
        {
            get { return m_jumpingType; }
            set { this.ChangeValue(ref m_jumpingType, value); }
        }

        /// <summary>
        /// Возвращает имя класса
        /// </summary>
        public override string GetClassName()
        {
            return Strings.smJumper;
        }

        /// <summary>
        /// Добавляет объект в документ
        /// </summary>
        private void AddToDocument(McObjectId parentId)
        {
            // A null parent leaves the entity where it is.
            if (parentId.IsNull)
            {
                return;
            }

            // An entity that already has a document stays put unless it is in edit mode and its
            // parent is a different body; only then is it removed and added again under the new
            // parent.
            if (!DbEntity.DocumentID.IsNull)
            {
                if (!DbEntity.IsInEdit || DbEntity.ParentId.Equals(parentId))
                {
                    return;
                }

                McObjectManager.RemoveFromDocument(DbEntity);
            }

            // ParentId is set before Add2Document so the entity is added under the given body.
            DbEntity.ParentId = parentId;

            McObjectManager.Add2Document(DbEntity);
        }

        public SmJumper()
            : this(0)
        {
        }


        public SmJumper(CreateObjectFlags flags)
            : base(1)
        {
            Name = Strings.smJumper;

            m_edges = new FEVContainerGroup();
            m_bends = new BendCollection();

            // This registration ties m_edges to the geometry container collection; read replaces
            // this entry when it loads a new container.
            AddToGeometryContainerCollection(m_edges);
        }




        /// <summary>
        /// Returns s_False when the entity already has a document or no edges are set, E_FAIL when
        /// adding to the document fails, and S_OK after placing it under the first edge's body.
        /// </summary>
        public override hresult PlaceObject()
        {
            if (!DbEntity.DocumentID.IsNull)
            {
                return hresult.s_False;
            }

            if (m_edges.IsEmpty)
            {
                return hresult.s_False;
            }

            DbEntity.ParentId = m_edges.IDs.First().ParentId;

            if (!McObjectManager.Add2Document(DbEntity))
            {
                return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        public override bool _SupportIdStreamOptimization
        {
            get { return true; }
        }

        /// <summary>
        /// Writes version 1.4 and then the fields in a fixed order that read must follow: base
        /// data, bends, edges, jumping type, the five doubles, three flags, the four variable ids,
        /// the boolean feature id and the two edge snapshots.
        /// </summary>
        public override hresult write(McStream stream)
        {
            // Read rejects any major version other than 1 and uses the minor version to skip
            // fields that older streams lack. A new field therefore needs a higher minor version
            // here and a matching branch in read.
            if (!stream.PutVersion(1, 4))
            {
                return hresult.E_FAIL;
            }

            if ((base.write(stream)).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if ((m_bends.write(stream)).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if ((m_edges.write(stream)).IsFailure())
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutEnumerable(m_jumpingType))
            {
                return hresult.E_FAIL;
            }
            if (!stream.PutDouble(m_coefficient))
            {
                return hresult.E_FAIL;
            }
            if (!stream.PutDouble(m_length))
            {
                return hresult.E_FAIL;
            }
            if (!stream.PutDouble(m_width))
            {
                return hresult.E_FAIL;
            }
            if (!stream.PutDouble(m_shift))
            {
                return hresult.E_FAIL;
            }
            if (!stream.PutDouble(m_radius))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutBool(m_isReversedDirection))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutBool(m_showLength))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutBool(m_showRadius))
            {
                return hresult.E_FAIL;
            }

            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarLength);
            stream.PutId(m_idVarWidth);
            stream.PutId(m_idVarShift);

            if (!stream.PutId(m_unitedBooleanFeatureId))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutGeomEnt(m_edge1Geom_lcs))
            {
                return hresult.E_FAIL;
            }

            if (!stream.PutGeomEnt(m_edge2Geom_lcs))
            {
                return hresult.E_FAIL;
            }

            if (!stream.WriteVersionBlockEnd())
            {
                return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        public override hresult read(McStream stream)
        {
            // Most values are read into locals and assigned only at the end, so the Regen check
            // can compare stored against loaded values. The variable ids, m_needUnitedSolids and
            // the edge snapshots are written into the fields as they are read.
            short majorVersion;
            short minorVersion;

            if (!stream.GetVersion(out majorVersion, out minorVersion))
            {
                return hresult.E_FILEFORMAT;
            }

            if (majorVersion != 1)
            {
                return hresult.E_FILEFORMAT;
            }

            if ((base.read(stream)).IsFailure())
            {
                return hresult.E_FAIL;
            }

            // Fresh collections are read so that m_bends and m_edges still hold the old state for
            // the comparison below.
            BendCollection bends = new BendCollection();

            if ((bends.read(stream)).IsFailure())
            {
                return hresult.E_FAIL;
            }

            FEVContainerGroup edges = new FEVContainerGroup();

            if ((edges.read(stream)).IsFailure())
            {
                return hresult.E_FAIL;
            }

            SheetSolidJumpingType jumpingType = default(SheetSolidJumpingType);

            if (!stream.GetEnumerable(out jumpingType))
            {
                return hresult.E_FAIL;
            }

            double coefficient;

            if (!stream.GetDouble(out coefficient))
            {
                return hresult.E_FAIL;
            }

            double length;

            if (!stream.GetDouble(out length))
            {
                return hresult.E_FAIL;
            }

            double width;

            if (!stream.GetDouble(out width))
            {
                return hresult.E_FAIL;
            }

            double shift;

            if (!stream.GetDouble(out shift))
            {
                return hresult.E_FAIL;
            }
            double radius = 0;
            // Minor version 0 stored the radius as a serialized RadiusParameter; from version 1 on
            // it is a plain double.
            if (minorVersion == 0)
            {
                RadiusParameter radiusParameter = new RadiusParameter(this);
                if (radiusParameter.read(stream).IsFailure())
                {
                    return hresult.E_FAIL;
                }

                radius = radiusParameter.Length;
            }
            else
            {
                if (!stream.GetDouble(out radius))
                {
                    return hresult.E_FAIL;
                }
            }

            bool isReversedDirection;

            if (!stream.GetBool(out isReversedDirection))
            {
                return hresult.E_FAIL;
            }

            bool showLength;

            if (!stream.GetBool(out showLength))
            {
                return hresult.E_FAIL;
            }

            bool showRadius;

            if (!stream.GetBool(out showRadius))
            {
                return hresult.E_FAIL;
            }
            // Cleared first, so streams older than minor version 2, which lack these ids, leave
            // them null.
            m_idVarRadius = McObjectId.Null;
            m_idVarLength = McObjectId.Null;
            m_idVarWidth = McObjectId.Null;
            m_idVarShift = McObjectId.Null;
            if (minorVersion >= 2)
            {
                if (!stream.GetId(ref m_idVarRadius))
                {
                    return hresult.E_FAIL;
                }
                if (!stream.GetId(ref m_idVarLength))
                {
                    return hresult.E_FAIL;
                }
                if (!stream.GetId(ref m_idVarWidth))
                {
                    return hresult.E_FAIL;
                }
                if (!stream.GetId(ref m_idVarShift))
                {
                    return hresult.E_FAIL;
                }
            }

            McObjectId unitedBooleanFeatureId = McObjectId.Null;

            // From minor version 3 on, the boolean feature id is stored. The request flag is
            // derived from it at once, but the id itself is assigned only after the Regen
            // comparison.
            if (minorVersion >= 3)
            {
                if (!stream.GetId(ref unitedBooleanFeatureId))
                {
                    return hresult.E_FAIL;
                }

                m_needUnitedSolids = !unitedBooleanFeatureId.IsNull;
            }

            // Streams older than minor version 4 carry no snapshots, so they are taken from the
            // loaded edges' current geometry; this needs at least one edge, since First and Last
            // throw on an empty sequence.
            if (minorVersion < 4)
            {
                m_edge1Geom_lcs = Service.GetFEVGeometry(edges.IDs.First());
                m_edge2Geom_lcs = Service.GetFEVGeometry(edges.IDs.Last());
            }
            else
            {
                if (!stream.GetGeomEnt(out m_edge1Geom_lcs))
                {
                    return hresult.E_FAIL;
                }

                if (!stream.GetGeomEnt(out m_edge2Geom_lcs))
                {
                    return hresult.E_FAIL;
                }
            }

            // Проверка истории: если заданы новые данные - перестраиваем объект
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Regen)
            {
                // Only while regenerating: any difference between stored and loaded values sets
                // GeomChanged, with the doubles compared exactly. The variable ids and the edge
                // snapshots take no part in this comparison.
                if (!m_bends.Equals(bends) ||
                    !m_edges.SetIsEquals(edges.IDs) ||
                    m_jumpingType != jumpingType ||
                    m_coefficient != coefficient ||
                    m_length != length || m_width != width ||
                    m_shift != shift ||
                    m_isReversedDirection != isReversedDirection ||
                    m_showLength != showLength ||
                    m_showRadius != showRadius ||
                    !m_unitedBooleanFeatureId.Equals(unitedBooleanFeatureId) ||
                    m_radius != radius)
                {
                    GeomChanged = true;
                }
            }

            m_jumpingType = jumpingType;
            m_coefficient = coefficient;
            m_length = length;
            m_width = width;
            m_shift = shift;
            m_radius = radius;

            m_isReversedDirection = isReversedDirection;
            m_showLength = showLength;
            m_showRadius = showRadius;
            m_unitedBooleanFeatureId = unitedBooleanFeatureId;

            // The loaded container takes the old one's place in the geometry container collection
            // before the field is switched, so the collection does not keep the discarded
            // container.
            ReplaceGeometryContainerInCollection(m_edges, edges);
            m_edges = edges;

            m_bends = bends;

            return EndRead();
        }

        /// <summary>
        /// Works in three phases. First the edges are checked through a new CrossSolidInfo. Then
        /// each candidate in m_crossInfo.m_bendsInfo is tried until one reaches the second edge.
        /// Finally the optional BooleanFeature is reconciled and the edge snapshots are retaken.
        /// NeedToUniteCreateSolid stays false, since the plate is united with currentSolid inside
        /// the loop.
        /// </summary>
        protected override BelneNor.MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();

            BendsData = null;
            NeedToUniteCreateSolid = false;
            BelneNor.MbResultType result = BelneNor.MbResultType.eExprError;
            // A new analysis is made on every build from the current edges, length, radius and
            // coefficient. CreateContour, CreatePlate, CreateBend and CreateBends all read this
            // field, so it must be set here first.
            m_crossInfo = new CrossSolidInfo(m_edges, m_length, m_radius, m_coefficient);
            if (!m_crossInfo.m_isReady)
            {
                accErrorStatus(BelneNor.MbResultType.eExprError, m_crossInfo.m_errorMessage);
                return BelneNor.MbResultType.eExprError;
            }

            m_showRadius = m_crossInfo.m_isZ;
            m_showLength = !m_crossInfo.m_inOnePlace;
            bool isExtencion = false;
            // There is one candidate in the coplanar and co-direct cases and four in the Z case.
            // The loop stops at the first candidate whose union has an edge lying on the second
            // edge; a candidate that fails at any step is passed over and the next one is tried.
            foreach (BendsInfo buff in m_crossInfo.m_bendsInfo)
            {
                BelneNor.MbContour_RPArray contourArray;
                if (CreateContour(out contourArray, buff.m_length))
                {
                    BelneNor.MbSolid plateSolid = null;
                    result = CreatePlate(out plateSolid, contourArray);
                    if (result == BelneNor.MbResultType.rt_Success)
                    {
                        createdSolid = plateSolid;

                        // The second bend (angle2, name index 2) is made first, on the sheet face
                        // next to data1's pair edge at distance2. The first bend (angle, index 1)
                        // follows at distance on data1's own sheet face. A zero angle makes
                        // CreateBend pass the solid through, which is how flat and single-bend
                        // candidates skip a bend whose segment is null for a zero distance.
                        result = CreateBend(plateSolid, out createdSolid, buff.m_angle2, m_crossInfo.GetLineSegment2(buff.m_distance2), 2);
                        if (result == BelneNor.MbResultType.rt_Success)
                        {
                            plateSolid = createdSolid;
                            result = CreateBend(plateSolid, out createdSolid, buff.m_angle, m_crossInfo.GetLineSegment(buff.m_distance), 1);
                            if (result == BelneNor.MbResultType.rt_Success)
                            {
                                // The current solid is wrapped again from its native pointer, and
                                // both operands are kept with eSaveSource, so a failed candidate
                                // leaves currentSolid usable for the next one.
                                BelneNor.MbSolid initSolid = new MbSolid(currentSolid.MPtr);
                                MbSolid resultSolid = null;
                                var operParams = new MbBooleanOperationParams(
                                BelneNor.OperationType.bo_Union, true, new MbSNameMaker());
                                result = ActionSolid.BooleanResult(initSolid,
                                                                               MbeCopyMode.eSaveSource,
                                                                               createdSolid,
                                                                               MbeCopyMode.eSaveSource,
                                                                               operParams, ref resultSolid);
                                if (result == BelneNor.MbResultType.rt_Success)
                                {
                                    createdSolid = resultSolid;
                                    List<MbCurveEdge> edges = new List<MbCurveEdge>();
                                    createdSolid.GetEdges(edges);
                                    // Success test: some straight edge of the united solid must
                                    // overlap data2's base segment within Tol3d, meaning the bent
                                    // plate ends on the second body's edge.
                                    var planes = edges.Select(o => o.GetEntityGeometry().LineSeg).Where(o => o != null).ToList();
                                    foreach (var it in planes)
                                    {
                                        LineEnt3d resultObj;
                                        if (it.Overlap(m_crossInfo.m_data2.BaseSeg, out resultObj, Service.Tol3d))
                                        {
                                            isExtencion = true;
                                            break;
                                        }
                                    }

                                    if (isExtencion)
                                    {
                                        // The winning candidate's angles are kept for CreateBends,
                                        // which gives m_tryAngel2 to the first bend edge and
                                        // m_tryAngel1 to the second.
                                        m_crossInfo.m_tryAngel1 = buff.m_angle;
                                        m_crossInfo.m_tryAngel2 = buff.m_angle2;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // No candidate reached the second edge. The build fails with an empty message, and the
            // snapshots and the boolean feature state are left as they were.
            if (!isExtencion)
            {
                accErrorStatus(BelneNor.MbResultType.eExprError, "");
                return BelneNor.MbResultType.eExprError;
            }



            if (result == BelneNor.MbResultType.rt_Success)
            {
                // Computed only on success; otherwise BendsData stays null and CreateBends returns
                // at once.
                BendsData = CreateBendsData(currentSolid, createdSolid, m_crossInfo.m_data2.BaseSeg);
            }

            bool needUpdateFeature = false;
            #region Определение необходимости объеденения треугольников или трапиций буливом операцией

            // Reconciles the request flag with the actual boolean feature. A stored id that no
            // longer resolves is cleared. An existing feature that is no longer requested is
            // erased and the body held as its first other item is updated. A feature that is
            // requested but missing is created from the two edges' host bodies.
            if (UnitedSolids)
            {
                McDbEntity unitedIntsrument = m_unitedBooleanFeatureId.GetObjectOfType<McDbEntity>();

                if (unitedIntsrument == null)
                {
                    m_unitedBooleanFeatureId = McObjectId.Null;
                    m_needUnitedSolids = false;
                }
                else if (!m_needUnitedSolids)
                {
                    unitedIntsrument.Erase();

                    BooleanFeature bodyBool = unitedIntsrument.Cast<BooleanFeature>();

                    if (bodyBool != null)
                    {
                        // After the erase, the body stored as the feature's first other item is
                        // updated.
                        McObjectId existGuid = bodyBool.OtherItems.First();
                        McDbEntity existObject = existGuid.GetObjectOfType<McDbEntity>();

                        existObject.Update();
                    }

                    m_unitedBooleanFeatureId = McObjectId.Null;
                    m_needUnitedSolids = false;

                    needUpdateFeature = true;
                }
            }
            else if (m_needUnitedSolids)
            {
                result = MbResultType.eExprError;
                // Exactly two host bodies are needed: the first becomes the boolean's first item
                // and the second its other item. The early returns in this branch skip the
                // snapshot update below.
                List<McObjectId> edgeHost = m_edges.IDs.Select(o => o.GetParentId()).ToList();

                if (edgeHost.Count != 2)
                {
                    return MbResultType.eExprError;
                }

                BooleanFeature boolInstrument = new BooleanFeature();
                if (!boolInstrument.SetFirstItem(edgeHost[0]) || !boolInstrument.AddOtherItem(edgeHost[1]))
                {
                    return MbResultType.eExprError;
                }

                // The feature is added through the active document, and its id is stored only when
                // that succeeds.
                if (McDocumentsManager.GetActiveDoc().AddObject(boolInstrument.DbEntity))
                {
                    m_unitedBooleanFeatureId = boolInstrument.ID;
                    result = MbResultType.rt_Success;

                    needUpdateFeature = true;
                }
                else
                {
                    return MbResultType.eExprError;
                }
            }

            #endregion Определение необходимости объеденения треугольников или трапиций буливом операцией

            // Snapshots are taken in local coordinates: the ECS is inverted and applied to the
            // current edge geometry, the same transform OnReactor uses for its comparison.
            Matrix3d ecs;
            GetECS(out ecs);
            ecs = ecs.Inverse();
            m_edge1Geom_lcs = Service.GetFEVGeometry(m_edges.IDs.First());
            m_edge2Geom_lcs = Service.GetFEVGeometry(m_edges.IDs.Last());
            m_edge1Geom_lcs.TransformBy(ecs);
            m_edge2Geom_lcs.TransformBy(ecs);


            // The history view is refreshed only when a boolean feature was added or erased.
            if (needUpdateFeature)
            {
                History3dView.Update();
            }

            accErrorStatus(result, "");
            return result;
        }

        /// <summary>
        /// Finds two straight edges of the created solid by walking faces from the second edge. It
        /// starts at the solid's edge lying on baseSeg, takes that edge's single sheet face, moves
        /// to the face's edge that shares no vertex with the current edge, and crosses to the next
        /// unvisited face. The first such opposite edge, and the one found two faces further on,
        /// make the list. Any lookup that does not give exactly one result returns data without
        /// edges.
        /// </summary>
        private SmEdgeBendsData CreateBendsData(MbSolid currentSolid, MbSolid createdSolid, LineSeg3d baseSeg)
        {
            SmEdgeBendsData result = new SmEdgeBendsData();


            if (baseSeg == null || currentSolid == null || createdSolid == null)
            {
                return result;
            }

            // Flat coplanar jumpers (ShowLength false) get empty data, so no SheetMetalBend
            // records are made for them.
            if (!ShowLength)
            {
                return result;
            }


            List<MbCurveEdge> computedEdges = new List<MbCurveEdge>();
            List<MbCurveEdge> edges = new List<MbCurveEdge>();
            createdSolid.GetEdges(edges);

            MbCurveEdge buffEdge = null;
            foreach (MbCurveEdge it in edges)
            {
                LineSeg3d plane = it.GetEntityGeometry().LineSeg;
                if (plane != null)
                {
                    LineEnt3d resultObj;
                    if (plane.Overlap(baseSeg, out resultObj, Service.Tol3d))
                    {
                        buffEdge = it;
                        break;
                    }
                }
            }

            if (buffEdge == null)
            {
                return result;
            }

            List<MbFace> faces = buffEdge.GetSheetFaces().ToList();
            if (faces.Count != 1)
            {
                return result;
            }

            // The opposite edge is the only edge of the face that touches neither vertex of the
            // current edge; on a four-sided face that is the edge across from it.
            List<MbCurveEdge> oppositeEdges = faces[0].GetAllEdges().Where(o => !o.ContaintVertex(buffEdge.begVertex) && !o.ContaintVertex(buffEdge.endVertex)).ToList();
            if (oppositeEdges.Count != 1)
            {
                return result;
            }

            buffEdge = oppositeEdges[0];

            computedEdges.Add(buffEdge);

            List<MbFace> computedFaces = new List<MbFace>() { faces[0] };


            // To cross an edge, the code takes whichever of that edge's faces is not yet visited,
            // comparing faces by native pointer with EqualsPtr.
            faces = buffEdge.GetFaces().Where(o => computedFaces.Find(oo => oo.EqualsPtr(o)) == null).ToList();
            if (faces.Count != 1)
            {
                return result;
            }
            computedFaces.Add(faces[0]);
            oppositeEdges = faces[0].GetAllEdges().Where(o => !o.ContaintVertex(buffEdge.begVertex) && !o.ContaintVertex(buffEdge.endVertex)).ToList();
            if (oppositeEdges.Count != 1)
            {
                return result;
            }


            faces = oppositeEdges[0].GetFaces().Where(o => computedFaces.Find(oo => oo.EqualsPtr(o)) == null).ToList();
            if (faces.Count != 1)
            {
                return result;
            }
            computedFaces.Add(faces[0]);
            oppositeEdges = faces[0].GetAllEdges().Where(o => !o.ContaintVertex(oppositeEdges[0].begVertex) && !o.ContaintVertex(oppositeEdges[0].endVertex)).ToList();

            // A missing third edge leaves a one-element list, which CreateBends treats as having
            // no bends.
            if (oppositeEdges.Count == 1)
            {
                computedEdges.Add(oppositeEdges[0]);
            }

            result.m_edges = new Dictionary<MbCurveEdge, List<MbCurveEdge>>();
            // Both picked base edges map to the same list, and the same list also goes to
            // m_offsetBendEdges, which is what CreateBends reads.
            result.m_edges.Add(m_crossInfo.m_data1.BaseEdge, computedEdges);
            result.m_edges.Add(m_crossInfo.m_data2.BaseEdge, computedEdges);
            result.m_offsetBendEdges = computedEdges;

            return result;
        }

        public static Guid TypeID
        {
            get { return GetTypeID(typeof(SmJumper)); }
        }

        public override string _SystemName
        {
            get { return "SmJumper"; }
        }

        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            return null;
        }

        /// <summary>
        /// Rebuilds m_bends from m_offsetBendEdges, one SheetMetalBend per edge, and only when
        /// there are exactly two edges. Null bend data returns before the list is cleared, so the
        /// previous bends remain; data without two edges leaves the list empty.
        /// </summary>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            if (_BendsData == null)
            {
                return;
            }

            SmEdgeBendsData edgesData = _BendsData as SmEdgeBendsData;

            m_bends.Clear();
            if (edgesData.m_offsetBendEdges == null)
            {
                return;
            }

            if (edgesData.m_offsetBendEdges.Count != 2)
            {
                return;
            }

            for (int i = 0; i < edgesData.m_offsetBendEdges.Count; i++)
            {
                // An edge with no adjacent bend face adds no bend, so the list can end up with
                // fewer than two entries.
                List<MbFace> bendFeyes = edgesData.m_offsetBendEdges[i].FindAdjacentBendFaces().ToList();

                if (bendFeyes.Count == 0)
                {
                    continue;
                }

                MbFace innerFace;
                MbFace outerFace;

                bendFeyes[0].GetBendFaces(out innerFace, out outerFace);

                // The first edge, found by starting next to the second body's edge, gets
                // m_tryAngel2 and the second gets m_tryAngel1. The radius is the one
                // CrossSolidInfo used, which can differ from Radius in the co-direct case.
                SheetMetalBend bend = new SheetMetalBend(ID)
                {
                    Coefficient = m_coefficient,
                    Radius = m_crossInfo.m_radius,
                    Angle = i == 0 ? m_crossInfo.m_tryAngel2 : m_crossInfo.m_tryAngel1,
                    ConeAngle = 0,
                    InnerFaces = new MbFace_RPArray { innerFace },
                    OuterFace = new MbFace_RPArray { outerFace },
                };
                m_bends.Add(bend);
            }
        }

        /// <summary>
        /// Variable ids are added only when NeedAddVarsToDependsOnList allows it and the id is set;
        /// every picked edge id is then added as well.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            List<McObjectId> ids = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                //
                //  Дополняем список зависимостей идентификаторами переменных, используемых для установки
                //  значений параметров интерфейса.
                //
                if (!m_idVarRadius.IsNull)
                {
                    ids.Add(m_idVarRadius);
                }
                if (!m_idVarLength.IsNull)
                {
                    ids.Add(m_idVarLength);
                }
                if (!m_idVarWidth.IsNull)
                {
                    ids.Add(m_idVarWidth);
                }
                if (!m_idVarShift.IsNull)
                {
                    ids.Add(m_idVarShift);
                }
            }

            foreach (McObjectId it in m_edges.IDs)
            {
                ids.Add(it);
            }

            return ids;
        }

        /// <summary>
        /// Turns the 2D contour into a sheet solid in data1's sheet placement, using the shared
        /// thickness with its two sides at 0 and the thickness, then runs SheetSolidPlate on that
        /// result with the same contour and placement. Unless the feature is suppressed,
        /// PlateGeneratedFromEdgeRKAlgorithm then assigns reference keys relative to data1's base
        /// edge, with the reversed side normal as its up vector.
        /// </summary>
        public MbResultType CreatePlate(out MbSolid createdSolid, MbContour_RPArray contourArray)
        {
            createdSolid = null;
            MbSheetMetalValues metalData = new MbSheetMetalValues
            {
                k = 0.4,
                radius = 3.0,
                thickness = m_crossInfo.m_thickness,
                side1 = new MbSweptSide(0.0),
                side2 = new MbSweptSide(m_crossInfo.m_thickness),
            };
            List<MbSMBendNames> smBendNames = new List<MbSMBendNames>();
            MbSNameMaker_RPArray sweptNames = new MbSNameMaker_RPArray();
            sweptNames.Add(new MbSNameMaker(1, MbSNameMaker.ESides.SideNone, 0));

            MbResultType result = ActionSheet.CreateSheetSolid(
                m_crossInfo.m_data1.SheetPlacement,
                contourArray,
                true,
                metalData,
                sweptNames,
                new MbSMBendNames_RPArray(smBendNames),
                ref createdSolid);

            if (result != MbResultType.rt_Success)
            {
                return result;
            }


            MbSheetMetalValues metalValue = new MbSheetMetalValues();
            metalValue.side2 = new MbSweptSide(m_crossInfo.m_thickness);
            metalValue.side1 = new MbSweptSide(0.0);
            result = ActionSheet.SheetSolidPlate(createdSolid,
                                                 MbeCopyMode.eSaveSource,
                                                 m_crossInfo.m_data1.SheetPlacement,
                                                 contourArray,
                                                 metalValue,
                                                 new MbSNameMaker_RPArray(),
                                                 ref createdSolid);

            Vector3d up = new Vector3d(-m_crossInfo.m_data1.SideVectorMb.x, -m_crossInfo.m_data1.SideVectorMb.y, -m_crossInfo.m_data1.SideVectorMb.z);
            if (result == MbResultType.rt_Success && !IsSuppressed)
            {
                using (PlateGeneratedFromEdgeRKAlgorithm algorithm = new PlateGeneratedFromEdgeRKAlgorithm(createdSolid, m_crossInfo.m_data1.BaseEdge, up, 0))
                {
                    algorithm.Run();
                }
            }

            return result;
        }

        /// <summary>
        /// Bends the solid along lineSegment on the single sheet face that contains that line,
        /// using the coefficient and m_crossInfo's radius; index names the new topology and tags
        /// its reference keys. An angle within dTol3d of zero returns the input unchanged with
        /// success, while zero or several matching faces give eExprError.
        /// </summary>
        private MbResultType CreateBend(MbSolid currentSolid, out MbSolid createdSolid, double angle, MbLineSegment3D lineSegment, uint index)
        {
            if (Util.FEQ(angle, 0, Service.dTol3d))
            {
                createdSolid = currentSolid;
                return MbResultType.rt_Success;
            }

            createdSolid = null;
            List<MbFace> faces = new List<MbFace>();
            currentSolid.GetFaces(faces);

            faces = faces.Where(o => o.IsLineOnFace(lineSegment)).Where(o => o.IsSheetFace()).ToList();

            if (faces.Count != 1)
            {
                return MbResultType.eExprError;
            }

            var bendParams = new MbBendOverSegValues(m_coefficient, m_crossInfo.m_radius, angle, 0,
                0, false, MbeReleaseType.re_Round);
            createdSolid = null;

            MbResultType result = ActionSheet.BendSheetSolidOverSegment(
            currentSolid, MbeCopyMode.eSaveSource,
                   new MbFace_RPArray(faces), lineSegment, false, bendParams,
                 new MbSNameMaker(index),
                     ref createdSolid);

            if (result != MbResultType.rt_Success)
            {
                return result;
            }
            if (IsSuppressed)
            {
                return result;
            }

            // The items in OverlappingGeometry.NotOverlappingTopologyItems after CompareGeometry
            // are handed to the key algorithm and re-keyed below; suppressed features skip all of
            // this key work.
            OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);

            List<MbCurveEdge> newEdge = new List<MbCurveEdge>();
            createdSolid.GetEdges(newEdge);

            // The bend line is rebuilt as a LineSeg3d so it can be compared with edge segments
            // through Overlap.
            var segment = new Pelvira.Geometry.LineSeg3d(new Point3d(lineSegment.point1.x, lineSegment.point1.y, lineSegment.point1.z), new Point3d(lineSegment.point2.x, lineSegment.point2.y, lineSegment.point2.z));

            MbCurveEdge bendSegment = null;
            // The bend edge is the first edge that has no reference key and whose straight segment
            // overlaps the bend line; if there is none, no keys are assigned.
            foreach (var it1 in newEdge)
            {
                if (SmUtils.GetRefKeyFEV(it1).IsNull)
                {
                    var segment1 = it1.GetEntityGeometry().LineSeg;
                    if (segment1 != null)
                    {
                        LineEnt3d resultObj;
                        if (segment1.Overlap(segment, out resultObj, Service.Tol3d))
                        {
                            bendSegment = it1;
                            break;
                        }
                    }
                }
            }


            if (bendSegment != null)
            {
                MbSolid solid = createdSolid;
                using (var algorithm = new OverSegRKAlgorithm(solid, new List<MbCurveEdge>() { bendSegment }, OverlappingGeometry.NotOverlappingTopologyItems))
                {
                    algorithm.Run();

                    foreach (MbTopologyItem it in OverlappingGeometry.NotOverlappingTopologyItems)
                    {
                        // Each item that has a parent key gets a copy of that key with the bend
                        // index appended, so the key records which of the two bends produced the
                        // item.
                        RefKeyFEV parentTI = SmUtils.GetRefKeyFEV(it);
                        if (!parentTI.IsNull)
                        {
                            RefKeyFEV tableRefkeyFEV = new RefKeyFEV(parentTI);
                            tableRefkeyFEV.AppendData(index);
                            tableRefkeyFEV.SetToNativeFEV(SmUtils.ToNativePtr(it.MPtr));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Draws the plate outline in data1's sheet-placement coordinates. The outline goes from
        /// beg to end along the first edge's line, then to lf and rg, which are two points on that
        /// line moved by length along the in-plane side direction. The jumping type only changes
        /// where the four base points sit. Returns false when m_crossInfo is not ready, when the
        /// two edges do not both resolve, or for an unknown type.
        /// </summary>
        private bool CreateContour(out MbContour_RPArray contourArray, double length)
        {
            contourArray = new MbContour_RPArray();
            if (m_crossInfo == null || !m_crossInfo.m_isReady)
            {
                return false;
            }

            // Both picked ids must still resolve to edges of the current model.
            if (m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList().Count != 2)
            {
                return false;
            }

            Line3d baseLine = m_crossInfo.m_data1.BaseSeg.Line;
            MbCartPoint beg = null;
            MbCartPoint end = null;
            MbCartPoint rg = null;
            MbCartPoint lf = null;
            switch (m_jumpingType)
            {
                // beg and end are the first edge's end points, and rg and lf are the second edge's
                // end points projected onto the first edge's line. Comparing parameters on that
                // line shows whether the edges run the same way. The second edge's end on beg's
                // side becomes rg and the other becomes lf, so the outline beg→end→lf→rg does not
                // cross itself.
                case SheetSolidJumpingType.tlIntervalAndExtend:
                    {
                        beg = new MbCartPoint(m_crossInfo.m_data1.BegPoint);
                        end = new MbCartPoint(m_crossInfo.m_data1.EndPoint);

                        MbCartPoint3D beg1 = m_crossInfo.m_data1.BaseEdge.begVertex.cartPoint;
                        MbCartPoint3D end1 = m_crossInfo.m_data1.BaseEdge.endVertex.cartPoint;
                        MbCartPoint3D beg2 = m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint;
                        MbCartPoint3D end2 = m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint;

                        double param11 = baseLine.ParamOf(new Point3d(beg1.x, beg1.y, beg1.z), Service.Tol3d);
                        double param12 = baseLine.ParamOf(new Point3d(end1.x, end1.y, end1.z), Service.Tol3d);

                        double param21 = baseLine.ParamOf(new Point3d(beg2.x, beg2.y, beg2.z), Service.Tol3d);
                        double param22 = baseLine.ParamOf(new Point3d(end2.x, end2.y, end2.z), Service.Tol3d);

                        if (param11 < param12)
                        {
                            if (param21 < param22)
                            {
                                rg = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
                                lf = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
                            }
                            else
                            {
                                rg = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
                                lf = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
                            }
                        }
                        else
                        {
                            if (param21 > param22)
                            {
                                rg = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
                                lf = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
                            }
                            else
                            {
                                rg = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
                                lf = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
                            }
                        }

                        break;
                    }
                // Both sides come from the second edge projected onto the first edge's line; rg
                // and lf are copies of beg and end, so moving them below leaves beg and end in
                // place.
                case SheetSolidJumpingType.tlSeparateAndExtend:
                    {
                        beg = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.endVertex.cartPoint));
                        end = m_crossInfo.m_data1.ProjPoint(GetProjPoint(baseLine, m_crossInfo.m_data2.BaseEdge.begVertex.cartPoint));
                        rg = new MbCartPoint(beg);
                        lf = new MbCartPoint(end);
                        break;
                    }
                // Only the first edge's end points are used, on both sides of the outline.
                case SheetSolidJumpingType.tlIntervalAndSeparate:
                    {
                        beg = new MbCartPoint(m_crossInfo.m_data1.BegPoint);
                        end = new MbCartPoint(m_crossInfo.m_data1.EndPoint);
                        rg = new MbCartPoint(beg);
                        lf = new MbCartPoint(end);
                        break;
                    }
                // Anchors at the point a fraction m_shift along the first base segment and spans
                // the width along the line's direction from there, backward when
                // IsReversedDirection is set. Example: segment parameters 0 and 100 with shift
                // 0.25 give t = 25, so the span starts at the point of parameter 25.
                case SheetSolidJumpingType.tlIntervalFirstEdge:
                    {
                        var t1 = baseLine.ParamOf(m_crossInfo.m_data1.BaseSeg.StartPoint, Service.Tol3d);
                        var t2 = baseLine.ParamOf(m_crossInfo.m_data1.BaseSeg.EndPoint, Service.Tol3d) - t1;
                        var t = t1 + t2 * m_shift;
                        var midPoint = baseLine.EvalPoint(t);
                        MbCartPoint3D mbp1 = new MbCartPoint3D(midPoint.X, midPoint.Y, midPoint.Z);
                        MbCartPoint3D mbp2 = new MbCartPoint3D(midPoint.X, midPoint.Y, midPoint.Z);
                        double width = m_width;

                        MbVector3D v = new MbVector3D(baseLine.Direction.X * width, baseLine.Direction.Y * width, baseLine.Direction.Z * width);

                        if (m_isReversedDirection)
                        {
                            mbp1 = mbp1.Move(-v);
                        }
                        else
                        {
                            mbp2 = mbp2.Move(v);
                        }

                        beg = m_crossInfo.m_data1.ProjPoint(mbp1);
                        end = m_crossInfo.m_data1.ProjPoint(mbp2);

                        rg = new MbCartPoint(beg);
                        lf = new MbCartPoint(end);
                        break;
                    }
                // Same anchor as above, but the span is centred on it: half the width, scaled on
                // the line direction, is laid out each way, and IsReversedDirection has no effect.
                case SheetSolidJumpingType.tlIntervalAndSeparateFirstEdge:
                    {
                        var t1 = baseLine.ParamOf(m_crossInfo.m_data1.BaseSeg.StartPoint, Service.Tol3d);
                        var t2 = baseLine.ParamOf(m_crossInfo.m_data1.BaseSeg.EndPoint, Service.Tol3d) - t1;
                        var t = t1 + t2 * m_shift;
                        var midPoint = baseLine.EvalPoint(t);
                        MbCartPoint3D mbp1 = new MbCartPoint3D(midPoint.X, midPoint.Y, midPoint.Z);
                        MbCartPoint3D mbp2 = new MbCartPoint3D(midPoint.X, midPoint.Y, midPoint.Z);
                        double width = m_width / 2.0;

                        MbVector3D v = new MbVector3D(baseLine.Direction.X * width, baseLine.Direction.Y * width, baseLine.Direction.Z * width);



                        mbp1 = mbp1.Move(-v);
                        mbp2 = mbp2.Move(v);


                        beg = m_crossInfo.m_data1.ProjPoint(mbp1);
                        end = m_crossInfo.m_data1.ProjPoint(mbp2);

                        rg = new MbCartPoint(beg);
                        lf = new MbCartPoint(end);
                        break;
                    }

                default:
                    return false;
            }

            // rg and lf are moved by length along data1's SheetVector2d. In every branch they are
            // objects separate from beg and end, so beg and end keep their positions.
            rg.Move(m_crossInfo.m_data1.SheetVector2d * length);
            lf.Move(m_crossInfo.m_data1.SheetVector2d * length);

            MbContour contour = new MbContour(new List<MbCurve>()
                                                {
                                                    new MbLineSegment(beg,  end),
                                                    new MbLineSegment(end,  lf),
                                                    new MbLineSegment( lf, rg),
                                                    new MbLineSegment( rg, beg)
                                                }, true);

            contour.InitClosed(true);
            contourArray.Add(contour);
            return true;
        }

        /// <summary>
        /// Foot of the perpendicular from point onto line, found by taking the point's parameter on
        /// the line and evaluating the line at that parameter; a null argument returns null.
        /// </summary>
        private MbCartPoint3D GetProjPoint(Line3d line, MbCartPoint3D point)
        {
            if (line == null || point == null)
            {
                return null;
            }

            Point3d p = new Point3d(point.x, point.y, point.z);
            double param = line.ParamOf(p, Service.Tol3d);
            p = line.EvalPoint(param);

            return new MbCartPoint3D(p.X, p.Y, p.Z);
        }

        /// <summary>
        /// Clears idsFrom and adds each variable id that is set; the picked edges are not added
        /// here.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();

            if (!m_idVarRadius.IsNull)
            {
                idsFrom.Add(m_idVarRadius);
            }
            if (!m_idVarLength.IsNull)
            {
                idsFrom.Add(m_idVarLength);
            }
            if (!m_idVarWidth.IsNull)
            {
                idsFrom.Add(m_idVarWidth);
            }
            if (!m_idVarShift.IsNull)
            {
                idsFrom.Add(m_idVarShift);
            }

            return false;
        }

        /// <summary>
        /// Acts only on MEMORY events, after the base class has handled them. A change from a
        /// document variable copies its value into the first of radius, length, width or shift
        /// whose variable id matches. A change from any other object runs the edge geometry check
        /// below.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            if (EventType != ReactorType.MEMORY)
            {
                return;
            }

            if (ObjFrom.IsKindOf(m_variableGuid)) // если от переменной
            {
                // The variables manager comes from the document that hosts the feature; without
                // one, nothing is changed.
                DocumentVariablesManager dm = ID.IdHostDoc.GetObjectOfType<McDocument>()?.
                    GetDocumentVariablesManager(Constraint2dNetType.Constraint2dNetType1);
                if (dm == null)
                {
                    return;
                }

                bool isProcessed = false;
                // paramValue is reset to the matching field before each check, and isProcessed
                // skips the later checks once one variable has matched, so one event updates at
                // most one parameter.
                double paramValue = m_radius;

                //  Определяем, какую переменную обработал deReactor
                if (!isProcessed && ProcessReactorForVariable(dm, EventType, ObjFrom.ID, m_idVarRadius,
                    ref paramValue, MinRadius, MaxLength))
                {
                    m_radius = paramValue;
                    isProcessed = true;
                }

                paramValue = m_length;
                if (!isProcessed && ProcessReactorForVariable(dm, EventType, ObjFrom.ID, m_idVarLength,
                    ref paramValue, MinRadius, MaxLength))
                {
                    m_length = paramValue;
                    isProcessed = true;
                }

                paramValue = m_width;
                if (!isProcessed && ProcessReactorForVariable(dm, EventType, ObjFrom.ID, m_idVarWidth,
                    ref paramValue, MinRadius, MaxLength))
                {
                    m_width = paramValue;
                    isProcessed = true;
                }

                // The shift variable has limits 0 and 1, matching its use as a fraction of the
                // first edge.
                paramValue = m_shift;
                if (!isProcessed && ProcessReactorForVariable(dm, EventType, ObjFrom.ID, m_idVarShift,
                    ref paramValue, 0, 1))
                {
                    m_shift = paramValue;
                    isProcessed = true;
                }
            }
            else
            {
                // Skipped when GeomChanged is already set, when there are not exactly two edges,
                // or when ChangesMask has none of the bits in 6. The current edge geometry is
                // brought into local coordinates the same way BuildSolid stores its snapshots, so
                // GeomChanged is set only when an edge moved relative to the feature.
                if (!GeomChanged && m_edges.IDs.Count() == 2 && (ObjFrom.ChangesMask & 6) > 0)
                {
                    McObjectId id1 = m_edges.IDs.First();
                    McObjectId id2 = m_edges.IDs.Last();

                    EntityGeometry e1 = Service.GetFEVGeometry(id1);
                    EntityGeometry e2 = Service.GetFEVGeometry(id2);
                    Matrix3d ecs;
                    GetECS(out ecs);
                    ecs = ecs.Inverse();

                    e1.TransformBy(ecs);
                    e2.TransformBy(ecs);

                    bool isOK1 = m_edge1Geom_lcs.IsEqualTo(e1);
                    bool isOK2 = m_edge2Geom_lcs.IsEqualTo(e2);

                    if (!isOK1 || !isOK2)
                    {
                        GeomChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Creates or refreshes the radius and length variables for every jumping type. Width and
        /// shift variables exist only for the two FirstEdge types and are deleted, with their ids
        /// nulled, for all others. Does nothing when the host document has no variables manager.
        /// </summary>
        protected override void UpdateVariables()
        {
            DocumentVariablesManager dm = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Constraint2dNetType1);
            if (dm == null)
            {
                return;
            }

            dm.OnUpdateVariable(ID, ref m_idVarRadius, m_radius, MinRadius, MaxLength, VariableValueType.kRealPositiveValue, Strings.param_curling_radius);
            dm.OnUpdateVariable(ID, ref m_idVarLength, m_length, MinRadius, MaxLength, VariableValueType.kDistancePositiveValue, Strings.param_jumper_length);

            if (m_jumpingType == SheetSolidJumpingType.tlIntervalFirstEdge || m_jumpingType == SheetSolidJumpingType.tlIntervalAndSeparateFirstEdge)
            {
                dm.OnUpdateVariable(ID, ref m_idVarWidth, m_width, 0, MaxLength, VariableValueType.kDistancePositiveValue, Strings.param_jumper_width);
                dm.OnUpdateVariable(ID, ref m_idVarShift, m_shift, 0, 1, VariableValueType.kDistancePositiveValue, Strings.param_jumper_shift);

                return;
            }

            dm.DeleteVariable(m_idVarWidth, DeletionMethod.kDeleteByObject);
            m_idVarWidth = McObjectId.Null;
            dm.DeleteVariable(m_idVarShift, DeletionMethod.kDeleteByObject);
            m_idVarShift = McObjectId.Null;
        }

        /// <summary>
        /// Идентификатор переменной радиуса
        /// </summary>
        public McObjectId RadiusVarID
        {
            get { return m_idVarRadius; }
        }

        /// <summary>
        /// Идентификатор переменной длины
        /// </summary>
        public McObjectId LengthVarID
        {
            get { return m_idVarLength; }
        }

        /// <summary>
        /// Идентификатор переменной ширины
        /// </summary>
        public McObjectId WidthVarID
        {
            get { return m_idVarWidth; }
        }

        /// <summary>
        /// Идентификатор переменной смещения
        /// </summary>
        public McObjectId ShiftVarID
        {
            get { return m_idVarShift; }
        }

        /// <summary>
        /// Result of the last edge analysis, replaced at the start of every BuildSolid; it is null
        /// until the first build, which CreateContour checks for.
        /// </summary>
        private CrossSolidInfo m_crossInfo;
        /// <summary>
        /// Analyses the two picked edges once, in its constructor. m_isReady becomes true only if
        /// every check in InitialEdges passes, and then m_data1, m_data2, the layout flags and
        /// m_bendsInfo are filled. On failure m_errorMessage may hold the reason; the plane test,
        /// SetEdges and ComputZParameters fail without setting one.
        /// </summary>
        private class CrossSolidInfo
        {
            /// <summary>
            /// True when both side normals point the same way, so the candidate has a single bend
            /// of about π radians.
            /// </summary>
            private bool m_isCoDirect;
            public bool m_isReady;
            /// <summary>
            /// Set by CheckOnePlane when both plates occupy the same two planes; the jumper is then
            /// a flat plate with no bends.
            /// </summary>
            public bool m_inOnePlace;
            /// <summary>
            /// Set only in the layout that is neither coplanar nor co-direct, where two bends are
            /// computed.
            /// </summary>
            public bool m_isZ;

            public CurrentData m_data1;
            public CurrentData m_data2;
            /// <summary>
            /// m_oppositePoint1 is the start of data1's base segment, and m_oppositePoint2 is its
            /// projection onto data2's base line; the side extensions start from these two points.
            /// </summary>
            private Point3d m_oppositePoint1;
            private Point3d m_oppositePoint2;

            public double m_length = 10.0;
            public double m_thickness;
            /// <summary>
            /// Starts as the feature's Radius. ComputZParameters overwrites it in the co-direct
            /// case, and the bends are made with this value.
            /// </summary>
            public double m_radius;
            private double m_coefficient = 0.4;

            /// <summary>
            /// Candidate plates, in the order BuildSolid tries them.
            /// </summary>
            public List<BendsInfo> m_bendsInfo = new List<BendsInfo>();
            /// <summary>
            /// Written by BuildSolid from the accepted candidate and read by CreateBends.
            /// </summary>
            public double m_tryAngel1;
            public double m_tryAngel2;
            public string m_errorMessage;

            public CrossSolidInfo(FEVContainerGroup edges, double length, double radius, double coefficient)
            {
                m_length = length;
                m_radius = radius;
                m_coefficient = coefficient;
                if (!InitialEdges(edges))
                {
                    return;
                }


                m_isReady = true;
            }


            /// <summary>
            /// Bend line for the first bend: data1's base edge on its sheet face, moved distance
            /// along data1's side normal. Returns null when the analysis is not ready or the
            /// distance is not positive.
            /// </summary>
            public MbLineSegment3D GetLineSegment(double distance)
            {
                if (!m_isReady)
                {
                    return null;
                }

                return CreateSegment(m_data1.SheetFace, m_data1.BaseEdge, m_data1.SideVectorMb, distance);
            }

            /// <summary>
            /// Bend line for the second bend: the pair edge of data1's base edge, on that edge's
            /// first sheet face, moved by the same side normal.
            /// </summary>
            public MbLineSegment3D GetLineSegment2(double distance)
            {
                if (!m_isReady)
                {
                    return null;
                }

                MbCurveEdge edge = m_data1.BaseEdge.GetPairEdge();

                var face = edge.GetSheetFaces().First();


                return CreateSegment(face, edge, m_data1.SideVectorMb, distance);
            }

            /// <summary>
            /// Runs the checks in a fixed order, and the first failing check ends the analysis. The
            /// order is: two resolvable edges, different parent bodies, equal thickness within
            /// tolerance, straight edges, overlapping projections, then the plane test, the choice
            /// of working edges and the bend parameters. m_thickness must be set before
            /// CheckOnePlane, which compares plane distances with it.
            /// </summary>
            private bool InitialEdges(FEVContainerGroup container)
            {
                var edges = container.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList();
                if (edges.Count != 2)
                {
                    m_errorMessage = Strings.SmBuildResult_Jumper_NeedTwoEdges;
                    return false;
                }

                var parentIds = container.IDs.Select(o => o.ParentId).ToList();
                if (parentIds[0] == parentIds[1])
                {
                    m_errorMessage = Strings.SmBuildResult_Jumper_DifferentSolids;
                    return false;
                }

                m_thickness = edges[0].GetThicknessMetal();
                if (!Util.FEQ(m_thickness, edges[1].GetThicknessMetal(), Service.Tol3d.EqualPoint))
                {
                    m_errorMessage = Strings.SmBuildResult_Jumper_DifferentThickness;
                    return false;
                }

                LineSeg3d seg1 = edges[0].GetEntityGeometry().LineSeg;
                LineSeg3d seg2 = edges[1].GetEntityGeometry().LineSeg;

                if (seg1 == null || seg2 == null)
                {
                    m_errorMessage = Strings.SmBuildResult_Jumper_MustBeLinearEdges;
                    return false;
                }

                if (seg1 == null || seg2 == null)
                {
                    m_errorMessage = Strings.SmBuildResult_Jumper_MustBeParallelEdges;
                    return false;
                }


                if (!IsOppositeSegments(seg1, seg2))
                {
                    m_errorMessage = Strings.SmBuildResult_Jumper_EdgesProjectionNotIntersect;
                    return false;
                }


                if (!CheckOnePlane(edges[0], edges[1], out m_inOnePlace))
                {
                    return false;
                }

                m_data1 = new CurrentData(edges[0]);
                m_data2 = new CurrentData(edges[1]);



                if (!SetEdges(edges[0], edges[1]))
                {
                    return false;
                }

                if (!ComputZParameters())
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Создает отрезок линии сгиба
            /// </summary>
            private MbLineSegment3D CreateSegment(MbFace sheetFace, MbCurveEdge edge, MbVector3D vector, double distance)
            {
                // Looks for edge among the oriented edges of the face's loops and offsets it by
                // vector × distance; the segment runs from the oriented edge's end to its begin.
                // Returns null if an input is missing, the distance is not positive, or the edge
                // is not on the face.
                if (sheetFace == null || edge == null || vector == null || distance <= 0)
                {
                    return null;
                }


                for (int i = 0; i < sheetFace.loopsCount; ++i)
                {
                    MbLoop loop = sheetFace.GetLoop(new SizeT(i));

                    for (uint j = 0; j < loop.edgesCount; j++)
                    {
                        MbOrientedEdge buff = loop.GetOrientedEdge(j);

                        if (buff.curveEdge.EqualsPtr(edge))
                        {
                            MbCartPoint3D end = new MbCartPoint3D(buff.endVertex.cartPoint);
                            MbCartPoint3D beg = new MbCartPoint3D(buff.begVertex.cartPoint);
                            end.Move(GetSideVector(vector, distance));
                            beg.Move(GetSideVector(vector, distance));
                            return new MbLineSegment3D(end, beg);
                        }
                    }
                }
                return null;
            }


            public MbVector3D GetSideVector(MbVector3D vector, double distance)
            {

                return new MbVector3D(vector.x * distance, vector.y * distance, vector.z * distance);
            }


            /// <summary>
            /// Line between the two extension segments. When their lines meet, it is the line
            /// through the meeting point along the average of their directions; when they are
            /// parallel it is begSeg's own line; otherwise it is null. Example: directions (1,0,0)
            /// and (0,1,0) meeting at the origin give a line through the origin along (0.5,0.5,0).
            /// </summary>
            private Line3d GetMiddleSeg(LineSeg3d begSeg, LineSeg3d endSeg)
            {
                if (begSeg == null || endSeg == null)
                {
                    return null;
                }

                Point3d p = new Point3d();
                if (begSeg.Line.IntersectWith(endSeg.Line, ref p))
                {
                    var res = new Vector3d((begSeg.Line.Direction.X + endSeg.Line.Direction.X) / 2, (begSeg.Line.Direction.Y + endSeg.Line.Direction.Y) / 2, (begSeg.Line.Direction.Z + endSeg.Line.Direction.Z) / 2);


                    return new Line3d(p, res);

                }
                else if (begSeg.Line.IsParallelTo(endSeg.Line))
                {
                    return begSeg.Line;
                }
                else
                {
                    return null;
                }
            }



            /// <summary>
            /// Fills m_bendsInfo for one of three layouts; seg1 and seg2 are the side extensions of
            /// length m_length that start from the two opposite points.
            /// </summary>
            private bool ComputZParameters()
            {
                m_isZ = false;

                Vector3d v1 = m_data1.SideVector3d;
                Vector3d v2 = m_data2.SideVector3d;

                LineSeg3d seg1 = new LineSeg3d(m_oppositePoint1, v1 * m_length);
                LineSeg3d seg2 = new LineSeg3d(m_oppositePoint2, v2 * m_length);

                // Coplanar: one flat candidate that spans the gap between the base segments. It is
                // valid only if each extension of that gap length overlaps the other over its full
                // length, that is if the edges face each other. Co-direct sides in one plane fail
                // at once.
                if (m_inOnePlace)
                {
                    if (m_isCoDirect)
                    {
                        return false;
                    }
                    double distance = m_data1.BaseSeg.DistanceTo(m_data2.BaseSeg);
                    m_bendsInfo.Add(new BendsInfo(distance, 0, 0));
                    LineSeg3d seg1_1 = new LineSeg3d(m_oppositePoint1, m_data1.SideVector3d * distance);
                    LineSeg3d seg2_2 = new LineSeg3d(m_oppositePoint2, m_data2.SideVector3d * distance);

                    LineEnt3d buff;
                    if (!seg1_1.Overlap(seg2_2, out buff, Service.Tol3d))
                    {
                        return false;
                    }

                    return Util.FEQ(seg1_1.Length, buff.LengthOfCurve, Service.dTol3d);
                }
                else if (m_isCoDirect)
                {
                    // Co-direct and not coplanar: one candidate with a single bend, whose radius
                    // and angle come from the geometry rather than from the Radius property.
                    // Extensions that already cross the other one's line fail.
                    double distance1 = m_length;
                    double distance2 = m_length;
                    Point3d point = new Point3d();
                    Point3d point2 = new Point3d();
                    if (seg1.IntersectWith(seg2.Line, ref point) || seg2.IntersectWith(seg1.Line, ref point2))
                    {
                        return false;
                    }

                    var middleSeg = GetMiddleSeg(seg1, seg2);


                    if (middleSeg == null)
                    {
                        return false;
                    }
                    bool reverse = false;
                    double angle = v1.GetAngleTo(v2);


                    // Parallel sides: the extension that reaches less far is lengthened so that
                    // both ends lie level along the side direction, judged by the parameter of
                    // seg2's end on seg1's line.
                    if (Util.FEQ(angle, 0, Service.dTol3d))
                    {
                        var parametr1 = seg1.Line.ParamOf(seg1.EndPoint, Service.Tol3d);
                        var parametr2 = seg1.Line.ParamOf(seg2.EndPoint, Service.Tol3d);
                        if (parametr1 < parametr2)
                        {
                            var p = seg1.Line.EvalPoint(parametr2);
                            distance1 = p.DistanceTo(m_oppositePoint1);
                        }
                        else
                        {
                            var par = seg2.Line.ParamOf(seg1.EndPoint, Service.Tol3d);
                            var p = seg2.Line.EvalPoint(par);
                            distance2 = p.DistanceTo(m_oppositePoint2);
                        }
                    }
                    else
                    {
                        // Non-parallel sides: both ends are projected onto the middle line. The
                        // extension whose end lies further back on that line is prolonged to the
                        // line through the other end that is perpendicular to the middle line.
                        var middleSegParam1 = middleSeg.ParamOf(seg1.EndPoint, Service.Tol3d);
                        var middleSegParam2 = middleSeg.ParamOf(seg2.EndPoint, Service.Tol3d);

                        var middleSegPoint1 = middleSeg.EvalPoint(middleSegParam1);
                        var middleSegPoint2 = middleSeg.EvalPoint(middleSegParam2);

                        if (middleSegParam2 > middleSegParam1)
                        {
                            var segCross = new Line3d(middleSegPoint2, seg2.EndPoint).IntersectWith(seg1.Line, ref point);

                            if (!segCross)
                            {
                                return false;
                            }

                            distance1 = point.DistanceTo(m_oppositePoint1);
                        }
                        else
                        {
                            var segCross = new Line3d(middleSegPoint1, seg1.EndPoint).IntersectWith(seg2.Line, ref point);
                            if (!segCross)
                            {
                                return false;
                            }
                            distance2 = point.DistanceTo(m_oppositePoint2);
                        }
                        // reverse holds when both ends project before the middle line's base point
                        // (negative parameters), which makes the bend angle π − angle instead of π
                        // + angle.
                        reverse = middleSegParam1 < 0 && middleSegParam2 < 0;
                    }

                    seg1 = new LineSeg3d(m_oppositePoint1, v1 * distance1);
                    seg2 = new LineSeg3d(m_oppositePoint2, v2 * distance2);

                    // The radius is half the gap between the two ends divided by cos(angle/2).
                    // Example: parallel sides (angle 0), ends 20 apart, thickness 1 and
                    // coefficient 0.4 give radius 10, angle π and a bend length of (10 + 0.4) × π
                    // ≈ 32.67. With both extensions at 10 the plate is about 52.67 long, and the
                    // bend starts at 10.
                    m_radius = seg1.EndPoint.DistanceTo(seg2.EndPoint) / 2;
                    m_radius /= Math.Cos(angle / 2);
                    if (reverse)
                    {
                        angle = Math.PI - angle;
                    }
                    else
                    {
                        angle = Math.PI + angle;
                    }
                    var bendLenght = (m_radius + m_coefficient * m_thickness) * angle;
                    m_bendsInfo.Add(new BendsInfo(distance1 + bendLenght + distance2, distance1, angle));
                }
                else
                {
                    // Z case: ComputBendAngle adds four candidates to m_bendsInfo.
                    double angle;
                    if (!ComputBendAngle(out angle))
                    {
                        return false;
                    }
                    m_isZ = true;
                }
                return true;
            }


            /// <summary>
            /// The point moved by vector, obtained as the end of a segment built from point and
            /// vector.
            /// </summary>
            private static Point3d GetMovePoint(Point3d point, Vector3d vector)
            {
                LineSeg3d seg = new LineSeg3d(point, vector);
                return seg.EndPoint;
            }


            /// <summary>
            /// Z case: takes the ends of both extensions and places a bend circle of radius r1 =
            /// m_radius off the first end along data1's sheet normal, and one of radius r2 =
            /// m_radius + thickness off the second end against data2's sheet normal. The straight
            /// middle part of the plate must touch both circles. Each circle gives two touching
            /// points, and every pairing becomes a BendsInfo, in the order (1,3), (1,4), (2,3),
            /// (2,4).
            /// </summary>
            private bool ComputBendAngle(out double distance)
            {
                distance = 0;
                Vector3d axes = m_data1.BaseSeg.Line.Direction;
                Point3d point1 = GetMovePoint(m_oppositePoint1, m_data1.SideVector3d * m_length);
                Point3d point2 = GetMovePoint(m_oppositePoint2, m_data2.SideVector3d * m_length);


                // angel1 and angel2 are the angles between the line joining the two ends and each
                // side normal; the inner helper uses them to order its two solutions.
                double angel1 = new LineSeg3d(point1, point2).Line.Direction.GetAngleTo(m_data1.SideVector3d);
                double angel2 = new LineSeg3d(point2, point1).Line.Direction.GetAngleTo(m_data2.SideVector3d);


                double r1 = m_radius;
                double r2 = m_radius + m_thickness;

                Point3d center1 = GetMovePoint(point1, m_data1.SheetVector3d * r1);
                Point3d center2 = GetMovePoint(point2, -m_data2.SheetVector3d * r2);
                Point3d commonCenter = new Point3d((center1.X + center2.X) / 2, (center1.Y + center2.Y) / 2, (center1.Z + center2.Z) / 2);

                CircArc3d arc1 = new CircArc3d(center1, axes, r1);
                CircArc3d arc2 = new CircArc3d(center2, axes, r2);

                // A circle centred midway between the two bend centres, with half their distance
                // as its radius: any point on it sees both centres at a right angle. Crossing it
                // with a circle of radius r1 + r2 around one centre is the usual construction of
                // the inner common tangent of the two bend circles.
                CircArc3d arc = new CircArc3d(commonCenter, axes, center1.DistanceTo(center2) / 2);

                Point3d arcPoint1;
                Point3d arcPoint2;
                double angle1;
                double angle2;

                if (!ComputBendAngle(arc, axes, arc1, point1, r1 + r2, angel1, out arcPoint1, out angle1, out arcPoint2, out angle2))
                {
                    return false;
                }

                Point3d arcPoint3;
                Point3d arcPoint4;
                double angle3;
                double angle4;

                if (!ComputBendAngle(arc, axes, arc2, point2, r1 + r2, angel2, out arcPoint3, out angle3, out arcPoint4, out angle4))
                {
                    return false;
                }

                // Each entry pairs one touching point on the first circle with one on the second.
                // The straight part between them is pointDistance, and the angles are those the
                // helper calls returned.
                m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle1, angle3, arcPoint1.DistanceTo(arcPoint3), m_coefficient));
                m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle1, angle4, arcPoint1.DistanceTo(arcPoint4), m_coefficient));
                m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle2, angle3, arcPoint2.DistanceTo(arcPoint3), m_coefficient));
                m_bendsInfo.Add(new BendsInfo(m_length, m_thickness, m_radius, angle2, angle4, arcPoint2.DistanceTo(arcPoint4), m_coefficient));


                return true;
            }


            /// <summary>
            /// Intersects a circle of radius commonRadius around arc's centre with arcMiddle. For
            /// both intersection points it returns the point where the ray from the centre meets
            /// arc, and the angle that point makes with startPoint around the centre. Returns false
            /// when the circles do not meet.
            /// </summary>
            private bool ComputBendAngle(CircArc3d arcMiddle, Vector3d normal, CircArc3d arc, Point3d startPoint,
                double commonRadius, double commonAngle, out Point3d arcPoint1, out double angle1, out Point3d arcPoint2, out double angle2)
            {
                arcPoint1 = new Point3d();
                arcPoint2 = new Point3d();
                angle1 = 0;
                angle2 = 0;

                CircArc3d arcFix = new CircArc3d(arc.Center, normal, commonRadius);

                int intersectionCount = 0;
                Point3d a2 = new Point3d();
                Point3d a3 = new Point3d();

                if (arcFix.IntersectWith(arcMiddle, ref intersectionCount, ref a2, ref a3))
                {
                    List<double> angles = new List<double>() { ComputArcAngle(arc, arc.Center, a2, startPoint), ComputArcAngle(arc, arc.Center, a3, startPoint) };
                    bool isCross = false;

                    // The two solutions are ordered as follows: if commonAngle is below both
                    // angles or between them, the larger angle comes first; if it is above both,
                    // the angle farther from commonAngle comes first.
                    if (commonAngle < angles[0] && commonAngle < angles[1])
                    {
                        if (commonAngle > Math.PI / 2)
                        {
                            isCross = angles[0] > angles[1];
                        }
                        else
                        {
                            isCross = angles[0] > angles[1];
                        }
                    }
                    else if (commonAngle > angles[0] && commonAngle > angles[1])
                    {
                        isCross = Math.Abs((Math.Abs(angles[0]) - Math.Abs(commonAngle))) > Math.Abs(Math.Abs(angles[1]) - Math.Abs(commonAngle));
                    }
                    else
                    {
                        isCross = angles[0] > angles[1];
                    }

                    if (isCross)
                    {
                        arcPoint1 = GetCrossPoint(arc, arc.Center, a2);
                        arcPoint2 = GetCrossPoint(arc, arc.Center, a3);

                        angle1 = angles[0];
                        angle2 = angles[1];
                    }
                    else
                    {
                        arcPoint1 = GetCrossPoint(arc, arc.Center, a3);
                        arcPoint2 = GetCrossPoint(arc, arc.Center, a2);

                        angle1 = angles[1];
                        angle2 = angles[0];
                    }

                    return true;
                }

                return false;
            }


            /// <summary>
            /// The first intersection of arc with the segment from the centre to point; a default
            /// Point3d is returned when they do not meet.
            /// </summary>
            private Point3d GetCrossPoint(CircArc3d arc, Point3d center, Point3d point)
            {
                LineSeg3d seg = new LineSeg3d(center, point);

                int intersectionCount = 0;
                Point3d a1 = new Point3d();
                Point3d a2 = new Point3d();
                if (arc.IntersectWith(seg, ref intersectionCount, ref a1, ref a2))
                {
                    return a1;
                }

                return new Point3d();
            }


            private double ComputArcAngle(CircArc3d arc, Point3d center, Point3d crossPoint, Point3d startPoint)
            {
                LineSeg3d value = new LineSeg3d(center, crossPoint);

                Point3d point1 = new Point3d();
                int intersectionCount = 0;
                Point3d point2 = new Point3d();
                // -1 marks a ray that misses the arc, and the caller then compares it like any
                // other angle.
                if (!arc.IntersectWith(value, ref intersectionCount, ref point1, ref point2))
                {
                    return -1;
                }

                LineSeg3d seg1 = new LineSeg3d(center, startPoint);
                LineSeg3d seg2 = new LineSeg3d(center, point1);

                return seg1.Direction.GetAngleTo(seg2.Direction);
            }


            /// <summary>
            /// Определяет рабочие ребра и признак
            /// сонаправленности боковых граней
            /// </summary>
            private bool SetEdges(MbCurveEdge edge1, MbCurveEdge edge2)
            {
                // Picks the working edges. Of each picked edge and its pair edge, the combination
                // whose lines lie farthest apart wins, with earlier combinations winning ties. It
                // then decides co-direction: the side-normal lines through the opposite points
                // count as co-direct if they meet at parameters of the same sign on both lines, or
                // if they do not meet and point the same way. When co-direct, data2 moves to its
                // pair edge and the opposite points are recomputed.
                if (edge1 == null || edge2 == null)
                {
                    return false;
                }


                MbCurveEdge pairEdge11 = edge1.GetPairEdge();
                MbCurveEdge pairEdge21 = edge2.GetPairEdge();


                Line3d seg1 = edge1.GetEntityGeometry().LineSeg?.Line;
                Line3d seg2 = pairEdge11.GetEntityGeometry().LineSeg?.Line;

                Line3d seg3 = edge2.GetEntityGeometry().LineSeg?.Line;
                Line3d seg4 = pairEdge21.GetEntityGeometry().LineSeg?.Line;

                if (seg1 == null || seg2 == null || seg3 == null || seg4 == null)
                {
                    return false;
                }


                // Example: distances 4, 5, 6 and 5 make the third pairing, edge1's pair edge with
                // edge2, the maximum, so that pairing is chosen.
                double radious1 = seg1.DistanceTo(seg3);
                double radious2 = seg1.DistanceTo(seg4);
                double radious3 = seg2.DistanceTo(seg3);
                double radious4 = seg2.DistanceTo(seg4);

                double max = (new List<double>() { radious1, radious2, radious3, radious4 }).Max();
                MbCurveEdge edge11 = null;
                MbCurveEdge edge21 = null;
                if (Util.FEQ(radious1, max, Service.Tol3d.EqualPoint))
                {
                    edge11 = edge1;
                    edge21 = edge2;
                }
                else if (Util.FEQ(radious2, max, Service.Tol3d.EqualPoint))
                {
                    edge11 = edge1;
                    edge21 = pairEdge21;
                }
                else if (Util.FEQ(radious3, max, Service.Tol3d.EqualPoint))
                {
                    edge11 = pairEdge11;
                    edge21 = edge2;
                }
                else
                {
                    edge11 = pairEdge11;
                    edge21 = pairEdge21;
                }

                // data1 ends up on the pair edge of the chosen first edge, while data2 keeps the
                // chosen second edge until the co-direct switch below.
                edge11 = edge11.GetPairEdge();

                m_data1 = new CurrentData(edge11);
                m_data2 = new CurrentData(edge21);

                InitialOppositePoints(m_data1.BaseSeg, m_data2.BaseSeg);
                var line1 = new Line3d(m_oppositePoint1, m_data1.SideVector3d);
                var line2 = new Line3d(m_oppositePoint2, m_data2.SideVector3d);
                Point3d p1 = new Point3d();

                if (!line1.IntersectWith(line2, ref p1))
                {
                    m_isCoDirect = Util.FEQ(m_data1.SideVector3d.GetAngleTo(m_data2.SideVector3d), 0,
                                        Service.Tol3d.EqualPoint);
                }
                else
                {
                    var param1 = line1.ParamOf(p1, Service.Tol3d);
                    var param2 = line2.ParamOf(p1, Service.Tol3d);

                    m_isCoDirect = param1 < 0 && param2 < 0 || param1 > 0 && param2 > 0;
                }
                if (m_isCoDirect)
                {
                    edge21 = edge21.GetPairEdge();
                    m_data2 = new CurrentData(edge21);
                    InitialOppositePoints(m_data1.BaseSeg, m_data2.BaseSeg);
                }

                return true;
            }

            /// <summary>
            /// Определяет точку направляющей, на прямую у которой будет
            /// выходить направление искомой точки
            /// </summary>
            private bool InitialOppositePoints(LineSeg3d seg1, LineSeg3d seg2)
            {
                // Sets m_oppositePoint1 to seg1's start and m_oppositePoint2 to the point with the
                // same parameter on seg2's line, which is its perpendicular foot there. Callers
                // ignore the returned value.
                if (seg1 == null || seg2 == null)
                {
                    return false;
                }

                Line3d line = seg2.Line;
                List<Vector3d> resVector;
                double param = 0;

                m_oppositePoint1 = seg1.StartPoint;
                param = line.ParamOf(m_oppositePoint1, Service.Tol3d);
                m_oppositePoint2 = line.EvalPoint(param, 1, out resVector);

                return true;
            }

            /// <summary>
            /// Определяет, что точки одного сегмента не лежат
            /// перед точками, либо за точками другого сегмента.
            /// </summary>
            private bool IsOppositeSegments(LineSeg3d seg1, LineSeg3d seg2)
            {
                // True when the segments overlap along their direction, meaning at least one end
                // point of either segment projects inside the other segment's parameter interval.
                // Example: a segment from (0,0,0) to (10,0,0) and one from (12,5,0) to (20,5,0)
                // share no projected range, so the edges are rejected.
                if (seg1 == null || seg2 == null)
                {
                    return false;
                }

                double param11 = seg2.ParamOf(seg1.StartPoint, Service.Tol3d);
                double param12 = seg2.ParamOf(seg1.EndPoint, Service.Tol3d);

                double param21 = seg1.ParamOf(seg2.StartPoint, Service.Tol3d);
                double param22 = seg1.ParamOf(seg2.EndPoint, Service.Tol3d);

                Interval param1 = seg1.IntervalOfCurve;
                Interval param2 = seg2.IntervalOfCurve;

                return param1.Contains(param21) ||
                       param1.Contains(param22) ||
                       param2.Contains(param11) ||
                       param2.Contains(param12);
            }

            /// <summary>
            /// Returns false when an edge lacks its pair, or when a body's two edges do not give
            /// exactly two sheet faces and two planar faces; otherwise it returns true. inOnePlace
            /// is set when the first planes are parallel and, of the four plane-to-point distances
            /// between the bodies' faces, two are zero and two equal the thickness, meaning both
            /// plates occupy the same two planes.
            /// </summary>
            private bool CheckOnePlane(MbCurveEdge edge1, MbCurveEdge edge2, out bool inOnePlace)
            {
                inOnePlace = false;
                if (edge1 == null || edge2 == null)
                {
                    return false;
                }

                var edge1s = new List<MbCurveEdge>() { edge1, edge1.GetPairEdge() }.Where(o => o != null).ToList();
                var edge2s = new List<MbCurveEdge>() { edge2, edge2.GetPairEdge() }.Where(o => o != null).ToList();

                if (edge1s.Count != 2 || edge2s.Count != 2)
                {
                    return false;
                }

                var faces1 = edge1s.SelectMany(o => o.GetSheetFaces()).ToList();
                var faces2 = edge2s.SelectMany(o => o.GetSheetFaces()).ToList();

                if (faces1.Count != 2 || faces2.Count != 2)
                {
                    return false;
                }

                var planes1 = faces1.Select(o => o.GetEntityGeometry().Plane).Where(o => o != null).ToList();
                var planes2 = faces2.Select(o => o.GetEntityGeometry().Plane).Where(o => o != null).ToList();

                if (planes1.Count != 2 || planes2.Count != 2)
                {
                    return false;
                }

                if (planes1[0].IsParallelTo(planes2[0]))
                {
                    var distance = new List<double>() {
                        (planes1[0]).DistanceTo((planes2[0]).PointOnPlane),
                        (planes1[0]).DistanceTo((planes2[1]).PointOnPlane),
                        (planes1[1]).DistanceTo((planes2[0]).PointOnPlane),
                        (planes1[1]).DistanceTo((planes2[1]).PointOnPlane)
                        };

                    var zeroCount = distance.Count(o => Util.FEQ(o, 0, Service.dTol3d));
                    var diffCount = distance.Count(o => Util.FEQ(o, m_thickness, Service.dTol3d));
                    inOnePlace = zeroCount == 2 && diffCount == 2;
                }

                return true;
            }
        }



        /// <summary>
        /// One candidate plate: total flat length m_length, a first bend of m_angle at m_distance
        /// from the start, and a second bend of m_angle2 at m_distance2. A zero angle makes
        /// CreateBend skip that bend.
        /// </summary>
        private class BendsInfo
        {
            public double m_angle;
            public double m_angle2;
            public double m_length;
            public double m_distance;
            public double m_distance2;

            /// <summary>
            /// Flat or single-bend form: the second bend stays at angle 0 and distance 0.
            /// </summary>
            public BendsInfo(double length, double bendDistance, double angle)
            {
                m_angle = angle;
                m_distance = bendDistance;
                m_length = length;
            }

            /// <summary>
            /// Two-bend form, where each bend's arc length is (radius + coefficient × thickness) ×
            /// angle. Example: offset 10, thickness 1, radius 1, coefficient 0.4, both angles π/2
            /// and pointDistance 5 give arcs of 1.4 × π/2 ≈ 2.20 each. Then m_length = 20 + 5 +
            /// 4.40 = 29.40, m_distance = 10 and m_distance2 = 5 + 10 + 2.20 = 17.20.
            /// </summary>
            public BendsInfo(double offsetLength, double thickness, double radius, double angle, double angle2, double pointDistance, double coefficient)
            {
                double len1 = (radius + coefficient * thickness) * angle;
                double len2 = (radius + coefficient * thickness) * angle2;

                m_length = (offsetLength * 2) + pointDistance + len1 + len2;

                m_angle = angle;
                m_distance = offsetLength;


                m_angle2 = angle2;
                m_distance2 = pointDistance + offsetLength + len1;
            }
        }



        /// <summary>
        /// Per-edge data: the edge's straight segment, its sheet face and side face, their
        /// placements, and their normals in both vector types. The constructor stops at the first
        /// missing piece and leaves the later fields unset; while the sheet placement is missing,
        /// ProjPoint, BegPoint and EndPoint return (0,0).
        /// </summary>
        private class CurrentData
        {
            private double m_plateThickess;
            private MbCurveEdge m_baseEdge;
            private MbFace m_sheetFace;
            private MbFace m_sideFace;
            private MbVector3D m_sideVector;
            private MbVector3D m_sheetVector;
            private Vector3d m_sideVector3d;
            private Vector3d m_sheetVector3d;

            private MbPlacement3D m_sheetPlacement;
            private MbPlacement3D m_sidePlacement;
            private MbLineSegment3D m_LineSeg;
            private LineSeg3d m_baseSeg;
            private Plane3d m_sheetPlane;

            public CurrentData(MbCurveEdge edge)
            {
                m_baseEdge = edge;
                m_baseSeg = edge.GetEntityGeometry().LineSeg;


                m_plateThickess = m_baseEdge.GetThicknessMetal();
                if (m_baseEdge.GetEntityGeometry().LineSeg == null)
                {
                    return;
                }

                // The two faces meeting at the edge must be one sheet face and one other face; two
                // sheet faces, or two faces that are not sheet faces, stop construction here.
                var faces = (new List<MbFace>() { m_baseEdge.faceMinus, m_baseEdge.facePlus }).Where(o => o != null).ToList();

                if (faces.Count != 2)
                {
                    return;
                }

                m_sheetFace = faces.Find(o => o.IsSheetFace());
                m_sideFace = faces.Find(o => !o.IsSheetFace());

                if (m_sheetFace == null || m_sideFace == null)
                {
                    return;
                }

                m_sheetPlacement = new MbPlacement3D();

                if (!m_sheetFace.GetPlacement(m_sheetPlacement))
                {
                    return;
                }
                m_sheetPlane = m_sheetFace.GetEntityGeometry().Plane;

                m_sidePlacement = new MbPlacement3D();

                if (!m_sideFace.GetPlacement(m_sidePlacement))
                {
                    return;
                }


                // The side normal sets the direction in which the plate extends and bend lines are
                // offset, and the sheet normal is the projection direction used by ProjPoint.
                m_sideVector = m_sidePlacement.Normal();
                m_sheetVector = m_sheetPlacement.Normal();

                m_sideVector3d = new Vector3d(m_sideVector.x, m_sideVector.y, m_sideVector.z);
                m_sheetVector3d = new Vector3d(m_sheetVector.x, m_sheetVector.y, m_sheetVector.z);

                initSegment();
            }

            /// <summary>
            /// Stores the base edge as a 3D segment running from its oriented end to its begin,
            /// taken from the sheet face's loops.
            /// </summary>
            private void initSegment()
            {
                if (SheetFace == null || BaseEdge == null)
                {
                    return;
                }


                for (int i = 0; i < SheetFace.loopsCount; ++i)
                {
                    MbLoop loop = SheetFace.GetLoop(new SizeT(i));

                    for (uint j = 0; j < loop.edgesCount; j++)
                    {
                        MbOrientedEdge buff = loop.GetOrientedEdge(j);

                        if (buff.curveEdge.EqualsPtr(BaseEdge))
                        {
                            MbCartPoint3D end = new MbCartPoint3D(buff.endVertex.cartPoint);
                            MbCartPoint3D beg = new MbCartPoint3D(buff.begVertex.cartPoint);


                            m_LineSeg = new MbLineSegment3D(end, beg);
                            break;
                        }
                    }
                }
            }

            public MbCurveEdge BaseEdge
            {
                get { return m_baseEdge; }
            }

            public LineSeg3d BaseSeg
            {
                get { return m_baseSeg; }
            }

            public MbFace SheetFace
            {
                get { return m_sheetFace; }
            }

            public MbVector3D SideVectorMb
            {
                get { return m_sideVector; }
            }

            public Vector3d SideVector3d
            {
                get { return m_sideVector3d; }
            }


            public Vector3d SheetVector3d
            {
                get { return m_sheetVector3d; }
            }

            public MbPlacement3D SheetPlacement
            {
                get { return m_sheetPlacement; }
            }

            public MbCartPoint BegPoint
            {
                get
                {
                    if (m_baseEdge == null || m_sheetPlacement == null)
                    {
                        return new MbCartPoint(0, 0);
                    }

                    return ProjPoint(m_baseEdge.begVertex.cartPoint);
                }
            }

            public MbCartPoint EndPoint
            {
                get
                {
                    if (m_baseEdge == null || m_sheetPlacement == null)
                    {
                        return new MbCartPoint(0, 0);
                    }

                    return ProjPoint(m_baseEdge.endVertex.cartPoint);
                }
            }

            public MbCartPoint ProjPoint(MbCartPoint3D point)
            {
                if (point == null || m_baseEdge == null || m_sheetPlacement == null)
                {
                    return new MbCartPoint(0, 0);
                }

                double x = 0;
                double y = 0;


                // Projects along the sheet normal into the sheet placement's 2D coordinates, the
                // system in which CreateContour draws.
                m_sheetPlacement.DirectPointProjection(point, m_sheetVector, ref x, ref y);
                return new MbCartPoint(x, y);
            }

            /// <summary>
            /// The side normal expressed in 2D: the begin vertex and the begin vertex moved by the
            /// side normal are both projected, and the vector between the two projections is taken.
            /// CreateContour scales it by the candidate length to place the far side of the
            /// outline.
            /// </summary>
            public MbVector SheetVector2d
            {
                get
                {
                    MbCartPoint3D point = new MbCartPoint3D(m_baseEdge.begVertex.cartPoint.x, m_baseEdge.begVertex.cartPoint.y,
                        m_baseEdge.begVertex.cartPoint.z);
                    point.Move(m_sideVector);

                    MbCartPoint projPoint = ProjPoint(point);
                    return new MbVector(BegPoint, projPoint);
                }
            }

        }
    }
}
