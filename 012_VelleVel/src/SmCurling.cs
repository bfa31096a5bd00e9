/*
 * Rolls a sheet-metal flange around each selected straight edge of a sheet solid, into the shape
 * chosen by CurlingType: a single 180° bend, two successive 180° bends, an open loop, a closed
 * loop, or a 45° bend followed by a sweep. For each edge, BuildSolid loads CurrentData and
 * CreateContour draws a flat outline and a crop strip in the sheet face's 2D placement.
 * CreatePlate extrudes the outline and bend-over-segment calls roll it up. CropSolid then removes
 * the strip, and the piece is united into the solid unless SolidsIntersect rejects it. Parameters
 * persist through write/read and can be bound to document variables.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using Pelvira;
using Pelvira.Collections;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using TelvoVel;
using System;
using System.Collections.Generic;
using System.Linq;
using static Pelvira.DatabaseServices.McObjectManager;
using static Pelvira.Mc3D.Service;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace

    /// <summary>
    /// Объект сгиб на ребро 
    /// </summary>
    [
    CustomEntity("8BBF4254-6197-4CF8-82B8-D76492394A39", 
    nameof(VelleVel.Resources.Strings.SmCurling), 
    "VelleVel.Resources.Strings.resources/" + nameof(VelleVel.Resources.Strings.SmCurling))
    ]
    public class SmCurling: SmSheetMetalFeature, IBends, ISmCurling
    {
        /// <summary>
        /// Сгибы объекта
        /// </summary>
        private BendCollection m_bends;
        /// <summary>
        /// Ребра, которые определяют геометрию объекта
        /// </summary>
        private FEVContainerGroup m_edges;
        /// <summary>
        /// тип объекта
        /// </summary>
        private SheetSolidCurlingType m_curlingType;
        /// <summary>
        /// коэффициент сгиба
        /// </summary>
        private double m_coefficient = 0.4;
        /// <summary>
        /// первая длина загиба
        /// </summary>
        private double m_length = 100.0;
        /// <summary>
        /// вторая длина загиба
        /// </summary>
        private double m_length2 = 100.0;
        /// <summary>
        /// направление перехода от баз.грани к плоской грани
        /// </summary>
        private bool m_direction;
        /// <summary>
        /// Обрезка углов
        /// </summary>
        private bool m_cuttingCorners;
        /// <summary>
        /// радиусы на двойном изгибе должны быть одинаковыми
        /// </summary>
        private bool m_equalRadius;
        /// <summary>
        /// угол обрезки
        /// </summary>
        private AngleParameter m_cuttingAngle;
        /// <summary>
        /// угол загиба
        /// </summary>
        private AngleParameter m_sweepingAngle;
        /// <summary>
        /// первый радиус сгиба
        /// </summary>
        private RadiusParameter m_radius;
        /// <summary>
        /// второй радиус сгиба
        /// </summary>
        private RadiusParameter m_radius2;
        /// <summary>
        /// Смещения ребер на длину сгиба
        /// </summary>
        const double m_offsetForBend = 10;
        /// <summary>
        /// ID переменной длины
        /// </summary>
        public Pelvira.McObjectId m_idVarLength;
        /// <summary>
        /// ID переменной длины2
        /// </summary>
        public Pelvira.McObjectId m_idVarLength2;
        /// <summary>
        /// ID переменной рaдиуса
        /// </summary>
        public Pelvira.McObjectId m_idVarRadius;
        /// <summary>
        /// ID переменной рaдиуса2
        /// </summary>
        public Pelvira.McObjectId m_idVarRadius2;
        /// <summary>
        /// ID переменной угла обрезки 
        /// </summary>
        public Pelvira.McObjectId m_idVarCuttingAngle;
        /// <summary>
        /// ID переменной угла загиба 
        /// </summary>
        public Pelvira.McObjectId m_idVarSweepingAngle;
        /// <summary>
        /// Сгибы объекта
        /// </summary>
        public IEnumerable<SheetMetalBend> Bends => m_bends;

        /// <summary>
        /// Все ребра-объекты
        /// Разпределены по группам
        /// </summary>
        public IEnumerable<McObjectId> EdgesId => m_edges.IDs;

        /// <summary>
        /// Коэффициент сгиба на выпуклом сгибе
        /// </summary>
        [DefaultValue]
        public double Coefficient
        {
            // The coefficient enters CreateContour's developed length π·(R +
            // coefficient·thickness)·angle/180. It is also passed to every bend-over-segment call
            // and stored on each SheetMetalBend that CreateBends makes.
            get { return m_coefficient; }
            set { this.ChangeValue(ref m_coefficient, value); }
        }
        /// <summary>
        /// первая длина загиба
        /// </summary>
        [DefaultValue]
        public double BendLength
        {
            // First flange length. It is the straight run after the first bend in CreateContour,
            // the shift applied to the second bend's segment in CreateEndBend, and the L in the
            // ClosedLoop angle formula in BuildSolid.
            get => m_length;
            set { this.ChangeValue(ref m_length, value); }
        }
        /// <summary>
        /// вторая длина загиба
        /// </summary>
        [DefaultValue]
        public double BendLength2
        {
            // The second flange length is read only by the second bend of the Shelf and
            // DoubleShelf shapes in CreateTwoBendSolid.
            get => m_length2;
            set { this.ChangeValue(ref m_length2, value); }
        }
        /// <summary>
        /// Первый радиус сгиба
        /// </summary>
        [DefaultValue]
        public RadiusParameter Radius => m_radius;
        /// <summary>
        /// Второй радиус сгиба
        /// </summary>
        [DefaultValue]
        public RadiusParameter Radius2 => m_radius2;
        /// <summary>
        /// Угол обрезки углов
        /// </summary>
        [DefaultValue]
        public AngleParameter CuttingAngle => m_cuttingAngle;
        /// <summary>
        /// Угол загиба
        /// </summary>
        [DefaultValue]
        public AngleParameter SweepingAngle => m_sweepingAngle;
        /// <summary>
        /// Тип объекта
        /// </summary>
        [DefaultValue]
        public SheetSolidCurlingType CurlingType
        {
            // The type picks the builder branch in BuildSolid, the radius CalcRad2 returns, and
            // which document variables UpdateVariables keeps or deletes.
            get { return m_curlingType; }
            set { this.ChangeValue(ref m_curlingType, value); }
        }

        /// <summary>
        /// Одинаковые радиусы сгибов
        /// </summary>
        [DefaultValue]
        public bool IsEqualRadius
        {
            // Only the Shelf and Centered shapes honour this flag, through CalcRad2. For Shelf it
            // also makes UpdateVariables drop the second-radius variable.
            get { return m_equalRadius; }
            set { this.ChangeValue(ref m_equalRadius, value); }
        }

        /// <summary>
        /// Направление перехода от базовой грани к плоской грани
        /// </summary>
        [DefaultValue]
        public bool IsReversedDirection
        {
            // When set, GetActualEdges bends from the paired edge of each selected edge instead of
            // from the edge itself.
            get { return m_direction; }
            set { this.ChangeValue(ref m_direction, value); }
        }

        /// <summary>
        /// Обрезка углов
        /// </summary>
        [DefaultValue]
        public bool IsCuttingCorners
        {
            // Turns on corner trimming by the cutting angle in CreateContour, and keeps the
            // cutting-angle variable alive in UpdateVariables.
            get { return m_cuttingCorners; }
            set { this.ChangeValue(ref m_cuttingCorners, value); }
        }

        /// <summary>
        /// Scratch state for the edge being built. Assigning its BaseEdge recomputes faces,
        /// normals, placements and the sheet segment, while m_buffBendSegments gathers bend
        /// segments across all edges of one build.
        /// </summary>
        CurrentData m_curData = new CurrentData();
        /// <summary>
        /// Статическое свойство. Класс объекта.
        /// </summary>
        /// <returns>Строка</returns>
        public override string GetClassName()
        {
            return VelleVel.Resources.Strings.SmCurling;
        }

        /// <summary>
        /// Устанавливает ребра, которые определяют геометрию объекта
        /// </summary>
        /// <param name="edgesId">Ребра</param>
        public void SetEdges(IEnumerable<McObjectId> edgesId)
        {
            // Null input, or any id that is not an edge, throws before anything changes.
            if (edgesId is null)
            {
                throw new ArgumentNullException(nameof(edgesId));
            }

            if (edgesId.Any(x => !x.IsEdge))
            {
                throw new ArgumentException("Набор содержит объекты не являющиеся ребрами тела");
            }


            // An identical edge set returns here, so there is no document re-parenting and no
            // geometry change.
            if (m_edges.SetIsEquals(edgesId))
            {
                return;
            }

            // The feature is moved under the body that owns the first edge. When it is already in
            // a document, AddToDocument leaves it there unless it is in edit under a different
            // parent.
            AddToDocument(edgesId.FirstOrDefault().ParentId);

            this.ChangeGeometry(() =>
            {

                // Captured before SetParts, so the thickness-based radius defaults below apply
                // only the first time edges are set.
                bool isEmptyEdges = m_edges.IsEmpty;
                m_edges.SetParts(edgesId, ID);
                // PlaceObject returns e_Fail once the entity belongs to a document, so here it
                // adds the entity only if AddToDocument did not.
                PlaceObject();
                NotifyPropertyChanged(() => edgesId);
                if (isEmptyEdges)
                {
                    // Edges that cannot be converted are skipped, and the radii are seeded from
                    // the sheet thickness of the first remaining edge.
                    var cur = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n is not null).ToList();
                    if (cur.Count > 0)
                    {
                        var sheetThikness = cur.First().GetThicknessMetal();
                        if (sheetThikness > 0)
                        {
                            // For thickness 2 the first radius becomes 4 and the second 2. A zero
                            // or negative thickness keeps the current radii.
                            m_radius.Length = sheetThikness * 2;
                            m_radius2.Length = sheetThikness;
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Moves the entity under parentId, and does nothing for a null id. An entity already in a
        /// document stays where it is unless it is in edit with a different parent; then it is
        /// removed and re-added under the new parent.
        /// </summary>
        private void AddToDocument(McObjectId parentId)
        {
            if (parentId.IsNull)
            {
                return;
            }

            if (!DbEntity.DocumentID.IsNull)
            {
                if (!DbEntity.IsInEdit || DbEntity.ParentId.Equals(parentId))
                {
                    return;
                }

                McObjectManager.RemoveFromDocument(DbEntity);
            }

            DbEntity.ParentId = parentId;
            McObjectManager.Add2Document(DbEntity);
        }

        /// <inheritdoc cref="SmCurling(CreateObjectFlags)"/>
        public SmCurling() : this(CreateObjectFlags.Default) { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="flags"></param>
        public SmCurling(CreateObjectFlags flags) : base(4)
        {
            // Defaults are both radii 5, no cutting angle and a 180° sweep, while the field
            // initialisers give coefficient 0.4 and both lengths 100.
            Name = VelleVel.Resources.Strings.SmCurling;
            m_radius = new RadiusParameter(this) { Length = 5 };
            m_radius2 = new RadiusParameter(this) { Length = 5 };
            m_cuttingAngle = new AngleParameter(this) { Degree = 0 };
            m_sweepingAngle = new AngleParameter(this) { Degree = 180 };
            // The edge container is registered in the geometry container collection. read later
            // swaps the registered instance through ReplaceGeometryContainerInCollection, so the
            // registered object and m_edges must stay the same instance.
            m_edges = new FEVContainerGroup();
            m_bends = new BendCollection();
            AddToGeometryContainerCollection(m_edges);
        }


        /// <summary>
        /// Включает объект в чертеж
        /// </summary>
        /// <returns>Результат включения в документ</returns>
        public override hresult PlaceObject()
        {
            // A placed entity or an empty edge set gives e_Fail. Otherwise the parent becomes the
            // owner of the first edge, and a failed add gives e_Unexpected.
            if (!DbEntity.DocumentID.IsNull)
            {
                return hresult.e_Fail;
            }
            if (m_edges.IsEmpty)
            {
                return hresult.e_Fail;
            }
            DbEntity.ParentId = m_edges.IDs.First().ParentId;
            return McObjectManager.Add2Document(DbEntity) ? hresult.s_Ok : hresult.e_Unexpected;
        }

        /// <inheritdoc />
        public override bool _SupportIdStreamOptimization => true;

        /// <inheritdoc />
        public override hresult write(McStream stream)
        {
            // Writes version 1 with subversion 2. read accepts only version 1, takes the direction
            // flag from subversion 1 and the variable ids from subversion 2, so fields must keep
            // exactly this order.
            if (!stream.PutVersion(1, 2))
            {
                return hresult.e_Unexpected;
            }
            if (base.write(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            if (m_bends.write(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            if (m_edges.write(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            if (!stream.PutEnumerable(m_curlingType))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.PutDouble(m_coefficient))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.PutDouble(m_length))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.PutDouble(m_length2))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.PutBool(m_cuttingCorners))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.PutBool(m_equalRadius))
            {
                return hresult.e_Unexpected;
            }
            if (m_cuttingAngle.write(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            if (m_sweepingAngle.write(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            if (m_radius.write(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            if (m_radius2.write(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            if (!stream.PutBool(m_direction))
            {
                return hresult.e_Unexpected;
            }
            // The six variable ids close the block, in the same order read expects and the same
            // order GetDependsOn and OnGetReactorsToThis list them.
            stream.PutId(m_idVarLength);
            stream.PutId(m_idVarLength2);
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarRadius2);
            stream.PutId(m_idVarCuttingAngle);
            stream.PutId(m_idVarSweepingAngle);

            if (!stream.WriteVersionBlockEnd())
            {
                return hresult.e_Unexpected;
            }
            return hresult.s_Ok;
        }

        /// <inheritdoc />
        public override hresult read(McStream stream)
        {
            // Everything except the variable ids is parsed into locals and assigned only after all
            // reads succeed, so a stream error leaves those fields as they were.
            if (!stream.GetVersion(out short version, out short selectedVersion))
            {
                return hresult.e_UnacceptableFormat;
            }
            // Any major version other than 1 is rejected as an unacceptable format.
            if (version != 1)
            {
                return hresult.e_UnacceptableFormat;
            }
            if (base.read(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            // The order of reads mirrors write field by field, so a change in one needs the same
            // change in the other.
            BendCollection bends = new();
            if (bends.read(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            FEVContainerGroup edges = new();
            if (edges.read(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            SheetSolidCurlingType curlingType = default;
            if (!stream.GetEnumerable(out curlingType))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.GetDouble(out double coefficient))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.GetDouble(out double length1))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.GetDouble(out double length2))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.GetBool(out bool cuttingCorners))
            {
                return hresult.e_Unexpected;
            }
            if (!stream.GetBool(out bool equalRadius))
            {
                return hresult.e_Unexpected;
            }
            AngleParameter cuttingAngle = new(this);
            if (cuttingAngle.read(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            AngleParameter sweepingAngle = new(this);
            if (sweepingAngle.read(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            RadiusParameter radius1 = new(this);
            if (radius1.read(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            RadiusParameter radius2 = new(this);
            if (radius2.read(stream).IsFailure())
            {
                return hresult.e_Unexpected;
            }
            // Streams with subversion 0 carry no direction flag, so the current m_direction is
            // kept for them.
            bool isReversedDirection = m_direction;
            if (selectedVersion > 0)
            {
                if (!stream.GetBool(out isReversedDirection))
                {
                    return hresult.e_Unexpected;
                }
            }
            // The ids are cleared first, so a stream older than subversion 2 leaves no binding
            // left over from the previous state.
            m_idVarLength = McObjectId.Null;
            m_idVarLength2 = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            m_idVarRadius2 = McObjectId.Null;
            m_idVarCuttingAngle = McObjectId.Null;
            m_idVarSweepingAngle = McObjectId.Null;

            if (selectedVersion >= 2)
            {
                if (!stream.GetId(ref m_idVarLength))
                {
                    return hresult.e_Unexpected;
                }
                if (!stream.GetId(ref m_idVarLength2))
                {
                    return hresult.e_Unexpected;
                }
                if (!stream.GetId(ref m_idVarRadius))
                {
                    return hresult.e_Unexpected;
                }
                if (!stream.GetId(ref m_idVarRadius2))
                {
                    return hresult.e_Unexpected;
                }
                if (!stream.GetId(ref m_idVarCuttingAngle))
                {
                    return hresult.e_Unexpected;
                }
                if (!stream.GetId(ref m_idVarSweepingAngle))
                {
                    return hresult.e_Unexpected;
                }
            }


            // The comparison runs only when no command is active. Any difference in a field that
            // feeds the build sets GeomChanged; the variable ids are not compared.
            if (CurrentCommandMode == CommandMode.None)
            {

                //Если что-то поменялось используемое в построении
                if (!m_bends.Equals(bends) || !m_edges.SetIsEquals(edges.IDs)
                    || m_curlingType != curlingType || m_coefficient != coefficient
                    || m_length != length1
                    || m_direction != isReversedDirection
                    || m_length2 != length2 || m_cuttingCorners != cuttingCorners ||
                    m_equalRadius != equalRadius ||
                    !m_cuttingAngle.Equals(cuttingAngle) ||
                    !m_sweepingAngle.Equals(sweepingAngle) ||
                    !m_radius.Equals(radius1) ||
                    !m_radius2.Equals(radius2))
                {
                    GeomChanged = true;
                }
            }

            m_curlingType = curlingType;
            m_coefficient = coefficient;
            m_length = length1;
            m_length2 = length2;
            m_cuttingCorners = cuttingCorners;
            m_equalRadius = equalRadius;
            // The container swap needs the old m_edges reference, so it has to come before the
            // assignment.
            ReplaceGeometryContainerInCollection(m_edges, edges);
            m_edges = edges;
            m_cuttingAngle = cuttingAngle;
            m_sweepingAngle = sweepingAngle;
            m_radius = radius1;
            m_radius2 = radius2;
            m_direction = isReversedDirection;
            m_bends = bends;
            return EndRead();
        }

        /// <summary>
        /// Строит твердое тело
        /// </summary>
        /// <param name="currentSolid">Исходное тело</param>
        /// <param name="createdSolid">Построенное тело</param>
        /// <param name="NeedToUniteCreateSolid">Флаг необходимости объединения построенного тела</param>
        /// <param name="BendsData">Данные о сгибах</param>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;
            // Bend segments are collected afresh for each build. The bend builders append to this
            // list, and CreateBendsData reads it only after success.
            m_curData.m_buffBendSegments = new List<MbLineSegment3D>();

            // ClosedLoop can return this warning early when no edges are usable; every other
            // branch overwrites it.
            MbResultType result = MbResultType.cmNonFatalWarn;
            switch (m_curlingType)
            {
                case SheetSolidCurlingType.Straight:
                    // Straight and Radius differ only in the radius, MinRadius versus the first
                    // radius, and both bend by a half turn.
                    result = CreateBendSolid(currentSolid, out createdSolid, MinRadius, 180);
                    break;
                case SheetSolidCurlingType.Radius:
                    result = CreateBendSolid(currentSolid, out createdSolid, m_radius.Length, 180);
                    break;
                case SheetSolidCurlingType.Shelf:
                    // Shelf and DoubleShelf share one builder. The flag sets the side flag of the
                    // second bend and how far away CreateEndBend looks for its face.
                    result = CreateTwoBendSolid(currentSolid, out createdSolid, false);
                    break;
                case SheetSolidCurlingType.DoubleShelf:
                    result = CreateTwoBendSolid(currentSolid, out createdSolid, true);
                    break;
                case SheetSolidCurlingType.OpenLoop:
                    result = CreateOpenLoopSolid(currentSolid, out createdSolid);
                    break;
                case SheetSolidCurlingType.ClosedLoop:
                    {
                        double radAngle = 0;
                        // With length ≥ radius the angle is 2·(π − atan(L/R)). L=100 and R=5 give
                        // atan(20) ≈ 1.5208, so 2·(3.1416 − 1.5208) ≈ 3.2416 rad ≈ 185.7°. L=R
                        // gives exactly 270°.
                        if (m_length >= m_radius.Length)
                        {
                            radAngle = (Math.PI - Math.Atan(m_length / m_radius.Length)) * 2;
                        }
                        else
                        {
                            var edges = GetActualEdges();
                            if (edges == null || currentSolid == null || edges.Count == 0)
                            {
                                return result;
                            }
                            // Shorter flanges use R+t, with thickness t taken from the first edge:
                            // a1 = atan(L/(R+t)), r2 = hypot(R+t, L), a2 = acos(R/r2), and the
                            // result is 3π/2 + π/2 − a1 − a2. R=10, t=2, L=5 give a1 ≈ 0.3948, r2
                            // = 13, a2 ≈ 0.6931, so ≈ 5.195 rad ≈ 297.7°.
                            var thickness = edges.First().Key.GetThicknessMetal();
                            var a1 = Math.Atan(m_length / (m_radius.Length + thickness));
                            var r2 = Math.Sqrt(Math.Pow(m_radius.Length + thickness, 2) + Math.Pow(m_length, 2));
                            var a2 = Math.Acos(m_radius.Length / r2);
                            var angle = Math.PI / 2 - a1 - a2;
                            radAngle = 3 * Math.PI / 2 + angle;
                        }
                        // CreateBendSolid takes degrees and converts back to radians for
                        // CreateBegBend.
                        result = CreateBendSolid(currentSolid, out createdSolid, m_radius.Length, radAngle * 180 / Math.PI);
                        break;
                    }
                case SheetSolidCurlingType.Centered:
                    result = CreateCenteredSolid(currentSolid, out createdSolid);
                    break;
                default:
                    // An unrecognised type leaves the solid as it was and reports success.
                    createdSolid = currentSolid;
                    result = MbResultType.rt_Success;
                    break;
            }


            accErrorStatus(result);
            // Bend data is built only on success. After a failed build CreateBends receives null
            // and keeps its current bend list.
            if (result == MbResultType.rt_Success)
            {
                BendsData = CreateBendsData(currentSolid, createdSolid);
            }
            return result;
        }
        /// <summary>
        /// Collects every edge of the new solid that overlaps one of the stored bend segments;
        /// CreateBends turns those edges into SheetMetalBend entries. The m_edges dictionary is
        /// created but left empty.
        /// </summary>
        private SmEdgeBendsData CreateBendsData(MbSolid currentSolid, MbSolid createdSolid)
        {
            SmEdgeBendsData data = new();
            ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
            createdSolid.GetEdges(edges);

            data.m_edges = new Dictionary<MbCurveEdge, List<MbCurveEdge>>();
            var bendEdges = new List<MbCurveEdge>();
            foreach (var segment in m_curData.m_buffBendSegments)
            {
                var e = edges.Where(x => { return x.IsOverlapWithSegment(segment); }).ToList();
                bendEdges.AddRange(e);
            }
            data.m_offsetBendEdges = bendEdges;
            return data;
        }

        /// <summary>
        /// Finds the planar face parallel to the sheet face that lies exactly distance from the
        /// base edge's midpoint along the sheet normal. It then takes the straight edge on that
        /// face that is parallel to the base edge and nearest to it. Any missing piece gives false.
        /// </summary>
        bool GetParallelFace(MbSolid solid, double distance, out MbFace outFace, out MbCurveEdge outCurve)
        {
            var baseFace = m_curData.SheetFace;
            var baseEdge = m_curData.BaseEdge;
            outFace = null;
            outCurve = null;
            if (solid == null || baseFace == null)
            {
                return false;
            }
            var baseFacePlane = baseFace.GetEntityGeometry().Plane;
            if (baseFacePlane == null)
            {
                return false;
            }
            var baseEdgeLineSeg = baseEdge.GetEntityGeometry().LineSeg;
            if (baseEdgeLineSeg == null)
            {
                return false;
            }

            var midPoint = new Point3d(baseEdgeLineSeg.MidPoint.X, baseEdgeLineSeg.MidPoint.Y, baseEdgeLineSeg.MidPoint.Z);
            // The probe runs from the midpoint along the sheet normal scaled by distance. With R=5
            // and t=2, CreateEndBend passes 10 when inside and 12 otherwise.
            var lineSeg = new LineSeg3d(midPoint, baseFacePlane.Normal * distance);
            var faces = new List<MbFace>();
            solid.GetFaces(faces);
            Point3d intersPoint = default;
            foreach (var face in faces)
            {
                var facePlane = face.GetEntityGeometry().Plane;
                if (facePlane == null)
                {
                    continue;
                }
                if (facePlane.IsParallelTo(baseFacePlane))
                {
                    if (lineSeg.IntersectWith(facePlane, ref intersPoint))
                    {
                        var interDist = midPoint.DistanceTo(intersPoint);
                        // Only a hit at exactly distance, within tolerance, counts, and the first
                        // such face wins.
                        if (Util.FEQ(distance, interDist))
                        {
                            outFace = face;
                            break;
                        }
                    }
                }
            }
            if (outFace == null)
            {
                return false;
            }
            var faceEdges = outFace.GetAllEdges().ToList();
            double distBuff = 0;

            foreach (var edge in faceEdges)
            {
                var edgeLineSeg = edge.GetEntityGeometry();
                if (edgeLineSeg.LineSeg == null)
                {
                    continue;
                }
                if (edgeLineSeg.LineSeg.IsParallelTo(baseEdgeLineSeg))
                {
                    var edgeDist = baseEdgeLineSeg.DistanceTo(edgeLineSeg.LineSeg);
                    // Keeps the closest parallel edge; the first candidate is accepted
                    // unconditionally so that distBuff gets a starting value.
                    if (outCurve is null || edgeDist < distBuff)
                    {
                        outCurve = edge;
                        distBuff = edgeDist;
                    }
                }
            }

            return outCurve is not null;
        }

        /// <summary>
        /// Возвращает тип рефкея для данного объекта
        /// </summary>
        /// <returns>тип рефкея объекта</returns>
        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmCurling));

        /// <summary>
        /// Возвращает класс, полностью идентифицирующий объект.
        /// </summary>
        public override string _SystemName => "SmCurling";

        /// <summary>
        /// No separate algorithm is returned; CreatePlate and CreateOverSeg run their ref-key
        /// algorithms during the build itself.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            return null;
        }

        /// <summary>
        /// Создает сгибы по данным о сгибах объекта
        /// </summary>
        /// <param name="oldSolid">Тело до построения объекта</param>
        /// <param name="newSolid">Тело после построения объекта</param>
        /// <param name="_BendsData">Данные о сгибах объекта</param>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            // Null data returns before Clear, so the previous bends are kept.
            if (_BendsData == null)
            {
                return;
            }
            var data = _BendsData as SmEdgeBendsData;
            // Otherwise the list is rebuilt from scratch from the bend edges that CreateBendsData
            // found.
            m_bends.Clear();

            if (data.m_offsetBendEdges == null)
            {
                return;
            }
            foreach (var edge in data.m_offsetBendEdges)
            {
                // Edges with no adjacent bend face are skipped; for the rest, the first adjacent
                // bend face supplies the inner and outer faces.
                if (edge.FindAdjacentBendFaces().ToList().Count == 0)
                {
                    continue;
                }
                edge.FindAdjacentBendFaces().First().GetBendFaces(out var innerF, out var outF);


                // Each bend records the first radius and the object's coefficient, whichever of
                // the feature's bends it came from.
                var bend = new SheetMetalBend(ID)
                {
                    Coefficient = m_coefficient,
                    Radius = m_radius.Length,
                    ConeAngle = 0,
                    InnerFaces = new MbFace_RPArray() { innerF },
                    OuterFace = new MbFace_RPArray() { outF }
                };

                m_bends.Add(bend);
            }
        }

        /// <summary>
        /// Возвращает список объектов, от которых зависит данный объект 
        /// </summary>
        /// <remarks>
        /// User може переопределить метод возвращая свой список объектов
        /// </remarks>
        /// <param name="AutoReplaceSubentIdByParentId">
        /// Если значение true, в обратном реакторе объект ``ObjFrom`` может быть
        /// заменен на родительский. Например, если имеется подобъект ``ObjFrom`` = <объект 0>-<субтип>-<subent_id>, 
        /// реактор будет отправлен только для ``<объект 0>`` в методы ``OnReactor`` и ``WhenSubentityChanged``.
        /// </param>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            // Variable ids are added only when NeedAddVarsToDependsOnList allows, and only those
            // that are not null, so variables deleted by UpdateVariables drop out of the
            // dependencies.
            var dependO = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly)) 
            {
                if (!m_idVarLength.IsNull)
                {
                    dependO.Add(m_idVarLength);
                }
                if (!m_idVarLength2.IsNull)
                {
                    dependO.Add(m_idVarLength2);
                }
                if (!m_idVarRadius.IsNull)
                {
                    dependO.Add(m_idVarRadius);
                }
                if (!m_idVarRadius2.IsNull)
                {
                    dependO.Add(m_idVarRadius2);
                }
                if (!m_idVarCuttingAngle.IsNull)
                {
                    dependO.Add(m_idVarCuttingAngle);
                }
                if (!m_idVarSweepingAngle.IsNull)
                {
                    dependO.Add(m_idVarSweepingAngle);
                }
            }

            return dependO;
        }

        /// <summary>
        /// Создает тело соответствущее плоской пласcтине в контуре
        /// </summary>
        /// <param name="createdSolid">Созданное тело</param>
        /// <param name="contourArray">Контур на плоской грани</param>
        /// <param name="index">Индекс колена в расчете рефкеев</param>
        /// <returns>Флаг успешного завершения операции</returns>
        private MbResultType CreatePlate(out MbSolid createdSolid, MbContour_RPArray contourArray, uint index, MbCurveEdge edge)
        {
            // Builds a flat sheet solid of thickness m_curData.Thickess from the contour on the
            // sheet placement, then runs the plate operation on that solid with a name maker
            // carrying index. The fixed 0.4 and 3 in the first values do not follow the feature's
            // coefficient or radii.
            createdSolid = null;
            // создаем плоскость толщиной m_curData.Thickess
            MbSheetMetalValues sheetMetalValue = new()
            {
                k = 0.4,
                radius = 3,
                thickness = m_curData.Thickess,
                side1 = new MbSweptSide(0),
                side2 = new MbSweptSide(m_curData.Thickess)
            };

            List<MbSMBendNames> listBendsNames = new();//помошь в формировании имен  Грани
            MbSNameMaker_RPArray nameMaker = new();
            nameMaker.Add(new MbSNameMaker(1));
            var resT = ActionSheet.CreateSheetSolid(m_curData.SheetPlacement, contourArray, true, sheetMetalValue, nameMaker, new MbSMBendNames_RPArray(listBendsNames), ref createdSolid);
            if (resT != MbResultType.rt_Success)
            {
                return resT;
            }

            MbSheetMetalValues param = new();
            param.side2 = new MbSweptSide(m_curData.Thickess);
            param.side1 = new MbSweptSide(0);
            resT = ActionSheet.SheetSolidPlate(createdSolid, BelneNor.MbeCopyMode.Store, m_curData.SheetPlacement, contourArray, param, new MbSNameMaker_RPArray() { new MbSNameMaker(index) }, ref createdSolid);
            // The ref-key algorithm runs only for a successful plate on an unsuppressed feature,
            // using the reversed side normal and the fixed offset of 10.
            var v1 = m_curData.SideVector;
            Vector3d vecResult = new(-v1.x, -v1.y, -v1.z);
            if (resT == MbResultType.rt_Success && !IsSuppressed)
            {
                 using PlateGeneratedFromEdgeRKAlgorithm algorithm = new (createdSolid, edge, vecResult, m_offsetForBend);
                           algorithm.Run();
            }

            return resT;
        }

        /// <summary>
        /// Создает концевой сгиб
        /// </summary>
        /// <param name="currentSolid">Текущее тело</param>
        /// <param name="createdSolid">Созданное тело</param>
        /// <param name="inside">Сгиб на сторону текущего тела</param>
        /// <param name="angle">Угол</param>

        /// <returns>Флаг успешного завершения операции</returns>
        private MbResultType CreateEndBend(MbSolid currentSolid, out MbSolid createdSolid, bool inside, double angle)
        {

            // Adds the second bend of the shelf shapes. It takes the face and edge that
            // GetParallelFace reports at twice the first radius, plus the thickness when not
            // inside, shifts the edge's segment by the first length against the side normal, and
            // bends over it with CalcRad2.
            createdSolid = null;
            if (currentSolid == null)
            {
                return MbResultType.cmNonFatalWarn;
            }

            double dist = m_radius.Length * 2 + (inside ? 0 : m_curData.Thickess);
            if (!GetParallelFace(currentSolid, dist, out var face, out var edge))
            {
                return MbResultType.cmNonFatalWarn;
            }

            var sp = new MbCartPoint3D(edge.begVertex.cartPoint.x, edge.begVertex.cartPoint.y, edge.begVertex.cartPoint.z);
            var ep = new MbCartPoint3D(edge.endVertex.cartPoint.x, edge.endVertex.cartPoint.y, edge.endVertex.cartPoint.z);

            var lineSeg = new MbLineSegment3D(sp, ep);// координаты точек ребра для нового сегмента
            // With m_length 100 and side normal (0,0,1), the segment moves by (0,0,-100).
            lineSeg.Move(-m_curData.GetSideVector(m_length), new MbRegTransform());

            var s_e_p = lineSeg.GetLimitingPoints().ToList();
            MbLineSegment3D seg2 = new(s_e_p[0], s_e_p[1]);

            // A copy rebuilt from the limiting points goes into the bend-segment buffer, while the
            // moved segment itself is the one bent over.
            m_curData.m_buffBendSegments.Add(seg2);

            // в стандартном методе будет строиться первый сгиб радиусом m_radius а вторым параметром в скобочках будет radiusFillet2
            double Radius = CalcRad2;
            // The side flag is the inverse of inside, and index 2 marks ref keys coming from this
            // second bend.
            var param = new MbBendOverSegValues(m_coefficient, Radius, angle, 0, 0, !inside, MbeReleaseType.mrt_Surface);
            var resT = CreateOverSeg(currentSolid, out createdSolid, lineSeg, param, face, 2);

            return resT;
        }

        /// <summary>
        /// Получает фактический радиус сгиба (учитывает глобально R2 и обрезку углов)
        /// </summary>
        private double CalcRad2
        {
            // Shelf and Centered with equal radii reuse the first radius; every other case,
            // DoubleShelf included, uses the second. So Shelf with radii 5 and 2 gives 5 when
            // equal radii is on and 2 when it is off.
            get
            {
                // в стандартном методе будет строиться первый сгиб радиусом m_radius а вторым параметром в скобочках будет radiusFillet2
                if (m_curlingType == SheetSolidCurlingType.Shelf || m_curlingType == SheetSolidCurlingType.Centered)
                {
                    if (m_equalRadius)
                    {
                        return m_radius.Length;
                    }
                }
                return m_radius2.Length;
            }
        }
        /// <summary>
        /// Создает сгиб сегментом
        /// </summary>
        /// <param name="currentSolid">Текущее тело</param>
        /// <param name="createdSolid">Созданное тело</param>
        /// <param name="segCurve">Сегмент</param>
        /// <param name="param">параметры сгибания</param>
        /// <param name="face">Грань на которой отстроить сгиб</param>
        /// <returns>Флаг успешного завершения операции</returns>
        private MbResultType CreateOverSeg(MbSolid currentSolid, out MbSolid createdSolid, MbLineSegment3D segCurve, MbBendOverSegValues param, MbFace face, uint index)
        {
            // Bends the solid over segCurve on the given face. On success for an unsuppressed
            // feature, the new geometry is compared with the input and the first unkeyed edge
            // overlapping the segment gets a ref key from OverSegRKAlgorithm.
            createdSolid = null;
            var faces = new List<MbFace>() { face };
            MbResultType resT = ActionSheet.BendSheetSolidOverSegment(currentSolid, BelneNor.MbeCopyMode.Store, new MbFace_RPArray(faces), segCurve, false, param, new MbSNameMaker(), ref createdSolid);
            if (resT == MbResultType.rt_Success && !IsSuppressed)
            {
                OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);
// формируем RefKey
                ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
                createdSolid.GetEdges(edges);
                var lineSeg = new LineSeg3d(new Point3d(segCurve.point1.x, segCurve.point1.y, segCurve.point1.z), new Point3d(segCurve.point2.x, segCurve.point2.y, segCurve.point2.z));
                foreach (var edge in edges)
                {
                    // Edges that already carry a ref key are left alone, and the loop stops after
                    // the first overlapping edge it processes.
                    if (!edge.GetRefKeyFEV().IsNull)
                    {
                        continue;
                    }
                    var edgeLineSeg = edge.GetEntityGeometry().LineSeg;
                    if (edgeLineSeg != null)
                    {
                        if (edgeLineSeg.Overlap(lineSeg, out LineEnt3d _, Tol3d))
                        {
                            using OverSegRKAlgorithm algorithm = new(createdSolid, new List<MbCurveEdge> { edge }, OverlappingGeometry.NotOverlappingTopologyItems);
                            algorithm.Run();
                            foreach (var notOvertopItem in OverlappingGeometry.NotOverlappingTopologyItems)
                            {
                                var notOverTIFeg = notOvertopItem.GetRefKeyFEV();
                                if (!notOverTIFeg.IsNull)
                                {
                                    RefKeyFEV rk = new(notOverTIFeg);
                                    // Appending index, 1 for the first bend and 2 for the second,
                                    // keeps the keys of the items the two bends produce from the
                                    // same edge distinct.
                                    rk.AppendData(index);
                                    rk.SetToNativeFEV(notOvertopItem.MPtr.ToNativePtr());
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return resT;
        }

        /// <summary>
        /// Создает конечный сгиб по середине
        /// </summary>
        /// <param name="currentSolid">Текущее тело</param>
        /// <param name="createdSolid">Созданное тело</param>
        /// <returns>Флаг успешного завершения операции</returns>
        private MbResultType CreateEndCenteredBend(MbSolid currentSolid, out MbSolid createdSolid)
        {
            // Locates the edge for the second centered bend by walking the topology outward from
            // the base edge, then bends there by the sweep angle with CalcRad2. Any step that
            // finds nothing returns a warning.
            createdSolid = null;
            if (currentSolid == null || m_curData.SheetFace == null)
            {
                return MbResultType.cmNonFatalWarn;
            }
            var facePlane = m_curData.SheetFace.GetEntityGeometry().Plane;
            if (facePlane == null)
            {
                return MbResultType.cmNonFatalWarn;
            }

            var faces = new List<MbFace>();
            currentSolid.GetFaces(faces);

            MbFace curFace = null;
            MbCurveEdge curEdge = null;

            foreach (var face in faces)
            {
                var facePlaneCur = face.GetEntityGeometry().Plane;
                if (facePlaneCur == null)
                {
                    continue;
                }
                if (facePlaneCur.IsParallelTo(facePlane))
                {
                    if (Util.FEQ(facePlane.DistanceTo(m_curData.BaseEdge.begVertex.GetEntityGeometry().Point), 0, Tol3d.EqualPoint))
                    {
                        curFace = face;
                        curEdge = GetOverlapEdge(face, m_curData.BaseEdge);
                        if (curEdge != null)
                        {
                            break;
                        }
                    }
                }
            }

            if (curFace == null || curEdge == null)
            {
                return MbResultType.cmNonFatalWarn;
            }

            // Each GetNextEdgeAndFace step crosses a face, from an edge to its parallel edge at
            // non-zero distance, and moves to the face on the far side of that edge.
            if (!GetNextEdgeAndFace(curFace, curEdge, out curFace, out curEdge))
            {
                return MbResultType.cmNonFatalWarn;
            }

            // Taking the paired edge, then its sheet face, moves the walk across that edge before
            // the two further steps.
            curEdge = curEdge.GetPairEdge();
            if (curEdge == null)
            {
                return MbResultType.cmNonFatalWarn;
            }

            curFace = curEdge.GetFaces().Find(o => o.IsSheetFace());
            if (curFace == null)
            {
                return MbResultType.cmNonFatalWarn;
            }


            if (!GetNextEdgeAndFace(curFace, curEdge, out curFace, out curEdge))
            {
                return MbResultType.cmNonFatalWarn;
            }

            if (!GetNextEdgeAndFace(curFace, curEdge, out curFace, out curEdge))
            {
                return MbResultType.cmNonFatalWarn;
            }
            var sp = new MbCartPoint3D(curEdge.begVertex.cartPoint.x, curEdge.begVertex.cartPoint.y, curEdge.begVertex.cartPoint.z);
            var ep = new MbCartPoint3D(curEdge.endVertex.cartPoint.x, curEdge.endVertex.cartPoint.y, curEdge.endVertex.cartPoint.z);
            MbLineSegment3D seg = new(sp, ep);
            // The limiting-point copy is buffered for bend data, while the original segment is the
            // one bent over.
            var s_e_p = seg.GetLimitingPoints().ToList();
            MbLineSegment3D seg2 = new(s_e_p[0], s_e_p[1]);

            m_curData.m_buffBendSegments.Add(seg2);

            // The sweep is given in radians, with flag true and index 2 for the second bend.
            var param = new MbBendOverSegValues(m_coefficient, CalcRad2, m_sweepingAngle.CalculatedAngleInRadians, 0, 0, true, MbeReleaseType.mrt_Surface);


            return CreateOverSeg(currentSolid, out createdSolid, seg, param, curFace, 2);
        }

        /// <summary>
        /// On baseFace, picks the first straight edge parallel to baseEdge at non-zero distance,
        /// such as the far long side of a rectangular strip. It then takes the other face bounding
        /// that edge; either one missing gives false.
        /// </summary>
        private bool GetNextEdgeAndFace(MbFace baseFace, MbEdge baseEdge, out MbFace oppositeFace, out MbCurveEdge oppositeEdge)
        {
            oppositeFace = null;
            oppositeEdge = null;
            if (baseFace == null || baseEdge == null)
            {
                return false;
            }
            var baseEdgeLineSeg = baseEdge.GetEntityGeometry();
            var faceEdges = baseFace.GetAllEdges();
            foreach (var edge in faceEdges)
            {
                var edgeLineSeg = edge.GetEntityGeometry();
                if (edgeLineSeg.LineSeg == null)
                {
                    continue;
                }
                if (edgeLineSeg.LineSeg.IsParallelTo(baseEdgeLineSeg.LineSeg))
                {
                    // Distance zero marks baseEdge itself or an edge lying on it, judged with
                    // dTol3d.
                    if (!Util.FEQ(baseEdgeLineSeg.LineSeg.DistanceTo(edgeLineSeg.LineSeg), 0, dTol3d))
                    {
                        oppositeEdge = edge;
                        break;
                    }
                }
            }
            if (oppositeEdge == null)
            {
                return false;
            }

            // EqualsPtr compares native identity, so the face returned is the edge's neighbour
            // other than baseFace.
            oppositeFace = oppositeEdge.GetFaces().Find(o => !o.EqualsPtr(baseFace));
            if (oppositeFace == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first straight edge of the face that overlaps baseEdge within Tol3d, or null
        /// when none does or when either input is missing or not straight.
        /// </summary>
        private MbCurveEdge GetOverlapEdge(MbFace face, MbCurveEdge baseEdge)
        {
            if (face == null || baseEdge == null)
            {
                return null;
            }
            var baseEdgeLineSeg = baseEdge.GetEntityGeometry();
            if (baseEdgeLineSeg.LineSeg == null)
            {
                return null;
            }
            var faceEdges = face.GetAllEdges();
            foreach (var edge in faceEdges)
            {
                var edgeLineSeg = edge.GetEntityGeometry();
                if (edgeLineSeg.LineSeg == null)
                {
                    continue;
                }
                if (edgeLineSeg.LineSeg.Overlap(baseEdgeLineSeg.LineSeg, out LineEnt3d _, Tol3d))
                {
                    return edge;
                }
            }
            return null;
        }

        /// <summary>
        /// Создает начальный сгиб
        /// </summary>
        /// <param name="currentSolid">Текущее тело</param>
        /// <param name="createdSolid">Созданное тело</param>
        /// <returns>Флаг успешного завершения операции</returns>
        private MbResultType CreateBegBend(MbSolid currentSolid, out MbSolid createdSolid, double radAngle, double radius)
        {

            // Needs a straight base edge and the sheet-face segment found by initSegment. The
            // segment is buffered before bending, and exactly one sheet face containing it must
            // exist.
            createdSolid = null;
            if (currentSolid == null || m_curData.BaseEdge == null || m_curData.BaseEdge.GetEntityGeometry().LineSeg == null ||
                m_curData.LineSegment == null)
            {
                return MbResultType.cmNonFatalWarn;
            }

            m_curData.m_buffBendSegments.Add(m_curData.LineSegment);

            var faces = GetFacesFromSolid(currentSolid);

            if (faces.Count != 1)
            {
                return MbResultType.cmNonFatalWarn;
            }

            // The angle is in radians; flag false and index 1 mark this as the first bend.
            var param = new MbBendOverSegValues(m_coefficient, radius, radAngle, 0, 0, false, MbeReleaseType.mrt_Surface);

            return CreateOverSeg(currentSolid, out createdSolid, m_curData.LineSegment, param, faces[0], 1);
        }

        /// <summary>
        /// Получает список граней из тела
        /// </summary>
        /// <param name="solid">Исходное тело</param>
        /// <returns>Список граней</returns>
        private List<MbFace> GetFacesFromSolid(MbSolid solid)
        {
            ICollection<MbFace> faces = new List<MbFace>();
            solid.GetFaces(faces);
            // Keeps only sheet faces on which m_curData.LineSegment lies.
            faces = faces.Where(o => o.IsLineOnFace(m_curData.LineSegment)).Where(o => o.IsSheetFace()).ToList();

            return faces.ToList();
        }

        /// <summary>
        /// Создает контур
        /// </summary>
        /// <param name="contourArray">Главный контур</param>
        /// <param name="cropContourArray">Обрезающий контур</param>
        /// <param name="parameters">Параметры сгибов</param>
        /// <returns>Флаг успешного завершения операции</returns>
        private bool CreateContour(out MbContour_RPArray contourArray, out MbContour_RPArray cropContourArray, List<BendParameters> parameters)
        {

            // Draws, in the sheet placement's 2D space, a crop rectangle behind the base edge and
            // a main contour that adds in front of it the developed length of each bend and
            // flange. Each parameter continues where the previous one ended. An empty list, a
            // non-positive radius, a negative length or an edge too narrow for the trim returns
            // false.
            contourArray = new MbContour_RPArray();
            cropContourArray = new MbContour_RPArray();
            if (parameters == null || parameters.Count == 0)
            {
                return false;
            }
            //получаем вектор оссевой линии/нормаль к вектору оси сгиба
            var dir = m_curData.SheetVector2d;

            // фоормируем список кривых для построения внешнего контура
            var list = new List<MbCurve>();
            // сначала формируем линии для обрезающего контура
            var p1_c = new MbCartPoint(m_curData.BegPoint);
            var p2_C = new MbCartPoint(m_curData.EndPoint);
            // The crop rectangle runs m_offsetForBend back against dir. For an edge from (0,0) to
            // (50,0) with dir (0,1), its corners are (0,0), (0,-10), (50,-10) and (50,0).
            p1_c.Move(dir * -m_offsetForBend);
            p2_C.Move(dir * -m_offsetForBend);

            list.Add(new MbLineSegment(new MbCartPoint(m_curData.BegPoint), p1_c));
            list.Add(new MbLineSegment(p1_c, p2_C));
            list.Add(new MbLineSegment(p2_C, new MbCartPoint(m_curData.EndPoint)));

            var p1 = new MbCartPoint(m_curData.BegPoint);
            var p2 = new MbCartPoint(m_curData.EndPoint);

            // замыкаем кривую
            list.Add(new MbLineSegment(p2, p1));

            var newContour = new MbContour(list, true);
            newContour.InitClosed(true);

            // сразу добавляем обрезающий контур в выходной массив
            cropContourArray.Add(newContour);

            //обрезаем замыкание
            list.RemoveAt(list.Count - 1);
            // поворот для определения истинного начала кривой
            double Time = 1;
            // With the closing side dropped, the main contour keeps the three sides behind the
            // edge, which CropSolid later subtracts again. The normal of the back side compared
            // with dir decides the sign k used for arcs.
            var v1 = list[1].Normal(ref Time);
            var v2 = new MbVector(v1.ax, v1.ay);
            // формируем начало/продолжение контура интуя о зависимости от радиуса сгиба
            double k = v2 == dir ? 1 : -1;

            foreach (var curParameters in parameters)
            {
                if (curParameters.m_radius <= 0 || curParameters.m_length < 0)
                {
                    return false;
                }
                var p_beg = new MbCartPoint(p1);
                var p_end = new MbCartPoint(p2);
                // Developed bend length is π·(R + coefficient·thickness)·angle/180. R=5,
                // coefficient 0.4, thickness 2 and 180° give π·5.8 ≈ 18.22.
                double len = Math.PI * (curParameters.m_radius + m_coefficient * m_curData.Thickess) * curParameters.m_radiusAngle / 180;
                p_beg.Move(dir * len);
                p_end.Move(dir * len);

                // формируем начало контура, прямой или по дуге окружности
                if (!curParameters.m_radiusIsLine && m_cuttingCorners && Math.PI * m_cuttingAngle.Degree != 0)
                {
                    // Corners become arcs only when arcs are allowed, trimming is on and the
                    // cutting angle is non-zero. The arc parameter is cuttingAngle/90 times k, so
                    // 45° gives 0.5, and it changes sign for forward bends.
                    double curve = 1.0 / 45 * m_cuttingAngle.Degree / 2 * k;
                    if (curParameters.m_isForwardDirection)
                    {
                        curve = -curve;
                    }
                    list.Insert(0, new MbArc(p_beg, p1, curve));
                    list.Add(new MbArc(p2, p_end, curve));
                }
                else
                {
                    if (m_cuttingCorners)
                    {
                        // Straight sides are pulled in by dmit = len·tan(cutting angle). len 18.22
                        // and 10° give ≈ 3.21, so an edge narrower than 6.42 fails.
                        var dmit = len * Math.Tan(m_cuttingAngle.CalculatedAngleInRadians);
                        if (dmit > 0 && p_beg.DistanceToPoint(p_end) < dmit * 2.0)
                        {
                            return false;
                        }
                        if (curParameters.m_isForwardDirection)
                        {
                            dmit = -dmit;
                        }
                        p_end.MoveAlongLine(p_beg, 0 - dmit);
                        p_beg.MoveAlongLine(p_end, 0 - dmit);
                    }
                    list.Insert(0, new MbLineSegment(p_beg, p1));
                    list.Add(new MbLineSegment(p2, p_end));
                }

                // The outer ends become the base for the next segment, so later flanges and bends
                // extend from here.
                p1 = new MbCartPoint(p_beg);
                p2 = new MbCartPoint(p_end);
                //длина прямой на начальном загибе
                if (curParameters.m_length != 0)
                {
                    p_beg = new MbCartPoint(p1);
                    p_end = new MbCartPoint(p2);

                    p_beg.Move(dir * curParameters.m_length);
                    p_end.Move(dir * curParameters.m_length);

                    // Cкругление углов выорезов в начале
                    if (m_cuttingCorners)
                    {
                        // The flange run is trimmed using its own length, with the shift applied
                        // with the opposite sign from the bend trim above.
                        var dmit = curParameters.m_length * Math.Tan(m_cuttingAngle.CalculatedAngleInRadians);
                        if (curParameters.m_isForwardDirection)
                        {
                            dmit = -dmit;
                        }
                        p_end.MoveAlongLine(p_beg, dmit);
                        p_beg.MoveAlongLine(p_end, dmit);
                    }

                    // Beginning-side segments are prepended and end-side ones appended, so the
                    // list stays one connected chain from the outer beginning point round to the
                    // outer end point.
                    list.Insert(0, new MbLineSegment(p_beg, p1));
                    list.Add(new MbLineSegment(p2, p_end));
                    p1 = new MbCartPoint(p_beg);
                    p2 = new MbCartPoint(p_end);
                }
            }


            // заполняем последний сегмент
            list.Add(new MbLineSegment(p2, p1));

            // The closing side joins the outermost end and beginning points, completing the main
            // contour.
            var curContour = new MbContour(list, true);
            curContour.InitClosed(true);
            contourArray.Add(curContour);
            return true;
        }

        /// <summary>
        /// Строит сгибы 
        /// </summary>
        /// <param name="solid">Тело</param>
        private MbResultType CreateBendSolid(MbSolid solid, out MbSolid createdSolid, double radius, double angle)
        {
            // For each edge: one plate with a single bend of the given radius and angle in
            // degrees, then crop, clash check and union into the running solid. Any failure stops
            // the loop and yields a null solid with the failing code.
            createdSolid = null;

            var edges = GetActualEdges();

            if (edges == null || solid == null || edges.Count == 0)
            {
                accErrorStatus(MbResultType.cmSevereError);
                return MbResultType.cmSevereError;
            }
            m_curData.Thickess = edges.First().Key.GetThicknessMetal();
            // The running solid is a new wrapper on the input's native pointer. The parameter is
            // cleared, so only currentSolid is used from here on.
            MbSolid currentSolid = new(solid.MPtr);
            solid = null;
            uint ind = 0;
            List<MbSolid> listForCheck = new() {currentSolid};
            MbResultType res = MbResultType.rt_Success;
            foreach (var edgePair in edges)
            {
                ind++;
                // Setting BaseEdge recomputes all CurrentData geometry for this edge before the
                // contour is drawn.
                m_curData.BaseEdge = edgePair.Value;

                var listParam = new List<BendParameters>();
                listParam.Add(new BendParameters(m_length, radius, angle, true, false));
                if (!CreateContour(out var contourArray, out var cropContourArray, listParam))
                {
                    res = MbResultType.cmNonFatalWarn;
                    break;
                }


                MbSolid newPlate = null;
                res = CreatePlate(out newPlate, contourArray, ind, edgePair.Key);
                if (res != MbResultType.rt_Success)
                {
                    break;
                }
                // An angle of 180 becomes π here. The dictionary key goes to CreatePlate and
                // CropSolid, while the base edge already set drives the geometry.
                res = CreateBegBend(newPlate, out createdSolid, angle * Math.PI / 180, radius);
                if (res != MbResultType.rt_Success)
                {
                    break;
                }

                MbSolid newCorner = null;
                res = CropSolid(createdSolid, out newCorner, cropContourArray, ind, edgePair.Key);
                if (res != MbResultType.rt_Success)
                {
                    break;
                }
                listForCheck.Add(newCorner);
                // A piece that SolidsIntersect flags is rejected with a warning instead of being
                // united.
                if (SolidsIntersect(currentSolid, newCorner))
                {
                    res = MbResultType.cmNonFatalWarn;
                    break;
                }
                newPlate = newCorner;
                MbSolid newRes = null;
                var param = new MbBooleanOperationParams(OperationType.bo_Union, true, new MbSNameMaker());
                res = ActionSolid.BooleanResult(currentSolid, BelneNor.MbeCopyMode.Store, newPlate, BelneNor.MbeCopyMode.Store, param, ref newRes);
                currentSolid = newRes;
                if (res != MbResultType.rt_Success)
                {
                    break;
                }
            }
            accErrorStatus(res);
            if (res != MbResultType.rt_Success)
            {
                currentSolid = null;
            }
            createdSolid = currentSolid;
            return res;
        }
        /// <summary>
        /// Проверяет пересечения тел
        /// </summary>
        /// <param name="solid1">Первое тело</param>
        /// <param name="solid2">Второе тело</param>
        /// <returns>Результат проверки</returns>
        private bool SolidsIntersect(MbSolid solid1, MbSolid solid2)
        {
            // Counts as a clash unless three things hold: exactly one pair of overlapping similar
            // faces exists, at most four edge pairs overlap or touch, and the boolean intersection
            // fails. A fifth overlapping edge pair, for example, returns true at once.
            if (solid1 == null || solid2 == null)
            {
                return false;
            }
            var facePairs = new SizeTSizeT_StdPair_StdVector();
            CheckGeometryFunctions.FindOverlappingSimilarFaces(solid1.shell, solid2.shell, false, facePairs);
            if (facePairs.Size != 1)
            {
                return true;
            }
            ICollection<MbCurveEdge> cur1 = new List<MbCurveEdge>();
            solid1.GetEdges(cur1);
            ICollection<MbCurveEdge> cur2 = new List<MbCurveEdge>();
            solid2.GetEdges(cur2);
            int numCont = 0;
            foreach (var c1 in cur1)
            {
                var c1lineSeg = c1.GetEntityGeometry();
                foreach (var c2 in cur2)
                {
                    var c2lineSeg = c2.GetEntityGeometry();

                    var stat = c1lineSeg.CurvesOverlappingStatus(c2lineSeg, Tol3d);
                    if (stat == EntityGeometry.GeomOverlappingStatus.PartiallyOverlapped ||
                        stat == EntityGeometry.GeomOverlappingStatus.Equal ||
                        stat == EntityGeometry.GeomOverlappingStatus.PartialContacting)
                    {
                        numCont++;
                    }
                    if (numCont > 4)
                    {
                        return true;
                    }
                }
            }

            MbSolid source = null;
            MbBooleanOperationParams param = new(OperationType.bo_Intersect, true, new MbSNameMaker());
            // Here the success of the intersection operation is itself the clash result.
            return ActionSolid.BooleanResult(solid1, BelneNor.MbeCopyMode.Store, solid2, BelneNor.MbeCopyMode.Store, param, ref source) == MbResultType.rt_Success;
        }

        /// <summary>
        /// Создает центральный объект
        /// </summary>
        /// <param name="currentSolid">Создавшийся объект</param>
        /// <returns>Результат построения объекта</returns>
        private MbResultType CreateCenteredSolid(MbSolid currentSolid, out MbSolid createdSolid)
        {
            // For each edge, bends from the paired edge of the base edge. A 45° first bend uses
            // the first radius, CreateEndCenteredBend then adds the sweep with CalcRad2, and crop,
            // clash check and union follow. Any failure returns at once.
            createdSolid = null;
            MbResultType result = MbResultType.cmNonFatalWarn;
            var edges = GetActualEdges();
            if (edges == null || currentSolid == null || edges.Count == 0)
            {
                return result;
            }
            m_curData.Thickess = edges.First().Key.GetThicknessMetal();
            MbSolid currentObj = new(currentSolid.MPtr);
            currentSolid = null;

            uint ind = 0;
            foreach (var curEdgesPair in edges)
            {
                ind++;
                m_curData.BaseEdge = curEdgesPair.Value.GetPairEdge();
                // Both parameters use zero flange length and keep straight corners; the contour
                // takes the sweep in degrees while the bend gets radians.
                var listOfpars = new List<BendParameters>
                {
                    new BendParameters(0, m_radius.Length, 45, false, true),
                    new BendParameters(0, CalcRad2, m_sweepingAngle.Degree, false, true)
                };
                if (!CreateContour(out var contourArray, out var cropContourArray, listOfpars))
                {
                    return MbResultType.cmNonFatalWarn;
                }

                MbSolid newPlate = null;
                result = CreatePlate(out newPlate, contourArray, ind, curEdgesPair.Key);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                // The 45° of the contour is passed as π/4 radians to the first bend.
                result = CreateBegBend(newPlate, out createdSolid, Math.PI / 4, m_radius.Length);// радиус будет применеться на первом сгибе
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                currentSolid = createdSolid;
                result = CreateEndCenteredBend(currentSolid, out createdSolid);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }

                MbSolid cutter = null;
                result = CropSolid(createdSolid, out cutter, cropContourArray, ind, curEdgesPair.Key);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                if (SolidsIntersect(currentObj, cutter))
                {
                    currentObj = null;
                    return MbResultType.cmNonFatalWarn;
                }
                MbSolid buffObj = null;
                var param = new MbBooleanOperationParams(OperationType.bo_Union, true, new MbSNameMaker());
                result = ActionSolid.BooleanResult(currentObj, BelneNor.MbeCopyMode.Store, cutter, BelneNor.MbeCopyMode.Store, param, ref buffObj);
                currentObj = buffObj;

                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
            }
            createdSolid = currentObj;
            return result;
        }
        /// <summary>
        /// Создает объект бесконеый отгиб
        /// </summary>
        /// <param name="currentSolid">Создавшийся объект</param>
        /// <returns>Результат построения объекта</returns>
        private MbResultType CreateOpenLoopSolid(MbSolid currentSolid, out MbSolid createdSolid)
        {
            // Each edge gets one forward bend of the sweep angle at the first radius, with arc
            // corners allowed, followed by crop, clash check and union. Any failure returns at
            // once.
            createdSolid = null;
            MbResultType result = MbResultType.cmNonFatalWarn;
            var edges = GetActualEdges();

            if (edges == null || currentSolid == null || edges.Count == 0)
            {
                return result;
            }
            m_curData.Thickess = edges.First().Key.GetThicknessMetal();
            MbSolid currentObj = new(currentSolid.MPtr);
            currentSolid = null;

            uint ind = 0;

            foreach (var curEdgesPair in edges)
            {
                ind++;
                m_curData.BaseEdge = curEdgesPair.Value;
                var listOfpars = new List<BendParameters>
                {
                    new BendParameters(0, m_radius.Length, m_sweepingAngle.Degree, true, false)
                };
                if (!CreateContour(out var contourArray, out var cropContourArray, listOfpars))
                {
                    return MbResultType.cmNonFatalWarn;
                }

                MbSolid newPlate = null;
                result = CreatePlate(out newPlate, contourArray, ind, curEdgesPair.Value);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }

                // The sweep goes to the bend in radians, while CreateContour above used its degree
                // value.
                result = CreateBegBend(newPlate, out createdSolid, m_sweepingAngle.CalculatedAngleInRadians, m_radius.Length);

                if (result != MbResultType.rt_Success)
                {
                    return result;
                }

                MbSolid cutter = null;
                result = CropSolid(createdSolid, out cutter, cropContourArray, ind, curEdgesPair.Key);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                if (SolidsIntersect(currentObj, cutter))
                {
                    currentObj = null;
                    return MbResultType.cmNonFatalWarn;
                }
                MbSolid buffObj = null;
                var param = new MbBooleanOperationParams(OperationType.bo_Union, true, new MbSNameMaker());
                result = ActionSolid.BooleanResult(currentObj, BelneNor.MbeCopyMode.Store, cutter, BelneNor.MbeCopyMode.Store, param, ref buffObj);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                currentObj = buffObj;
            }
            createdSolid = currentObj;
            return result;

        }
        /// <summary>
        /// Обрезает тело согластно кроп-контура
        /// </summary>
        /// <param name="mainSolid">тело для прорезки углов</param>
        /// <param name="createdSolid">тело результат</param>
        /// <param name="cropContourArray">Контур для получения плоской грани</param>
        /// <param name="index">индекс для рефкея</param>
        /// <returns>Результат построения объекта</returns>
        private MbResultType CropSolid(MbSolid mainSolid, out MbSolid createdSolid, MbContour_RPArray cropContourArray, uint index, MbCurveEdge edge)
        {
            // Builds a plate from the crop contour and subtracts it from mainSolid, removing the
            // strip behind the edge that the main contour also covered.
            createdSolid = null;
            MbResultType resT = MbResultType.cmNonFatalWarn;

            MbSolid cropPlate = null;
            resT = CreatePlate(out cropPlate, cropContourArray, index, edge);
            if (resT != MbResultType.rt_Success)
            {
                return resT;
            }
            MbBooleanOperationParams param = new(OperationType.bo_Difference, true, new MbSNameMaker());
            resT = ActionSolid.BooleanResult(mainSolid, BelneNor.MbeCopyMode.Store, cropPlate, BelneNor.MbeCopyMode.Store, param, ref createdSolid);
            return resT;
        }


        /// <summary>
        /// Создает объект полка
        /// </summary>
        /// <param name="currentSolid">Создавшийся объект</param>
        /// <param name="inside">Сгиб на сторону текущего тела</param>
        /// <returns>Результат построения объекта</returns>
        private MbResultType CreateTwoBendSolid(MbSolid currentSolid, out MbSolid createdSolid, bool inside)
        {
            // For each edge: a 180° bend with the first radius and first length, then a second
            // 180° bend with CalcRad2 and the second length through CreateEndBend, then crop,
            // clash checks and union.
            createdSolid = null;
            MbResultType result = MbResultType.cmNonFatalWarn;
            var edges = GetActualEdges();
            if (edges == null || currentSolid == null || edges.Count == 0)
            {
                return result;
            }
            m_curData.Thickess = edges.First().Key.GetThicknessMetal();
            MbSolid currentObj = new(currentSolid.MPtr);
            currentSolid = null;
            // Computed once before the loop, since it depends only on the type, the flag and the
            // radii.
            double Radius = CalcRad2;

            uint ind = 0;
            foreach (var curEdgesPair in edges)
            {
                ind++;
                m_curData.BaseEdge = curEdgesPair.Value;

                var listParam = new List<BendParameters>
                {
                    new BendParameters(m_length, m_radius.Length, 180, true, false),
                    new BendParameters(m_length2, Radius, 180, false, false)
                };
                if (!CreateContour(out var contourArray, out var cropContourArray, listParam))
                {
                    return MbResultType.cmNonFatalWarn;
                }


                MbSolid newPlate = null;
                result = CreatePlate(out newPlate, contourArray, ind, curEdgesPair.Key);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                result = CreateBegBend(newPlate, out createdSolid, Math.PI, m_radius.Length);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                currentSolid = createdSolid;
                result = CreateEndBend(currentSolid, out createdSolid, inside, Math.PI);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }

                MbSolid cutter = null;
                result = CropSolid(createdSolid, out cutter, cropContourArray, ind, curEdgesPair.Key);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                // DoubleShelf pieces also go through a shell self-intersection check and are
                // rejected with a warning when it reports one.
                if (CurlingType == SheetSolidCurlingType.DoubleShelf && Pelvira.Mc3D.Service.CheckShellSelfInt_c3d(cutter.MPtr.ToNativePtr(), 2))
                {
                    currentObj = null;
                    return MbResultType.cmNonFatalWarn;
                }
                if (SolidsIntersect(currentObj, cutter))
                {
                    currentObj = null;
                    return MbResultType.cmNonFatalWarn;
                }

                MbSolid buffObj = null;
                var param = new MbBooleanOperationParams(OperationType.bo_Union, true, new MbSNameMaker());
                result = ActionSolid.BooleanResult(currentObj, BelneNor.MbeCopyMode.Store, cutter, BelneNor.MbeCopyMode.Store, param, ref buffObj);
                if (result != MbResultType.rt_Success)
                {
                    return result;
                }
                currentObj = buffObj;
            }
            createdSolid = currentObj;
            return result;
        }

        /// <summary>
        /// Lists every bound, non-null variable id as a reactor source, after clearing the caller's
        /// list.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();
            if (!m_idVarLength.IsNull)
            {
                idsFrom.Add(m_idVarLength);
            }
            if (!m_idVarLength2.IsNull)
            {
                idsFrom.Add(m_idVarLength2);
            }
            if (!m_idVarRadius.IsNull)
            {
                idsFrom.Add(m_idVarRadius);
            }
            if (!m_idVarRadius2.IsNull)
            {
                idsFrom.Add(m_idVarRadius2);
            }
            if (!m_idVarCuttingAngle.IsNull)
            {
                idsFrom.Add(m_idVarCuttingAngle);
            }
            if (!m_idVarSweepingAngle.IsNull)
            {
                idsFrom.Add(m_idVarSweepingAngle);
            }
            return false; //Этой строкой означается ,что связь констрейнта с параметрамио - двухсторонняя
        }

        /// <summary>
        /// Вызывается для объектов, от которых зависит данный объект.
        /// </summary>
        /// <param name="ObjFrom">Объект, на который была получена реакция</param>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            // Reacts only to a replaced variable object. It finds which bound id it is and writes
            // the clamped value into that one parameter; the ranges match those in
            // UpdateVariables.
            base.OnReactor(ObjFrom, EventType);
            if (EventType != ReactorType.ObjReplaced)
            {
                return;
            }

            if (!ObjFrom.IsKindOf(m_variableGuid))
            {
                return;
            }
            var variablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (variablesManager == null)
            {
                return;
            }

            double value = m_length;
            // Ids are tried in a fixed order and the first match returns, so one event changes at
            // most one parameter.
            if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID,
                                            m_idVarLength, ref value, 0, MaxLength))
            {
                m_length = value;
                return;
            }

            value = m_length2;
            if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID,
                                            m_idVarLength2, ref value, 0, MaxLength))
            {
                m_length2 = value;
                return;
            }
            value = m_radius.Length;
            if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID,
                                            m_idVarRadius, ref value, MinRadius, MaxLength))
            {
                m_radius.Length = value;
                return;
            }
            value = m_radius2.Length;
            if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID,
                                            m_idVarRadius2, ref value, MinRadius, MaxLength))
            {
                m_radius2.Length = value;
                return;
            }
            value = m_cuttingAngle.Degree;
            // The cutting angle is held just inside ±90°, where the tangent CreateContour takes
            // stays finite.
            if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID,
                                            m_idVarCuttingAngle, ref value, -89.9999999, 89.9999999))
            {
                m_cuttingAngle.Degree = value;
                return;
            }

            value = m_sweepingAngle.Degree;
            if (ProcessReactorForVariable(variablesManager, EventType, ObjFrom.ID,
                                            m_idVarSweepingAngle, ref value, 0, MaxAngle))
            {
                m_sweepingAngle.Degree = value;
                return;
            }
        }

        /// <summary>
        /// Обновление парамметров 
        /// </summary>
        protected override void UpdateVariables()
        {
            // Creates or refreshes a variable for each parameter the current type uses, and
            // deletes the rest while nulling their ids. ClosedLoop, for example, keeps length and
            // radius, plus the cutting angle when trimming is on.
            var variablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (variablesManager == null)
            {
                return;
            }

            if (CurlingType != SheetSolidCurlingType.Centered && CurlingType != SheetSolidCurlingType.OpenLoop)
            {
                variablesManager.OnUpdateVariable(ID, ref m_idVarLength, m_length, 0, MaxLength, VariableValueType.Linear,
                                                Resources.Strings.param_curling_flangeLength);
            }
            else
            {
                variablesManager.DeleteVariable(m_idVarLength);
                m_idVarLength = McObjectId.Null;
            }

            if (CurlingType == SheetSolidCurlingType.Shelf || CurlingType == SheetSolidCurlingType.DoubleShelf)
            {
                variablesManager.OnUpdateVariable(ID, ref m_idVarLength2, m_length2, 0, MaxLength, VariableValueType.Linear,
                                                Resources.Strings.param_curling_flangeLength);
            }
            else
            {
                variablesManager.DeleteVariable(m_idVarLength2);
                m_idVarLength2 = McObjectId.Null;
            }

            if (CurlingType != SheetSolidCurlingType.Straight)
            {
                variablesManager.OnUpdateVariable(ID, ref m_idVarRadius, m_radius.Length, MinRadius, MaxLength, VariableValueType.Radius,
                                                Resources.Strings.param_curling_radius);
            }
            else
            {
                variablesManager.DeleteVariable(m_idVarRadius);
                m_idVarRadius = McObjectId.Null;
            }

            // The second radius is exposed for Shelf without equal radii, for DoubleShelf and for
            // Centered.
            if ((CurlingType == SheetSolidCurlingType.Shelf && !IsEqualRadius) || CurlingType == SheetSolidCurlingType.DoubleShelf || CurlingType == SheetSolidCurlingType.Centered)
            {
                variablesManager.OnUpdateVariable(ID, ref m_idVarRadius2, m_radius2.Length, MinRadius, MaxLength, VariableValueType.Radius,
                                                Resources.Strings.param_curling_radius2);
            }
            else
            {
                variablesManager.DeleteVariable(m_idVarRadius2);
                m_idVarRadius2 = McObjectId.Null;
            }

            if (IsCuttingCorners)
            {
                variablesManager.OnUpdateVariable(ID, ref m_idVarCuttingAngle, m_cuttingAngle.Degree, -89.9999999, 89.9999999, VariableValueType.Angular,
                                                Resources.Strings.param_curling_cuttingAngle);
            }
            else
            {
                variablesManager.DeleteVariable(m_idVarCuttingAngle);
                m_idVarCuttingAngle = McObjectId.Null;
            }
            if (CurlingType == SheetSolidCurlingType.OpenLoop || CurlingType == SheetSolidCurlingType.Centered)
            {
                variablesManager.OnUpdateVariable(ID, ref m_idVarSweepingAngle, m_sweepingAngle.Degree, 0, MaxAngle, VariableValueType.Angular,
                                                Resources.Strings.param_curling_sweepingAngle);
            }
            else
            {
                variablesManager.DeleteVariable(m_idVarSweepingAngle);
                m_idVarSweepingAngle = McObjectId.Null;
            }
        }

        /// <summary>
        /// Возвращает грани кромки, за которые будем загибать
        /// </summary>
        private Dictionary<MbCurveEdge, MbCurveEdge> GetActualEdges()
        {
            // Maps each convertible selected edge to the edge bending starts from: the edge
            // itself, or its paired edge when the direction is reversed. Thickness is read from
            // the key, and CurrentData takes its base edge from the value.
            Dictionary<MbCurveEdge, MbCurveEdge> edges = new();
            var notNullEdges = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n is not null).ToList();
            for (int i = 0; i < notNullEdges.Count; i++)
            {
                if (m_direction)
                {
                    edges.Add(notNullEdges[i], notNullEdges[i].GetPairEdge());
                }
                else
                {
                    edges.Add(notNullEdges[i], notNullEdges[i]);
                }
            }
            return edges;
        }

        /// <summary>
        /// Возвращает ребра-объекты
        /// </summary>
        /// <returns>Ребра-объекты</returns>
        public ICollection<McObjectId> GetEdgesIds()
        {
            // Returns a new list rather than the container's own sequence.
            return m_edges.IDs.ToList();
        }

        /// <summary>
        /// Устанавливает новые ребра-объекты
        /// </summary>
        /// <param name="EdgesIds">Новые ребра-объекты</param>
        public void SetEdgesIds(ICollection<McObjectId> EdgesIds)
        {
            // Goes through SetEdges, so the same validation and early return apply.
            this.SetEdges(EdgesIds);
        }

        /// <inheritdoc />
        public McObjectId CuttingAngleVarID => m_idVarCuttingAngle;

        /// <inheritdoc />
        public McObjectId SweepingAngleVarID => m_idVarSweepingAngle;

        /// <inheritdoc />
        public McObjectId RadiusVarID => m_idVarRadius;

        /// <inheritdoc />
        public McObjectId Radius2VarID => m_idVarRadius2;

        /// <inheritdoc />
        public McObjectId BendLengthVarID => m_idVarLength;

        /// <inheritdoc />
        public McObjectId BendLength2VarID => m_idVarLength2;

        /// <summary>
        /// Per-edge geometry for the build. Setting BaseEdge derives the sheet and side faces,
        /// their normals and placements, and the segment on the sheet face; CreateContour reads its
        /// 2D points and direction from these.
        /// </summary>
        private class CurrentData
        {
            private double m_plateThickess;
            private MbCurveEdge m_baseEdge;
            private MbFace m_sheetFace;
            private MbFace m_sideFace;
            private MbVector3D m_sideVector;
            private MbVector3D m_sheetVector;
            private MbPlacement3D m_sheetPlacement;
            private MbPlacement3D m_sidePlacement;
            private MbLineSegment3D m_LineSeg;

            public double Thickess
            {
                get => m_plateThickess;
                set { m_plateThickess = value; }
            }
            /// <summary>
            /// Clear does not touch this list, so segments accumulate over all edges; BuildSolid
            /// replaces it at each build.
            /// </summary>
            public List<MbLineSegment3D> m_buffBendSegments = new();
            public MbCurveEdge BaseEdge
            {
                get => m_baseEdge;
                set
                {
                    // Clearing first means every early return below leaves the later fields null
                    // rather than stale from the previous edge.
                    Clear();
                    m_baseEdge = value;

                    if (m_baseEdge.GetEntityGeometry().LineSeg == null)
                    {
                        return;
                    }
                    List<MbFace> faces = (from o in new List<MbFace>() { m_baseEdge.faceMinus, m_baseEdge.facePlus }
                                          where o != null
                                          select o).ToList();

                    // Both adjacent faces must exist, one a sheet face and the other not.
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

                    m_sidePlacement = new MbPlacement3D();
                    if (!m_sideFace.GetPlacement(m_sidePlacement))
                    {
                        return;
                    }

                    // The side normal gives the bending direction used for shifts, and the sheet
                    // normal gives the projection direction for ProjPoint.
                    m_sideVector = m_sidePlacement.Normal();
                    m_sheetVector = m_sheetPlacement.Normal();
                    initSegment();
                }
            }

            public MbFace SheetFace => m_sheetFace;
            public MbFace SideFace => m_sideFace;

            public MbVector3D SideVector => m_sideVector;
            public MbVector3D SheetVector => m_sheetVector;
            public MbPlacement3D SheetPlacement => m_sheetPlacement;
            public MbPlacement3D SidePlacement => m_sidePlacement;
            public MbLineSegment3D LineSegment
            {
                get => m_LineSeg;
                set { m_LineSeg = value; }
            }

            /// <summary>
            /// The side normal scaled by distance: (0,0,1) with 100 gives (0,0,100).
            /// </summary>
            public MbVector3D GetSideVector(double distance)
            {
                return new(m_sideVector.x * distance, m_sideVector.y * distance, m_sideVector.z * distance);
            }

            public void Clear()
            {
                m_baseEdge = null;
                m_sheetFace = null;
                m_sideFace = null;
                m_sideVector = null;
                m_sheetVector = null;
                m_sheetPlacement = null;
                m_sidePlacement = null;
                m_LineSeg = null;
            }

            public MbCartPoint BegPoint
            {
                get
                {
                    // Falls back to (0,0) when no edge or placement is set.
                    return m_baseEdge == null || m_sheetPlacement == null
                        ? new MbCartPoint(0, 0)
                        : ProjPoint(m_baseEdge.begVertex.cartPoint);
                }
            }

            public MbCartPoint EndPoint
            {
                get
                {
                    return m_baseEdge == null || m_sheetPlacement == null
                        ? new MbCartPoint(0, 0)
                        : ProjPoint(m_baseEdge.endVertex.cartPoint);
                }
            }

            /// <summary>
            /// Projects along the sheet normal into the 2D coordinates of the sheet placement.
            /// </summary>
            private MbCartPoint ProjPoint(MbCartPoint3D point)
            {
                if (point == null || m_baseEdge == null || m_sheetPlacement == null)
                {
                    return new MbCartPoint(0, 0);
                }
                double X = 0, Y = 0;
                m_sheetPlacement.DirectPointProjection(point, m_sheetVector, ref X, ref Y);
                return new MbCartPoint(X, Y);
            }

            /// <summary>
            /// Finds the base edge among the sheet face's loops and stores its segment running from
            /// the oriented end vertex to the oriented begin vertex.
            /// </summary>
            private void initSegment()
            {
                if (SheetFace == null || BaseEdge == null)
                {
                    return;

                }
                for (int j = 0; j < SheetFace.loopsCount; j++)
                {
                    var loop = SheetFace.GetLoop(j);

                    for (uint i = 0; i < loop.edgesCount; i++)
                    {
                        var orientedEdge = loop.GetOrientedEdge(i);

                        if (orientedEdge.curveEdge.EqualsPtr(BaseEdge))
                        {
                            var sp = new MbCartPoint3D(orientedEdge.endVertex.cartPoint);
                            var ep = new MbCartPoint3D(orientedEdge.begVertex.cartPoint);
                            m_LineSeg = new MbLineSegment3D(sp, ep);
                            break;
                        }
                    }
                }

            }

            /// <summary>
            /// Direction in sheet coordinates: the begin vertex shifted by the side normal and
            /// projected, minus the projected begin point. CreateContour scales this vector by
            /// lengths directly, so its length carries into every distance it draws.
            /// </summary>
            public MbVector SheetVector2d
            {
                get
                {
                    var p_3d = new MbCartPoint3D(m_baseEdge.begVertex.cartPoint.x, m_baseEdge.begVertex.cartPoint.y, m_baseEdge.begVertex.cartPoint.z);
                    p_3d.Move(m_sideVector);
                    var p2 = ProjPoint(p_3d);
                    return new MbVector(BegPoint, p2);
                }
            }
        }

        /// <summary>
        /// Holds one bend for CreateContour: flange length, radius, angle in degrees, the forward
        /// flag that sets trim and arc signs, and whether corners stay straight.
        /// </summary>
        private class BendParameters
        {
            public double m_length;
            public double m_radius;
            public double m_radiusAngle;
            public bool m_radiusIsLine;
            public bool m_isForwardDirection;

            /// <summary>
            /// The constructor takes the forward flag before radiusIsLine, so argument order
            /// differs from field order.
            /// </summary>
            public BendParameters(double length, double radius, double radiusAngle, bool forwardDirection, bool radiusIsLine)
            {
                m_radiusAngle = radiusAngle;
                m_radius = radius;
                m_length = length;
                m_radiusIsLine = radiusIsLine;
                m_isForwardDirection = forwardDirection;
            }
        }
    }
}
