/*
 * Adds bends to a sheet-metal solid along a set of selected edges, and keeps the feature's
 * settings, stream layout and document variables in step with each other. SetEdges stores the
 * edges and places the object in the document. BuildSolid then turns the stored edges and
 * parameters into one or more bend operations: it may split the edges into groups and trim side
 * angles where neighbouring flanges would collide. After a build it records the resulting bend
 * faces for CreateBends and the reference-key algorithm. CreateBuildOptions must run inside each
 * build before CreateBendsData or GetRefKeyAlgorithm, because it recomputes m_bendOffset, which
 * both of them read. write and read share one field order, and read also accepts older layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.RefKeyAlgorithm;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira;
using BelneNor;

using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.DatabaseServices.Constraints;
using VelleVel.Resources;
using VelleVel.Extensions;

using Res = VelleVel.Resources.Strings;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Элемент листового тела, формирующий изгибы по выбранным ребрам
    /// </summary>
    [CustomEntity("F92C3688-91E1-436F-8266-9119A3625D71", "SmEdge", "VelleVel.Resources.Strings.resources/SmEdge")]
    public class SmEdge : SmSheetMetalFeature, IBends, IOverlappingSolidFevs, IClosingCorners, ISmEdge, ISmEdgeCommon, ISmCornerProcessing, ISmFeature, ISmBendRelease
    {
        #region Основные поля
        /// <summary>
        /// Bend descriptions rebuilt by CreateBends after each successful build and saved with the
        /// object; the Bends property hands out this same collection, not a copy.
        /// </summary>
        private BendCollection m_bends;
        /// <summary>
        /// The radius and angle sets are created with this feature as owner; read replaces them
        /// with freshly read instances rather than updating them in place, so outside references to
        /// the old objects go stale after a read.
        /// </summary>
        private RadiusParameter m_radiusSet;
        private AngleParameter m_angleSet;
        /// <summary>
        /// Raw user offset; only the two ByParameter displacement types use it directly,
        /// SelectedEdgeByParameter negated and BackSideByParameter as is (see CalculateBendOffset).
        /// </summary>
        private double m_displacement;
        /// <summary>
        /// Width of the bend along the edge, used by the Center and end-offset location modes;
        /// SetEdges fills it from the first edge's length only while it is still zero.
        /// </summary>
        private double m_bendWidth;
        /// <summary>
        /// Left and right side settings; each gives angle, deviation, widening and distance to the
        /// build options, and their slopes can be bound to the four slope variables below.
        /// </summary>
        private SideParameter m_leftSideParamSet;
        private SideParameter m_rightSideParamSet;
        /// <summary>
        /// Corner-closing settings for the middle, start and end; each is turned into a miter value
        /// in CreateBuildOptions, and the stream stores them in begin, middle, end order.
        /// </summary>
        private ClosingCornersParameter m_closingCornersMiddleParamSet;
        private ClosingCornersParameter m_closingCornersBeginParamSet;
        private ClosingCornersParameter m_closingCornersEndParamSet;
        /// <summary>
        /// Unbent state; it is saved and restored in both stream layouts, and the build code here
        /// does not read it.
        /// </summary>
        private bool m_unbended;
        /// <summary>
        /// When true, GetActualEdges swaps every selected edge for its pair edge and
        /// SideDistanceCalculator swaps the left and right offsets.
        /// </summary>
        private bool m_direction;
        /// <summary>
        /// Picks the build strategy in BuildSolid: plain, automatic angle trimming, or trimming by
        /// width with or without user control.
        /// </summary>
        private SheetSolidOverlapingsProcessingType m_overlappingsProcessing;
        /// <summary>
        /// Gap kept between trimmed flanges in CreateAutomaticCuttingByWidth (exposed as GapWidth);
        /// this is a separate value from the bend-release slot width used in CreateBuildOptions.
        /// </summary>
        private double m_widthSlot;
        private BendReleaseParameter m_bendReleaseParamSet;
        private SheetSolidReleaseType m_releaseType;
        private SheetSolidBendLocationType m_typeBendLocation;
        private SheetSolidLengthType m_lengthType;
        private SheetSolidDisplacementEdgeType m_displacementType;
        /// <summary>
        /// Container of selected edge ids; the constructor registers it with the geometry container
        /// collection, so any swap of this object must go through
        /// ReplaceGeometryContainerInCollection, as read does.
        /// </summary>
        private FEVContainerGroup m_edges;

        /// <summary>
        /// Ids of feature objects the last build overlapped; CreateBendsData fills it, both read
        /// paths reset it to null, and it is not persisted.
        /// </summary>
        private IEnumerable<McObjectId> m__overlappingSolidFevIds_dbg;
        /// <summary>
        /// Bend axis offset used for the current build; not persisted but recomputed in
        /// CreateBuildOptions, then read by CreateBendsData and by the version 4 reference-key
        /// algorithm.
        /// </summary>
        private double m_bendOffset;

        /// <summary>
        /// Ids of document variables bound to eight parameters; each is McObjectId.Null while no
        /// variable exists. UpdateVariables creates or removes them, OnReactor copies changed
        /// values back, and write and read keep them at the end of the stream in this order.
        /// </summary>
        public McObjectId m_idVarLength;
        public McObjectId m_idVarRadius;
        public McObjectId m_idVarAngle;
        public McObjectId m_idVarOffset;
        public McObjectId m_idVarBendSlopeLeft;
        public McObjectId m_idVarSlopeLeft;
        public McObjectId m_idVarBendSlopeRight;
        public McObjectId m_idVarSlopeRight;
        /// <summary>
        /// Коэффициент нейтрального слоя
        /// </summary>
        [DefaultValue]
        public double Coefficient
        {
            get
            {
                return m_coefficient;
            }
            set
            {
                // The neutral-layer coefficient (default 0.4) feeds the displacement calculator,
                // the bend options, the miter values, the crossing-angle formulas and every
                // SheetMetalBend, so changing it alters the built geometry.
                this.ChangeValue(ref m_coefficient, value);
            }
        }
        /// <summary>
        /// Ширина зазора
        /// </summary>
        [DefaultValue]
        public double GapWidth 
        { 
            get
            { 
                return m_widthSlot; 
            } 
            set
            {
                // Stores the gap used by width-based trimming; it is saved after the overlap
                // processing type and read back only from streams of minor version 1 or later.
                this.ChangeValue(ref m_widthSlot, value);
            }
        }
        /// <summary>
        /// Радиус
        /// </summary>
        [DefaultValue]
        public RadiusParameter Radius { get { return m_radiusSet; } }
        /// <summary>
        /// Угол
        /// </summary>
        [DefaultValue]
        public AngleParameter Angle { get { return m_angleSet; } }
        /// <summary>
        /// Длина
        /// </summary>
        [DefaultValue]
        public double Length
        {
            get
            {
                // Flange length, default 100; CalculateLengthSide adds the chosen layer
                // displacement to it, and the crossing search and width trimming use it to size
                // the flange.
                return m_length;
            }
            set
            {
                this.ChangeValue(ref m_length, value);
            }
        }
        /// <summary>
        /// Смещение
        /// </summary>
        [DefaultValue]
        public double Displacement
        {
            get
            {
                return m_displacement;
            }
            set
            {
                // Stored without sign; CalculateBendOffset applies the sign according to
                // DisplacementType.
                this.ChangeValue(ref m_displacement, value);
            }
        }
        /// <summary>
        /// Ширина выбранного ребра
        /// </summary>
        [DefaultValue]
        public double BendWidth
        {
            get
            {
                return m_bendWidth;
            }
            set
            {
                // Setting the width here does not touch the edges; SetEdges only overwrites it
                // while it is zero.
                this.ChangeValue(ref m_bendWidth, value);
            }
        }
        /// <summary>
        /// Параметры левой стороны
        /// </summary>
        [DefaultValue]
        public SideParameter LeftSide { get { return m_leftSideParamSet; } }
        /// <summary>
        /// Параметры правой стороны
        /// </summary>
        [DefaultValue]
        public SideParameter RightSide { get { return m_rightSideParamSet; } }
        /// <summary>
        /// Тип обработки пересечений изгибов
        /// </summary>
        [DefaultValue]
        public SheetSolidOverlapingsProcessingType OverlapingsProcessingType
        {
            get
            {
                return m_overlappingsProcessing;
            }
            set
            {
                // Read by BuildSolid's switch on every rebuild; any value other than the three
                // listed there falls to the plain build.
                this.ChangeValue(ref m_overlappingsProcessing, value);
            }
        }
        /// <summary>
        /// параметры сшивки углов в точке пересечения изгибов
        /// </summary>
        [DefaultValue]
        public ClosingCornersParameter ClosingCornersMiddle { get { return m_closingCornersMiddleParamSet; } }
        /// <summary>
        /// параметры сшивки углов в начале отрезка расчёта
        /// </summary>
        [DefaultValue]
        public ClosingCornersParameter ClosingCornersBegin { get { return m_closingCornersBeginParamSet; } }
        /// <summary>
        /// параметры сшивки углов в конце отрезка расчёта
        /// </summary>
        [DefaultValue]
        public ClosingCornersParameter ClosingCornersEnd { get { return m_closingCornersEndParamSet; } }
        /// <summary>
        /// Разогнуть
        /// </summary>
        public bool Unbended
        {
            get
            {
                return m_unbended;
            }
            set
            {
                // Persisted state only; the shown build path does not consult it.
                this.ChangeValue(ref m_unbended, value);
            }
        }
        /// <summary>
        /// Признак необходимости изменения направления изгиба
        /// </summary>
        [DefaultValue]
        public bool IsReversedDirection
        {
            get
            {
                return m_direction;
            }
            set
            {
                // SetDirection routes through this setter, so both paths update the same field the
                // same way.
                this.ChangeValue(ref m_direction, value);
            }
        }
        /// <summary>
        /// Параметры разрыва изгибов
        /// </summary>
        [DefaultValue]
        public BendReleaseParameter BendRelease { get { return m_bendReleaseParamSet; } }
        /// <summary>
        /// Тип разрыва в месте изгибов
        /// </summary>
        [DefaultValue]
        public SheetSolidReleaseType ReleaseType
        {
            get
            {
                return m_releaseType;
            }
            set
            {
                // Mapped to MbeReleaseType in CreateBuildOptions; a value without a case there
                // leaves the option's type at its default.
                this.ChangeValue(ref m_releaseType, value);
            }
        }
        /// <summary>
        /// Положения формируемых изгибов на ребрах
        /// </summary>
        [DefaultValue]
        public SheetSolidBendLocationType BendLocationType
        {
            get
            {
                return m_typeBendLocation;
            }
            set
            {
                // Chooses the SideDistanceCalculator method in CalculateDistanceSide; unlisted
                // values use the whole edge length.
                this.ChangeValue(ref m_typeBendLocation, value);
            }
        }
        /// <summary>
        /// Способ отсчёта длины формируемых изгибов
        /// </summary>
        [DefaultValue]
        public SheetSolidLengthType LengthType
        {
            get
            {
                return m_lengthType;
            }
            set
            {
                // Selects which sheet layer CalculateLengthSide measures the flange length from;
                // unlisted values add no displacement.
                this.ChangeValue(ref m_lengthType, value);
            }
        }
        /// <summary>
        /// Тип отклонения оси свойства
        /// </summary>
        [DefaultValue]
        public SheetSolidDisplacementEdgeType DisplacementType
        {
            get
            {
                return m_displacementType;
            }
            set
            {
                // Besides choosing the axis displacement in CreateBuildOptions, UpdateVariables
                // keeps an offset variable only for the two ByParameter types.
                this.ChangeValue(ref m_displacementType, value);
            }
        }

        public IEnumerable<McObjectId> OverlappingSolidFevIds 
        { 
            get
            {
                // Returns whatever CreateBendsData last stored, or null before the first build or
                // after a read.
                return this.m__overlappingSolidFevIds_dbg;
            }
            set
            {
                m__overlappingSolidFevIds_dbg = value;
            }
        }

        #endregion
        /// <summary>
        /// Коэффициент нейтрального слоя
        /// </summary>
        private double m_coefficient = 0.4;
        /// <summary>
        /// Длина
        /// </summary>
        private double m_length = 100;

        public static Guid TypeID
        {
            get
            {
                // The type id comes from McCustom3dFeature.GetTypeID for this class, so it follows
                // the CustomEntity registration rather than a value stored here.
                return McCustom3dFeature.GetTypeID(typeof(SmEdge));
            }
        }

        public override string _SystemName 
        {
            get
            {
                // System name is the class name itself, unlike GetClassName, which returns the
                // localized display text.
                return nameof(SmEdge);
            }
        }

        public override string GetClassName()
        {
            // Localized display name from the resource strings.
            return Resources.Strings.SmEdge;
        }

        public SmEdge()
            : this(CreateObjectFlags.Default)
        {
        }

        public SmEdge(CreateObjectFlags flags)
            : base(SmSheetMetalFeature.SmFeatureFlags.cff_TreeParallel)
        {
            // Initial setup: the display name starts as the localized class name, and every
            // parameter set is created owned by this feature so that read can later replace them
            // one by one.
            Name = Resources.Strings.SmEdge;
            m_radiusSet = new RadiusParameter(this);
            // The default angle is 90 degrees; CreateAutomaticCuttingByWidth trims only when
            // Degree is exactly 90, so this default enables width-based trimming.
            m_angleSet = new AngleParameter(this) { Degree = 90 };
            m_leftSideParamSet = new SideParameter(this);
            m_rightSideParamSet = new SideParameter(this);

            m_closingCornersMiddleParamSet = new ClosingCornersParameter(this);
            m_closingCornersBeginParamSet = new ClosingCornersParameter(this);
            m_closingCornersEndParamSet = new ClosingCornersParameter(this);

            m_bendReleaseParamSet = new BendReleaseParameter(this);

            // Default displacement type takes the offset from m_displacement, which is zero until
            // set, so a new feature starts with no axis offset.
            m_displacementType = SheetSolidDisplacementEdgeType.SelectedEdgeByParameter;

            m_bends = new BendCollection();
            m_edges = new FEVContainerGroup();
            // Registering the edge container here ties it to the base class's geometry tracking;
            // read later swaps it through ReplaceGeometryContainerInCollection instead of a plain
            // assignment.
            AddToGeometryContainerCollection(m_edges);
        }

        /// <summary>
        /// Возвращает список объектов-изгибов, которые формируются элементом SmEdge.
        /// </summary>
        public IEnumerable<SheetMetalBend> Bends { get { return m_bends; } }
        /// <summary>
        /// Возвращает индетификаторы выбранных рёебер
        /// </summary>
        public IEnumerable<McObjectId> EdgesId { get { return m_edges.IDs; } }

        #region Вспомогательные методы перед построением изгиба

        /// <summary>
        /// Устанавливает выбранные ребра для будущих изгибов
        /// </summary>
        /// <param name="edgesId">индектификаторы ребер</param>
        public void SetEdges(IEnumerable<McObjectId> edgesId)
        {
            // All validation runs before any change: a null set throws ArgumentNullException, and
            // a set holding any non-edge id throws ArgumentException, leaving the feature
            // untouched.
            if (edgesId == null)
                throw new ArgumentNullException(Util.GetNameOf(() => edgesId));
            if (edgesId.Any(x => !x.IsEdge))
                throw new ArgumentException(@"Набор содержит объекты не являющиеся ребрами тела");

            // A set equal to the current one, as judged by SetIsEquals, returns early, so no
            // geometry change and no notification are raised.
            if (m_edges.SetIsEquals(edgesId))
                return;

            // The edge update, width fill, placement and notification run inside one
            // ChangeGeometry call, so they are grouped as one geometry change.
            this.ChangeGeometry(() =>
            {
                m_edges.SetParts(edgesId, this.ID);

                // Only a zero width is filled; once a width exists, later edge selections keep it,
                // even if the new first edge has a different length.
                if (m_bendWidth == 0)
                {
                    // Ids that do not convert to curve edges are dropped; if none convert, the
                    // width stays zero.
                    var edges = m_edges.ConvertToC3d<MbCurveEdge>()
                        .Where(n => n != null)
                        .ToList();
                    if (edges.Count > 0)
                        m_bendWidth = edges[0].metricLength;
                }
                // Placement comes after SetParts because PlaceObject takes its parent from the
                // first stored edge; once the object has a document id, PlaceObject returns e_Fail
                // at once and the result is ignored here.
                PlaceObject();
                NotifyPropertyChanged(() => edgesId);
            });
        }
        /// <summary>
        /// Включение объекта в базу
        /// </summary>
        /// <returns></returns>
        public override hresult PlaceObject()
        {
            // Placement works only once: an object that already has a document id, or has no edges
            // yet, gets e_Fail without any change.
            if (!DbEntity.DocumentID.IsNull)
                return hresult.e_Fail;
            if (m_edges.IsEmpty)
                return hresult.e_Fail;
            // The feature's parent becomes the parent of the first selected edge, so with edges
            // from several parents only the first one counts.
            DbEntity.ParentId = m_edges.IDs.First().ParentId;
            if (!McObjectManager.Add2Document(DbEntity))
                return hresult.e_Unexpected;
            return hresult.s_Ok;
        }
        #endregion

        #region Сохранение в поток

        /// <summary>
        /// Записывает объект в поток
        /// </summary>
        public override hresult write(McStream stream)
        {
            // Current layout is version 3.3; read handles major 3 with minor 0 to 3, and major 2
            // separately, so any field added here needs a new minor and a guarded branch in read.
            if (!stream.PutVersion(3, 3))
                return hresult.e_Unexpected;

            // Base data comes first and the fields follow in a fixed order, which read mirrors
            // step by step; reordering either side breaks loading of saved documents.
            if ((base.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            // запись коэффициента нейтрального слоя
            if (!stream.PutDouble(m_coefficient))
                return hresult.e_Unexpected;
            // запись отклонения оси свойства
            if (!stream.PutDouble(m_displacement))
                return hresult.e_Unexpected;
            // запись длины
            if (!stream.PutDouble(m_length))
                return hresult.e_Unexpected;
            // запись ширины ребра
            if (!stream.PutDouble(m_bendWidth))
                return hresult.e_Unexpected;
            // запись состояния разгиба
            if (!stream.PutBool(m_unbended))
                return hresult.e_Unexpected;
            // запись направления
            if (!stream.PutBool(m_direction))
                return hresult.e_Unexpected;
            // запись типа разрыва в месте изгибов
            if (!stream.PutEnumerable(m_releaseType))
                return hresult.e_Unexpected;
            // запись тип отклонения формируемого изгиба
            if (!stream.PutEnumerable(m_displacementType))
                return hresult.e_Unexpected;
            //  запись тип положение формируемого изгиба на ребре
            if (!stream.PutEnumerable(m_typeBendLocation))
                return hresult.e_Unexpected;
            // запись длины формируемых изгибов
            if (!stream.PutEnumerable(m_lengthType))
                return hresult.e_Unexpected;
            // запись идентификаторов ребер
            if ((m_edges.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            // запись объекта-колекции изгибов
            if ((m_bends.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            // запись параметров-радиуса изгиба
            if ((m_radiusSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            if ((m_angleSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            // запись параметров путей отгиба
            if ((m_bendReleaseParamSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            //  запись параметров изгиба
            if ((m_leftSideParamSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            if ((m_rightSideParamSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            // запись параметров сшивки углов
            if ((m_closingCornersBeginParamSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            if ((m_closingCornersMiddleParamSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            if ((m_closingCornersEndParamSet.write(stream)).IsFailure())
                return hresult.e_Unexpected;
            // запись типа поворота при пересечении изгибов
            if (!stream.PutEnumerable(m_overlappingsProcessing))
                return hresult.e_Unexpected;
            // запись ширина в точках изгиба
            if (!stream.PutDouble(m_widthSlot))
                return hresult.e_Unexpected;
            // запись идентификаторов переменных
            stream.PutId(m_idVarLength);
            // The eight variable ids are written last in the same order read restores them;
            // streams of minor below 2 lack them.
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarAngle);
            stream.PutId(m_idVarOffset);
            stream.PutId(m_idVarBendSlopeLeft);
            stream.PutId(m_idVarSlopeLeft);
            stream.PutId(m_idVarBendSlopeRight);
            stream.PutId(m_idVarSlopeRight);

            // Closes the block opened by PutVersion; read checks the matching ReadVersionBlockEnd
            // after the last id.
            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Unexpected;

            return hresult.s_Ok;
        }

        #endregion Сохранение в поток

        #region Чтение из потока

        /// <summary>
        /// Читает объект ребра из потока
        /// </summary>
        public override hresult read(McStream stream)
        {
            // Enum values are read into locals first, so they can be compared with the current
            // fields before being assigned.
            SheetSolidReleaseType releaseTypeVar = default(SheetSolidReleaseType);
            SheetSolidBendLocationType typeBendLocationVar = default(SheetSolidBendLocationType);
            SheetSolidLengthType lengthTypeVar = default(SheetSolidLengthType);
            short major, minor;
            // An unreadable version header yields e_MakeMeProxy rather than a failure, and the
            // same happens for an unknown major version.
            if (!stream.GetVersion(out major, out minor))
                return hresult.e_MakeMeProxy;
            // Major 2 streams use the older field layout handled by ReadMajor2.
            if (major == 2)
                return ReadMajor2(stream, minor);
            if (major != 3)
                return hresult.e_MakeMeProxy;

            // Base data precedes the feature's own fields, mirroring write.
            if ((base.read(stream)).IsFailure())
                return hresult.e_Unexpected;

            // чтение коэффициента нейтрального слоя
            double coefficient;
            // Scalars go into locals instead of fields, so the ControlElement comparison below can
            // see old and new values, and a read that fails midway leaves these fields unchanged.
            if (!stream.GetDouble(out coefficient))
                return hresult.e_Unexpected;
            // чтение отклонения оси свойства
            double displacement;
            if (!stream.GetDouble(out displacement))
                return hresult.e_Unexpected;
            // чтение длины
            double length;
            if (!stream.GetDouble(out length))
                return hresult.e_Unexpected;
            // чтение ширины ребра
            double bendLength;
            if (!stream.GetDouble(out bendLength))
                return hresult.e_Unexpected;
            // чтение состояния разгиба
            bool unbended;
            if (!stream.GetBool(out unbended))
                return hresult.e_Unexpected;
            // чтение направления
            bool direction;
            if (!stream.GetBool(out direction))
                return hresult.e_Unexpected;
            // чтение тип разрыва в месте изгибов
            if (!stream.GetEnumerable(out releaseTypeVar))
                return hresult.e_Unexpected;
            //  чтение тип отклонения формируемого изгиба
            SheetSolidDisplacementEdgeType displacementTypeVar = 0;
            // Before minor 3 the displacement type was stored as an int code and is mapped case by
            // case: for example 4 becomes SelectedEdgeAxle and 6 becomes BackSideByParameter; any
            // other code leaves the local at 0.
            if (minor < 3)
            {
                var intVal = 0;
                if (!stream.GetInt(out intVal))
                    return hresult.e_Unexpected;
                switch (intVal)
                {
                    case 1:
                        displacementTypeVar = SheetSolidDisplacementEdgeType.NoOffset;
                        break;
                    case 2:
                        displacementTypeVar = SheetSolidDisplacementEdgeType.BackSide;
                        break;
                    case 4:
                        displacementTypeVar = SheetSolidDisplacementEdgeType.SelectedEdgeAxle;
                        break;
                    case 5:
                        displacementTypeVar = SheetSolidDisplacementEdgeType.SelectedEdgeByParameter;
                        break;
                    case 6:
                        displacementTypeVar = SheetSolidDisplacementEdgeType.BackSideByParameter;
                        break;
                }
            }
            else
                if (!stream.GetEnumerable(out displacementTypeVar))
                    return hresult.e_Unexpected;
            //чтение тип положение формируемого изгиба на ребре
            if (!stream.GetEnumerable(out typeBendLocationVar))
                return hresult.e_Unexpected;
            // чтение длины формируемых изгибов
            if (!stream.GetEnumerable(out lengthTypeVar))
                return hresult.e_Unexpected;
            // чтение идентификаторов ребер
            var edges = new FEVContainerGroup();
            // New containers and parameter sets are read into fresh instances, so the current ones
            // stay intact until every read step has succeeded.
            if ((edges.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // чтение объекта-колекции изгибов
            var bends = new BendCollection();
            if ((bends.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // чтение параметров-радиуса изгиба
            var radiusSet = new RadiusParameter(this);
            if ((radiusSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // Angle, release, side and corner sets follow in the order write used; each is built
            // with this feature as owner before reading.
            var angleSet = new AngleParameter(this);
            if ((angleSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // чтение параметров путей отгиба
            var bendReleaseParamSet = new BendReleaseParameter(this);
            if ((bendReleaseParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            //  чтение параметров изгиба
            var leftSideParamSet = new SideParameter(this);
            if ((leftSideParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            var rightSideParamSet = new SideParameter(this);
            if ((rightSideParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            //  чтение параметров сшивки уголов
            var closingCornersBeginParamSet = new ClosingCornersParameter(this);
            if ((closingCornersBeginParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            var closingCornersMiddleParamSet = new ClosingCornersParameter(this);
            if ((closingCornersMiddleParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            var closingCornersEndParamSet = new ClosingCornersParameter(this);
            if ((closingCornersEndParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // чтение Тип поворота при пересечении изгибов
            SheetSolidOverlapingsProcessingType overlappingsProcessingVar = 0;
            double widthslot = 0;
            // Overlap processing type and gap width exist only from minor 1; older streams get 0
            // for both.
            if (minor > 0)
            {
                if (!stream.GetEnumerable(out overlappingsProcessingVar))
                    return hresult.e_Unexpected;
                if (!stream.GetDouble(out widthslot))
                    return hresult.e_Unexpected;
            }
            // чтение идентификаторов переменных
            m_idVarLength = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            m_idVarAngle = McObjectId.Null;
            m_idVarOffset = McObjectId.Null;
            m_idVarBendSlopeLeft = McObjectId.Null;
            m_idVarSlopeLeft = McObjectId.Null;
            m_idVarBendSlopeRight = McObjectId.Null;
            m_idVarSlopeRight = McObjectId.Null;
            // The ids were cleared first so that streams older than minor 2 end with no bound
            // variables; unlike the other values, the ids are read straight into the fields.
            if (minor >= 2)
            {
                if (!stream.GetId(ref m_idVarLength))
                    return hresult.e_Unexpected;
                if (!stream.GetId(ref m_idVarRadius))
                    return hresult.e_Unexpected;
                if (!stream.GetId(ref m_idVarAngle))
                    return hresult.e_Unexpected;
                if (!stream.GetId(ref m_idVarOffset))
                    return hresult.e_Unexpected;
                if (!stream.GetId(ref m_idVarBendSlopeLeft))
                    return hresult.e_Unexpected;
                if (!stream.GetId(ref m_idVarSlopeLeft))
                    return hresult.e_Unexpected;
                if (!stream.GetId(ref m_idVarBendSlopeRight))
                    return hresult.e_Unexpected;
                if (!stream.GetId(ref m_idVarSlopeRight))
                    return hresult.e_Unexpected;
            }
            // The version block must close cleanly before any field is replaced.
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Unexpected;
            // Only in ControlElement command mode is each old value compared with the new one; any
            // difference, including in the edge set or any parameter set, marks the geometry as
            // changed.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.ControlElement)
            {
                if (m_coefficient != coefficient ||
                    m_displacement != displacement ||
                    m_length != length ||
                    m_bendWidth != bendLength ||
                    m_unbended != unbended ||
                    m_direction != direction ||
                    m_releaseType != releaseTypeVar ||
                    m_displacementType != displacementTypeVar ||
                    m_typeBendLocation != typeBendLocationVar ||
                    m_lengthType != lengthTypeVar ||
                    !m_edges.SetIsEquals(edges.IDs) ||
                    !m_bends.Equals(bends) ||
                    !m_radiusSet.Equals(radiusSet) ||
                    !m_angleSet.Equals(angleSet) ||
                    !m_bendReleaseParamSet.Equals(bendReleaseParamSet) ||
                    !m_leftSideParamSet.Equals(leftSideParamSet) ||
                    !m_rightSideParamSet.Equals(rightSideParamSet) ||
                    !m_closingCornersBeginParamSet.Equals(closingCornersBeginParamSet) ||
                    !m_closingCornersMiddleParamSet.Equals(closingCornersMiddleParamSet) ||
                    !m_closingCornersEndParamSet.Equals(closingCornersEndParamSet) ||
                    overlappingsProcessingVar != m_overlappingsProcessing ||
                    widthslot != m_widthSlot
                    )
                {
                    GeomChanged = true;
                }
            }

            m_coefficient = coefficient;
            m_displacement = displacement;
            m_length = length;
            m_bendWidth = bendLength;
            m_unbended = unbended;
            m_direction = direction;
            m_releaseType = releaseTypeVar;
            m_displacementType = displacementTypeVar;
            m_typeBendLocation = typeBendLocationVar;
            m_lengthType = lengthTypeVar;

            // The old container must still be in m_edges when it is replaced in the collection,
            // because the swap looks it up; only then does the field take the new container.
            ReplaceGeometryContainerInCollection(m_edges, edges);
            m_edges = edges;

            m_bends = bends;
            m_radiusSet = radiusSet;
            m_angleSet = angleSet;
            m_bendReleaseParamSet = bendReleaseParamSet;
            m_leftSideParamSet = leftSideParamSet;
            m_rightSideParamSet = rightSideParamSet;
            m_closingCornersBeginParamSet = closingCornersBeginParamSet;
            m_closingCornersMiddleParamSet = closingCornersMiddleParamSet;
            m_closingCornersEndParamSet = closingCornersEndParamSet;
            m_overlappingsProcessing = overlappingsProcessingVar;
            m_widthSlot = widthslot;

            // Overlap results belong to the previous build and are cleared, since the loaded state
            // has not been built yet.
            m__overlappingSolidFevIds_dbg = null;
            // Reading ends with EndRead, whose result becomes the method's result.
            return this.EndRead();
        }
        #endregion Чтение из потока

        #region Создание элемента изгиба

        /// <summary>
        /// Строит геометрию
        /// </summary>
        /// <param name="currentSolid">долговременное тело до текущей модификации</param>
        /// <param name="createdSolid">долговременное тело, образованное самой модификацией, которая является текущей</param>
        /// <param name="NeedToUniteCreateSolid">требует ли текущий элемент объединения</param>
        /// <param name="BendsData">данные об изменениях для создания изгибов</param>
        /// <returns>Результат создания геометрии</returns>
        protected override MbResultType BuildSolid(BelneNor.MbSolid currentSolid, ref BelneNor.MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            // Dependency query runs before any early return, so it happens even when the build
            // fails.
            QueryFevGeometryDependsOn();

            BendsData = null;
            NeedToUniteCreateSolid = false;
            // Without an input solid there is nothing to bend; BendsData stays null and the
            // created solid is untouched.
            if (currentSolid == null)
                return MbResultType.ArgumentNull;

            // Edges that no longer resolve are dropped; if none remain, the error is recorded
            // before returning.
            var mbEdges = GetActualEdges();
            if (mbEdges.Count == 0)
            {
                this.accErrorStatus(MbResultType.EmptyArgumentItem, "");
                return MbResultType.EmptyArgumentItem;
            }
            // Thickness is taken from the first edge and applied to the whole set, as are radius,
            // angle and coefficient in the calculator.
            double thickness = mbEdges[0].GetThicknessMetal();
            var calculator = new MbDisplacementCalculator(thickness, m_radiusSet.CalculateRadius(thickness), m_angleSet.CalculatedAngleInRadians, m_coefficient);

            Distance sideLength, sideDistance;
            // Build options are derived from the first edge, so side distances in Center or
            // end-offset modes use that edge's length; the side length and distance also come back
            // so the trimming strategies can reset each side for every edge.
            var param = CreateBuildOptions(calculator, mbEdges[0], out sideLength, out sideDistance);
            var fRes = MbResultType.ArgumentNull;
            // The strategy switch covers three overlap types; any other value, including ones
            // added later, takes the plain build of all edges at once.
            switch (m_overlappingsProcessing)
            {
                default:
                    fRes = CreateSolid(currentSolid, mbEdges, param, out createdSolid);
                    break;
                case SheetSolidOverlapingsProcessingType.Automatic:
                    fRes = createAutomaticAnglesCutting(param, mbEdges, sideLength, sideDistance, currentSolid, out createdSolid);
                    break;
                case SheetSolidOverlapingsProcessingType.ByMaxWidth:
                    fRes = CreateAutomaticCuttingByWidth(param, mbEdges, sideLength, sideDistance, false, currentSolid, out createdSolid);
                    break;
                case SheetSolidOverlapingsProcessingType.ByUser:
                    fRes = CreateAutomaticCuttingByWidth(param, mbEdges, sideLength, sideDistance, true, currentSolid, out createdSolid);
                    break;
            }

            // Status is recorded whether the build succeeded or failed.
            this.accErrorStatus(fRes, "");

            if (fRes != MbResultType.rt_Success)
                return fRes;

            // Bend data is built only after success, comparing the input solid with the new one.
            BendsData = CreateBendsData(currentSolid, createdSolid, mbEdges);

            return fRes;
        }

        #region Методы создания тела
        /// <summary>
        /// Builds the bends with automatic angle trimming where flanges meet. First it tries the
        /// planar crossing search; if that finds no crossing pair, it falls back to DualEdgeInfo,
        /// which measures angles between each edge's side face and its neighbours. Edges without
        /// any crossing are bent together in one operation; each crossing edge is then bent alone
        /// on the solid produced so far, with its side angles overridden.
        /// </summary>
        private MbResultType createAutomaticAnglesCutting(MbBendByEdgeValues param, List<MbCurveEdge> edges, Distance sideLength, Distance sideDistance, MbSolid currentSolid, out MbSolid createdSolid)
        {
            createdSolid = null;

            MbResultType resCreate = MbResultType.ArgumentNull;
            List<CrossEdge> crossEdges = null;
            List<MbCurveEdge> aloneEdges = null;

            // The planar search needs at least two edges on one sheet plane and at least one
            // crossing pair; otherwise it returns false and the fallback below runs.
            if (!ComputedCrossEdges(edges, out crossEdges, out aloneEdges))
            {
                // Fallback path: crossEdges is already an empty list from ComputedCrossEdges, and
                // aloneEdges is rebuilt from scratch.
                aloneEdges = new List<MbCurveEdge>();
                var dualEdgesInfo = new List<DualEdgeInfo>();
                for (int i = 0, ic = edges.Count; i < ic; i++)
                {
                    var edgeInfo = new DualEdgeInfo(edges[i]);

                    // Edges whose side face, sheet face or opposite edge could not be found are
                    // skipped completely and take no part in any bend here.
                    if (!edgeInfo.m_isReady)
                        continue;

                    // Each new edge is related to every earlier one; InitRelated also calls back
                    // on the other object, so each pair is compared in both directions.
                    for (int j = 0, jc = dualEdgesInfo.Count; j < jc; j++)
                        dualEdgesInfo[j].InitRelated(edgeInfo);
                    dualEdgesInfo.Add(edgeInfo);
                }

                for (int i = 0, ic = dualEdgesInfo.Count; i < ic; i++)
                {
                    var current = dualEdgesInfo[i];
                    // Ends with no related neighbour get an angle from the edge's own sheet
                    // corner, so an isolated edge can still count as changed.
                    current.CorrectionZeroAngles();

                    if (current.IsUnchanged)
                        aloneEdges.Add(current.Edge);
                    else
                        crossEdges.Add(new CrossEdge(current));
                }

                // Nothing to trim: every edge is bent in one operation, as the plain strategy
                // does.
                if (crossEdges.Count == 0)
                    return CreateSolid(currentSolid, edges, param, out createdSolid);
            }

            // Untrimmed edges are bent first in one operation, and the result becomes the base for
            // the crossing edges.
            if (aloneEdges.Count > 0)
            {
                resCreate = CreateSolid(currentSolid, aloneEdges, param, out createdSolid);
                if (resCreate != MbResultType.rt_Success)
                    return resCreate;
                currentSolid = createdSolid;
            }

            // Without crossing edges the result of the untrimmed build is final; if there were no
            // untrimmed edges either, it is still ArgumentNull.
            if (crossEdges.Count == 0)
                return resCreate;

            foreach (var cross in crossEdges)
            {
                // The options are reset to the user's side settings on each pass, because the
                // previous crossing edge overwrote them.
                var left = m_leftSideParamSet.GetSide();
                var right = m_rightSideParamSet.GetSide();
                // параметры начального и конечного сечения изгиба
                param.SideLeftInit(sideDistance.Left, left.Angle, left.Deviation, left.Widening, sideLength.Left);
                param.SideRightInit(sideDistance.Right, right.Angle, right.Deviation, right.Widening, sideLength.Right);

                // Which option side receives the begin and end corner angles depends on the edge's
                // orientation: reversed edges map begin to left and end to right, others the other
                // way round. The overrides use the left distance and length for both sides.
                if (cross.IsRevertDirectionEdge)
                {
                    if (cross.m_beginExist)
                        param.SideLeftInit(sideDistance.Left, cross.m_begAngleExtension, cross.m_begAngleSlope, left.Widening, sideLength.Left);
                    if (cross.m_endExist)
                        param.SideRightInit(sideDistance.Left, cross.m_endAngleExtension, cross.m_endAngleSlope, right.Widening, sideLength.Left);
                }
                else
                {
                    if (cross.m_beginExist)
                        param.SideRightInit(sideDistance.Left, cross.m_begAngleExtension, cross.m_begAngleSlope, left.Widening, sideLength.Left);
                    if (cross.m_endExist)
                        param.SideLeftInit(sideDistance.Left, cross.m_endAngleExtension, cross.m_endAngleSlope, right.Widening, sideLength.Left);
                }

                // After each operation the solid holds new edge objects, so the original edge is
                // found again by its reference key; if no edge with that key is left, the build
                // stops with ArgumentNull.
                var edgeKey = SmUtils.GetRefKeyFEV(cross.m_edge);
                var selectEdges = new List<MbCurveEdge>();
                currentSolid.GetEdges(selectEdges);
                selectEdges.RemoveAll(n => !SmUtils.GetRefKeyFEV(n).Equals(edgeKey));

                if (selectEdges.Count == 0)
                    return MbResultType.ArgumentNull;
                resCreate = CreateSolid(currentSolid, selectEdges, param, out createdSolid);
                if (resCreate != MbResultType.rt_Success)
                    return resCreate;
                currentSolid = createdSolid;
            }
            return resCreate;
        }

        /// <summary>
        /// Builds the bends, trimming flanges that meet at right angles by shortening one of each
        /// pair. It applies only to exactly 90 degree bends and more than one edge; otherwise, or
        /// when no crossing is found, every edge is bent at once. Free edges go in one operation,
        /// then each dependent edge is bent alone with a shifted side. With userControl false only
        /// right-angle crossings yield and the offset includes the flange length; with true every
        /// crossing yields by the gap width alone.
        /// </summary>
        private MbResultType CreateAutomaticCuttingByWidth(MbBendByEdgeValues param, List<MbCurveEdge> edges, Distance sideLength, Distance sideDistance, bool userControl, MbSolid currentSolid, out MbSolid createdSolid)
        {
            createdSolid = null;

            MbResultType resCreate = MbResultType.ArgumentNull;
            // Degree is compared exactly with 90, so 89.999 already disables trimming.
            if (m_angleSet.Degree != 90 || edges.Count == 1)
                return CreateSolid(currentSolid, edges, param, out createdSolid);

            List<CrossEdge> crossEdges = null;
            // The crossing search here skips the expanded second pass, so only directly
            // overlapping flange segments pair up.
            if (!ComputedCrossEdges(edges, false, out crossEdges))
                return CreateSolid(currentSolid, edges, param, out createdSolid);

            // An edge is free when neither end must yield to a partner; those are bent together
            // first.
            var aloneEdges = crossEdges
                .Where(o => o.IsFree(userControl))
                .Select(o => o.m_edge)
                .ToList();

            if (aloneEdges.Count > 0)
            {
                resCreate = CreateSolid(currentSolid, aloneEdges, param, out createdSolid);
                if (resCreate != MbResultType.rt_Success)
                    return resCreate;
                currentSolid = createdSolid;
            }

            // Only edges that must yield at one end or both remain for the per-edge loop.
            crossEdges = crossEdges.Where(o => !o.IsFree(userControl)).ToList();

            foreach (var cross in crossEdges)
            {
                var left = m_leftSideParamSet.GetSide();
                var right = m_rightSideParamSet.GetSide();
                // параметры начального и конечного сечения изгиба
                param.SideLeftInit(sideDistance.Left, left.Angle, left.Deviation, left.Widening, sideLength.Left);
                param.SideRightInit(sideDistance.Right, right.Angle, right.Deviation, right.Widening, sideLength.Right);

                // A yielding begin end is pulled back: the offset starts at minus the gap and, in
                // automatic mode, also subtracts the flange reach less the partner distance over
                // root two. For example gap 1, length 100, radius 2 and distance 10 give −1 − (102
                // − 7.071) = −95.929.
                if (cross.IsBegDependent(userControl))
                {
                    var externalOffset = -m_widthSlot;
                    if (!userControl)
                        externalOffset -= (m_length + m_radiusSet.Length) - cross.BegWeghtOffset;
                    if (cross.IsRevertDirectionEdge)
                        param.SideLeftInit(externalOffset, right.Angle, right.Deviation, right.Widening, sideLength.Left);
                    else
                        param.SideRightInit(externalOffset, right.Angle, right.Deviation, right.Widening, sideLength.Left);
                }

                // Same pull-back for the end; the side that receives it is again chosen by the
                // edge's orientation, mirroring the begin case.
                if (cross.IsEndDependent(userControl))
                {
                    var externalOffset = -m_widthSlot;
                    if (!userControl)
                        externalOffset -= (m_length + m_radiusSet.Length) - cross.EndWeightOffset;
                    if (cross.IsRevertDirectionEdge)
                        param.SideRightInit(externalOffset, left.Angle, left.Deviation, right.Widening, sideLength.Left);
                    else
                        param.SideLeftInit(externalOffset, left.Angle, left.Deviation, right.Widening, sideLength.Left);
                }

                // Reference keys locate the current version of the edge on the solid rebuilt by
                // earlier passes; a missing key stops the build with ArgumentNull.
                var edgeKey = SmUtils.GetRefKeyFEV(cross.m_edge);
                var selectEdges = new List<MbCurveEdge>();
                currentSolid.GetEdges(selectEdges);
                selectEdges.RemoveAll(n => !SmUtils.GetRefKeyFEV(n).Equals(edgeKey));

                if (selectEdges.Count == 0)
                    return MbResultType.ArgumentNull;
                resCreate = CreateSolid(currentSolid, selectEdges, param, out createdSolid);
                if (resCreate != MbResultType.rt_Success)
                    return resCreate;
                currentSolid = createdSolid;
            }

            return resCreate;
        }

        /// <summary>
        /// Collects what the reference-key and bend steps need from a finished build. It compares
        /// the new solid with the input to record overlapped features. Then, for each source edge,
        /// it gathers the created edges lying on that edge's line shifted by m_bendOffset. For each
        /// source edge it also keeps at most one created edge that touches a bend face.
        /// </summary>
        private SmEdgeBendsData CreateBendsData(MbSolid currentSolid, MbSolid createdSolid, List<MbCurveEdge> edges)
        {
            var data = new SmEdgeBendsData();
            // Overlap detection runs before the ids are read, and the ids are stored as a list
            // through OverlappingSolidFevIds.
            OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);
            OverlappingSolidFevIds = OverlappingGeometry.GetOverlapingFevIDs(this.ID).ToList();
            // The offset segments depend on m_bendOffset from this build's CreateBuildOptions, so
            // this method must not run before the options are built.
            var linesOffset = edges
                .Select(x => x.GetOffsetLineSeg(m_bendOffset))
                .ToList();
            ICollection<MbCurveEdge> collectionCreatedEdges = new List<MbCurveEdge>();
            createdSolid.GetEdges(collectionCreatedEdges);
            data.m_edges = new Dictionary<MbCurveEdge, List<MbCurveEdge>>();
            // Source edges and offset segments share indexes, so both lists must keep the same
            // order.
            for (int i = 0; i < linesOffset.Count; i++)
            {
                var createdEdges = collectionCreatedEdges
                    .Where(x => x.IsOverlapWithSegment(linesOffset[i]))
                    .ToList();
                data.m_edges.Add(edges[i], createdEdges);
            }
            // Only the first created edge that has adjacent bend faces is kept for each source
            // edge, so CreateBends makes at most one bend per source edge.
            var bendByEdgesEdges = new List<MbCurveEdge>();
            foreach (var crossedEdges in data.m_edges.Values)
            {
                foreach (var edge in crossedEdges)
                {
                    if (edge.FindAdjacentBendFaces().ToList().Count == 0)
                        continue;
                    bendByEdgesEdges.Add(edge);
                    break;
                }
            }
            data.m_offsetBendEdges = bendByEdgesEdges;
            return data;
        }

        /// <summary>
        /// Runs the bend-by-edges operation on a copy of the base solid, naming new topology after
        /// the current feature id; the result is returned whether or not the operation succeeded.
        /// </summary>
        private MbResultType CreateSolid(MbSolid baseSolid, List<MbCurveEdge> edges, MbBendByEdgeValues param, out MbSolid resultSolid)
        {
            MbSolid cutSolid = null;
            MbResultType resCreate = ActionSheet.BendSheetSolidByEdges(baseSolid, MbeCopyMode.cm_Copy,
                new MbCurveEdge_RPArray(edges), false, param, new MbSNameMaker(Convert.ToUInt32(RefKeyFEV.CurrentFeatureID), null, null), ref cutSolid);
            resultSolid = cutSolid;
            return resCreate;
        }

        /// <summary>
        /// Возвращает список действительных ребер
        /// </summary>
        /// <returns></returns>
        public List<MbCurveEdge> GetActualEdges()
        {
            // Resolves the stored ids to edges on the current solid, dropping any that fail to
            // convert; with m_direction set, each is replaced by its pair edge, so the list keeps
            // the count and order of the resolved edges.
            var mbEdges = m_edges.ConvertToC3d<MbCurveEdge>()
                .Where(n => n != null)
                .ToList();
            var actualEdges = new List<MbCurveEdge>();
            for (int i = 0; i < mbEdges.Count; i++)
            {
                if (m_direction)
                    actualEdges.Add(mbEdges[i].GetPairEdge());
                else
                    actualEdges.Add(mbEdges[i]);
            }
            return actualEdges;
        }

        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            // From algorithm version 4, keys are matched against the stored edges (not the
            // direction-swapped ones) and m_bendOffset; older versions rely on the
            // source-to-created map built by CreateBendsData.
            if (getRefKeyAlgorithmVersion >= 4)
            {
                var mbEdges = m_edges.ConvertToC3d<MbCurveEdge>()
                    .Where(n => n != null)
                    .ToList();
                return new BendByEdgesRKAlgorithm(createdSolid, mbEdges, m_bendOffset);
            }
            // The older branch expects bend data of type SmEdgeBendsData, as produced by
            // BuildSolid.
            var smEdgeData = _BendsData as SmEdgeBendsData;
            return new EdgeRKAlgorithm(createdSolid, smEdgeData.m_edges);
        }

        /// <summary>
        /// Создает обект - изгиб для записи результата работы свойстсва и последующего создания граней
        /// </summary>
        /// <param name="oldSolid"></param>
        /// <param name="newSolid"></param>
        /// <param name="_BendsData"></param>
        protected override void CreateBends(MbSolid oldSolid,
            MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            // Without bend data, for example after a failed build, the existing bends are kept.
            if (_BendsData == null)
                return;
            var ebd = _BendsData as SmEdgeBendsData;
            // The bend list is cleared and refilled on each call, so it reflects only the latest
            // build.
            m_bends.Clear();

            foreach (var edge in ebd.m_offsetBendEdges)
            {
                MbFace innerFace, outerFace;
                // CreateBendsData kept only edges for which FindAdjacentBendFaces returned at
                // least one face; the first such face supplies the inner and outer faces.
                edge.FindAdjacentBendFaces().First()
                    .GetBendFaces(out innerFace, out outerFace);

                // Each bend takes the coefficient and the angle in radians, uses the radius
                // parameter's Length rather than the thickness-dependent calculated radius, and
                // has a cone angle of zero.
                var sheetMetalBend = new SheetMetalBend(ID)
                {
                    Coefficient = m_coefficient,
                    Radius = m_radiusSet.Length,
                    Angle = m_angleSet.CalculatedAngleInRadians,
                    ConeAngle = 0,
                    InnerFaces = new MbFace_RPArray() { innerFace },
                    OuterFace = new MbFace_RPArray() { outerFace }
                };

                m_bends.Add(sheetMetalBend);
            }
        }

        #endregion
        #endregion
        #region Методы чтения из старых потоков
        /// <summary>
        /// Метод старого чтения
        /// </summary>
        private hresult ReadMajor2(McStream stream, short minor)
        {
            // Reads the major 2 layout straight into the fields after the older base read; overlap
            // type, gap width and variable ids are not part of this layout and keep their current
            // values.
            if ((OldRead(stream)).IsFailure())
                return hresult.e_Unexpected;

            // чтение коэффициента нейтрального слоя
            if (!stream.GetDouble(out m_coefficient))
                return hresult.e_Unexpected;
            // чтение отклонения оси свойства
            if (!stream.GetDouble(out m_displacement))
                return hresult.e_Unexpected;
            // чтение длины
            if (!stream.GetDouble(out m_length))
                return hresult.e_Unexpected;
            // чтение ширины ребра
            if (!stream.GetDouble(out m_bendWidth))
                return hresult.e_Unexpected;
            // чтение состояния разгиба
            if (!stream.GetBool(out m_unbended))
                return hresult.e_Unexpected;
            // чтение направления
            if (!stream.GetBool(out m_direction))
                return hresult.e_Unexpected;
            // чтение тип разрыва в месте изгибов
            if (!stream.GetEnumerable(out m_releaseType))
                return hresult.e_Unexpected;
            //  чтение тип отклонения формируемого изгиба
            if (!stream.GetEnumerable(out m_displacementType))
                return hresult.e_Unexpected;
            //чтение тип положение формируемого изгиба на ребре
            if (!stream.GetEnumerable(out m_typeBendLocation))
                return hresult.e_Unexpected;
            // чтение длины формируемых изгибов
            if (!stream.GetEnumerable(out m_lengthType))
                return hresult.e_Unexpected;
            // чтение идентификаторов ребер
            if ((m_edges.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // чтение объекта-колекции изгибов
            if ((m_bends.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // чтение параметров-радиуса изгиба
            if ((m_radiusSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            if ((m_angleSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            // чтение параметров путей отгиба
            if ((m_bendReleaseParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            //  чтение параметров изгиба
            if ((m_leftSideParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            if ((m_rightSideParamSet.read(stream)).IsFailure())
                return hresult.e_Unexpected;
            //  чтение параметров сшивки уголов
            if (minor >= 1)
            {
                if ((m_closingCornersBeginParamSet.read(stream)).IsFailure())
                    return hresult.e_Unexpected;
                if ((m_closingCornersMiddleParamSet.read(stream)).IsFailure())
                    return hresult.e_Unexpected;
                if ((m_closingCornersEndParamSet.read(stream)).IsFailure())
                    return hresult.e_Unexpected;
            }
            else
            {
                // Minor 0 streams carry no corner settings, so fresh default sets take the place
                // of the current ones.
                m_closingCornersMiddleParamSet = new ClosingCornersParameter(this);
                m_closingCornersBeginParamSet = new ClosingCornersParameter(this);
                m_closingCornersEndParamSet = new ClosingCornersParameter(this);
            }
            // Version block end is checked last, after every field of the old layout was consumed.
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Unexpected;

            m__overlappingSolidFevIds_dbg = null;
            return this.EndRead();
        }
        #endregion
        #region Рассчет пересекающихся ребер

        /// <summary>
        /// Возвращает коллекцию пересекающихся сегментов.
        /// </summary>
        /// <param name="edges">ребра, для которых необходимо сформировать пересечения</param>
        /// <param name="crossEdges">перечень пересечений для поиска набора сегментов</param>
        /// <param name="aloneEdges">перечень независимых сегментов</param>
        private bool ComputedCrossEdges(List<MbCurveEdge> edges, out List<CrossEdge> crossEdges, out List<MbCurveEdge> aloneEdges)
        {
            // Until the search succeeds, every edge counts as alone and the crossing list is
            // empty, which is what callers see on a false return.
            crossEdges = new List<CrossEdge>();
            aloneEdges = edges;

            // Crossings need at least two edges; null or a single edge returns false.
            if (edges == null || edges.Count < 2)
                return false;

            // Expanded search with the closing pass enabled; a failure here (not coplanar, or no
            // crossing) leaves all edges alone.
            if (!ComputedCrossEdges(edges, true, out crossEdges))
                return false;

            // Edges with no crossing at either end go to the alone list and are removed from the
            // crossing list.
            aloneEdges = crossEdges
                .Where(n => n.IsAlone)
                .Select(n => n.m_edge)
                .ToList();

            crossEdges.RemoveAll(n => n.IsAlone);

            // True only if at least one edge still has a crossing partner.
            return crossEdges.Count > 0;
        }
        /// <summary>
        /// Проверяет находятся ли все ребра в одной плоскости листового тела
        /// </summary>
        /// <param name="edges"></param>
        /// <returns></returns>
        private bool isSamePlane(List<MbCurveEdge> edges)
        {
            // Coplanarity check: each edge needs exactly one side face with readable geometry, and
            // each later plane must be parallel to the first, have an equal normal and contain its
            // point to within 7 decimals; any failure gives false.
            if (edges.Count < 2)
                return false;
            var faces = edges[0].GetSideFaces().ToList();
            if (faces.Count != 1)
                return false;
            var geometry = faces.First().GetEntityGeometry();
            if (geometry == null)
                return false;
            var plane = geometry.Plane;
            for (int i = 1; i < edges.Count; i++)
            {
                faces = edges[i].GetSideFaces().ToList();
                if (faces.Count != 1)
                    return false;
                geometry = faces.First().GetEntityGeometry();
                if (geometry == null)
                    return false;
                var compPlane = geometry.Plane;
                if (!compPlane.IsParallelTo(plane))
                    return false;
                if (compPlane.Normal != plane.Normal)
                    return false;
                // Distances are rounded to 7 decimals, so planes closer than 0.00000005 count as
                // the same.
                if (Math.Round(compPlane.DistanceTo(plane.PointOnPlane), 7) != 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Splits the edges by connectivity: starting from the first edge it walks from edges to
        /// their sheet faces and from those faces to all their edges, until nothing new is found.
        /// Input edges reached by this walk, the first edge included, go to outerEdges; the rest go
        /// to innerEdges. With fewer than two edges both lists stay empty.
        /// </summary>
        private void splitEdges(List<MbCurveEdge> edges, out List<MbCurveEdge> innerEdges, out List<MbCurveEdge> outerEdges)
        {
            innerEdges = new List<MbCurveEdge>();
            outerEdges = new List<MbCurveEdge>();
            if (edges.Count < 2)
                return;

            var core = new List<MbCurveEdge>();
            var buffer = new List<MbCurveEdge> { edges[0] };
            var exceptFaces = new List<MbFace>();

            // Each round expands only from edges not seen before and skips faces already visited,
            // so the walk ends once no new edge turns up; object identity is compared by MPtr.
            do
            {
                var subfaces = buffer
                    .ExceptBy(core.Select(e => e.MPtr), x => x.MPtr)
                    .SelectMany(o => o.GetSheetFaces())
                    .ExceptBy(exceptFaces.Select(e => e.MPtr), x => x.MPtr)
                    .ToList();

                core.AddRange(buffer);
                buffer = subfaces
                   .SelectMany(o => o.GetAllEdges())
                   .ExceptBy(core.Select(e => e.MPtr), x => x.MPtr)
                   .ToList();

                exceptFaces.AddRange(subfaces);
            } while (buffer.Count > 0);

            // An input edge is inner when the walk never reached it, which means it lies on a
            // sheet region not connected to the first edge.
            innerEdges = edges
                .ExceptBy(core.Select(e => e.MPtr), x => x.MPtr)
                .ToList();
            outerEdges = edges
                .ExceptBy(innerEdges.Select(e => e.MPtr), x => x.MPtr)
                .ToList();
        }

        /// <summary>
        /// Рассчитываем и обрабатываем пересечения для объединения ребер
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="crossEdges"></param>
        /// <returns></returns>
        private bool processCrossEdges(List<MbCurveEdge> edges, ref List<CrossEdge> crossEdges, bool expandToClosing)
        {
            // Analyses one connected group of edges and appends its crossing data; a null or empty
            // group adds nothing, and so does any edge without exactly one sheet face.
            if (edges == null || crossEdges == null || edges.Count == 0)
                return false;
            var tmpCrossEdges = new List<CrossEdge>();
            // рассчитываем вспомогательные данные для каждого ребра
            // длину нормали, радиус
            var thickness = edges.First().GetThicknessMetal();
            // Flange reach is the length plus the radius times the sine of the angle; for example
            // length 100, radius 2 and 90 degrees give 102.
            var radiusHypotenuse = m_radiusSet.CalculateRadius(thickness) * Math.Sin(m_angleSet.CalculatedAngleInRadians);
            var lengthNormal = m_length + radiusHypotenuse;
            foreach (var edge in edges)
            {
                // Any edge without exactly one sheet face, or with a face lacking geometry, aborts
                // the whole group, so a partial list is never added.
                var faces = edge.GetSheetFaces().ToList();
                if (faces.Count != 1)
                    return false;
                var geometry = faces.First().GetEntityGeometry();
                if (geometry == null)
                    return false;
                var plane = geometry.Plane;
                var begin = edge.begVertex.cartPoint;
                var end = edge.endVertex.cartPoint;
                var vecEdge = new Vector3d(end.x - begin.x, end.y - begin.y, end.z - begin.z);
                // The flange direction is the sheet normal turned about the edge by 90 degrees
                // minus the bend angle; at 90 degrees no turn is applied.
                var vecNormal = plane.Normal.RotateBy(Util.A2R(90) - m_angleSet.CalculatedAngleInRadians, vecEdge);
                vecNormal *= lengthNormal;

                // Indexes start at 1 because an index of 0 in CrossEdge means no crossing partner.
                CrossEdge ce = new CrossEdge(edge, vecNormal, plane, tmpCrossEdges.Count + 1);
                if (!ce.m_init)
                    return false;
                tmpCrossEdges.Add(ce);
            }
            // The manager pairs crossing ends and fills the angle data on the same CrossEdge
            // objects that it returns.
            var crowManager = new CrossEdgeManger(tmpCrossEdges, m_angleSet.CalculatedAngleInRadians,
                m_radiusSet.Length, thickness, m_coefficient);
            var res = crowManager.GetProcessedCrosssEdges(expandToClosing);
            crossEdges.AddRange(res);

            return true;
        }
        /// <summary>
        /// Проверяет все ребра на пересечение расширенными сторонами
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="crossEdges"></param>
        /// <returns></returns>
        private bool ComputedCrossEdges(List<MbCurveEdge> edges, bool expandToClosing, out List<CrossEdge> crossEdges)
        {
            // The list starts empty so callers always receive a list, even on a false return.
            crossEdges = new List<CrossEdge>();
            // проверим, все ли в одной плоскости
            // иначе обработка не нужна
            if (edges == null || edges.Count < 2)
                return false;
            if (!isSamePlane(edges))
                return false;

            List<MbCurveEdge> innerEdges, outerEdges;
            // Inner and outer groups are analysed separately, so edges on unconnected sheet
            // regions never pair with each other.
            splitEdges(edges, out innerEdges, out outerEdges);
            // The boolean result of each group is not checked; the outcome is judged only by the
            // final count.
            processCrossEdges(innerEdges, ref crossEdges, expandToClosing);
            processCrossEdges(outerEdges, ref crossEdges, expandToClosing);

            return crossEdges.Count > 0;
        }
        #endregion
        #region Вспомогательные методы для работы с утилитами операций
        /// <summary>
        /// Создание опций операции
        /// </summary>
        /// <param name="calculator">калькулятор размеров</param>
        /// <param name="edge">ребро, по которому строится изгиб</param>
        /// <param name="sideLength">действительная длина сегмента (без смещения)</param>
        /// <param name="sideDistance">действительное смещение для сегмента</param>
        /// <returns></returns>
        private MbBendByEdgeValues CreateBuildOptions(MbDisplacementCalculator calculator, MbCurveEdge edge, out Distance sideLength, out Distance sideDistance)
        {
            // Builds the operation options from the current settings and records m_bendOffset for
            // the later steps. The slot width counts toward the side distances only when bend
            // release is allowed and its width is included. The axis displacement comes from the
            // calculator for the chosen displacement type, unless a ByParameter type replaces it
            // with the user value. The side angles, release type and the three miters are then
            // copied into the options.
            MbSlotValues slot = new MbSlotValues();
            double widthSlot = 0;
            if (m_bendReleaseParamSet.Allow)
            {
                slot = m_bendReleaseParamSet.GetMbSlotValues();
                widthSlot = m_bendReleaseParamSet.IncludeWidth ? slot.width : 0;
            }
            var left = m_leftSideParamSet.GetSide();
            var right = m_rightSideParamSet.GetSide();

            // Length and distance pairs are also returned to the caller so the trimming strategies
            // can reset each side per edge.
            sideLength = CalculateLengthSide(calculator, m_length);
            sideDistance = CalculateDistanceSide(widthSlot, edge.metricLength, left.Distance, right.Distance);

            // смещение оси изгиба
            MbDisplacementCalculator.MbeDisplacementType calculatorType = MbDisplacementCalculator.MbeDisplacementType.None;
            // Only three displacement types have a case; every other type, including both
            // ByParameter ones, uses the None displacement before CalculateBendOffset applies the
            // user value.
            switch (m_displacementType)
            {
                case SheetSolidDisplacementEdgeType.NoOffset:
                    calculatorType = MbDisplacementCalculator.MbeDisplacementType.ByBendEdge;
                    break;
                case SheetSolidDisplacementEdgeType.BackSide:
                    calculatorType = MbDisplacementCalculator.MbeDisplacementType.dt_OutOut;
                    break;
                case SheetSolidDisplacementEdgeType.SelectedEdgeAxle:
                    calculatorType = MbDisplacementCalculator.MbeDisplacementType.dt_Center;
                    break;
            }
            double disp = calculator.CalcDisplacement(calculatorType);
            double radius = calculator.CalcRadiusByDisplacement(calculatorType, disp);
            // This is the only place m_bendOffset is set, so CreateBendsData and the version 4
            // reference-key algorithm depend on this call having run in the same build.
            m_bendOffset = CalculateBendOffset(disp);
            // устанавливаем параметры операции
            MbBendByEdgeValues param = new MbBendByEdgeValues();
            param.SheetMetalInit(m_coefficient, radius, m_angleSet.CalculatedAngleInRadians, 0);
            // Radius passed to the options is recomputed from the chosen displacement, not taken
            // straight from the radius parameter.
            param.SideLeftInit(sideDistance.Left, left.Angle, left.Deviation, left.Widening, sideLength.Left);
            param.SideRightInit(sideDistance.Right, right.Angle, right.Deviation, right.Widening, sideLength.Right);
            // Release types without a case leave the option type at its default.
            switch (m_releaseType)
            {
                case SheetSolidReleaseType.Lined:
                    param.type = MbeReleaseType.Lined;
                    break;
                case SheetSolidReleaseType.CutAtEdgeWithRoundedFold:
                    param.type = MbeReleaseType.CutAtEdgeWithRoundedFold;
                    break;
                case SheetSolidReleaseType.CutAtEdgeBendUnchanged:
                    param.type = MbeReleaseType.CutAtEdgeBendUnchanged;
                    break;
                case SheetSolidReleaseType.CutTillEnd:
                    param.type = MbeReleaseType.CutTillEnd;
                    break;
            }
            param.deepness = m_bendOffset;
            // The slot values are copied from the release settings whether or not release is
            // allowed; Allow only affects the width counted in the side distances above.
            param.slot = m_bendReleaseParamSet.GetMbSlotValues();
            param.miterBegin = m_closingCornersBeginParamSet.GetMbMiterValues(m_coefficient);
            param.miterMiddle = m_closingCornersMiddleParamSet.GetMbMiterValues(m_coefficient);
            param.miterEnd = m_closingCornersEndParamSet.GetMbMiterValues(m_coefficient);
            return param;
        }
        /// <summary>
        /// Рассчитывает фактическую длину сегмента
        /// </summary>
        /// <param name="calculator">калькулятор</param>
        /// <param name="length">указанная длина сегмента</param>
        /// <returns></returns>
        private Distance CalculateLengthSide(MbDisplacementCalculator calculator, double length)
        {
            // Adds the displacement for the selected layer to the user length and rounds it to 4
            // decimals, giving both sides the same value; for example 100 plus 2.5 gives 102.5.
            // Unlisted length types add nothing.
            double lengthSide = 0;
            switch (m_lengthType)
            {
                case SheetSolidLengthType.FromSelectedEdge:
                    lengthSide = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.BySelectedEdge);
                    break;
                case SheetSolidLengthType.FromSheetExternalLayer:
                    lengthSide = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.None);
                    break;
                case SheetSolidLengthType.FromSheetMiddleLayer:
                    lengthSide = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_Center);
                    break;
                case SheetSolidLengthType.FromSheetInnerLayer:
                    lengthSide = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_InIn);
                    break;
            }
            double lengthVariation = Math.Round(length + lengthSide, 4);
            return new Distance(lengthVariation, lengthVariation);
        }
        /// <summary>
        /// Рассчитывает фактическое смещение сегментов
        /// </summary>
        /// <param name="width">ширина реза</param>
        /// <param name="edgeLength">длина ребра</param>
        /// <param name="leftDistance">смещение оси для левого сегмента</param>
        /// <param name="rightDistance">смещение оси для правого сегмента</param>
        /// <returns></returns>
        private Distance CalculateDistanceSide(double width, double edgeLength, double leftDistance, double rightDistance)
        {
            // Chooses the side offsets for the selected location mode; unlisted modes bend along
            // the whole edge.
            var calculator = new SideDistanceCalculator(leftDistance, rightDistance, m_direction, width);
            switch (m_typeBendLocation)
            {
                case SheetSolidBendLocationType.Center:
                    return calculator.CalculateForCenter(edgeLength, m_bendWidth);
                case SheetSolidBendLocationType.TwoIndent:
                    return calculator.CalculateTwoIndent();
                case SheetSolidBendLocationType.OffsetFromLeftEnd:
                    return calculator.CalculateForLeftOffset(edgeLength, m_bendWidth);
                case SheetSolidBendLocationType.OffsetFromRightEnd:
                    return calculator.CalculateForRightOffset(edgeLength, m_bendWidth);
                default:
                    return calculator.CalculateAllLength();
            }
        }

        /// <summary>
        /// Определяет смещение оси изгиба при помощи пользовательских настроект
        /// </summary>
        /// <param name="displacement">смещение используемое при построении</param>
        /// <returns></returns>
        private double CalculateBendOffset(double displacement)
        {
            // ByParameter types ignore the calculator and use the user value, negated for the
            // selected edge; for example a displacement of 3 gives −3 for SelectedEdgeByParameter
            // and 3 for BackSideByParameter.
            if (m_displacementType == SheetSolidDisplacementEdgeType.SelectedEdgeByParameter)
                return -m_displacement;
            if (m_displacementType == SheetSolidDisplacementEdgeType.BackSideByParameter)
                return m_displacement;
            return displacement;
        }
        #endregion
        #region Методы поиска зависимых объектов
        /// <summary>
        /// Получить список идентификаторов объектов, от которых зависит свойство
        /// </summary>
        /// <param name="AutoReplaceSubentIdByParentId">автоматическая замена идентфикатора объекта на его родителя</param>
        /// <param name="RigidGeomDependsOnly">собирать только жёсткие связи</param>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId,
            bool RigidGeomDependsOnly)
        {
            // Variable ids are added to the base list only when NeedAddVarsToDependsOnList allows
            // it for the requested rigidity, and null ids are skipped.
            List<McObjectId> list = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarLength.IsNull)
                    list.Add(m_idVarLength);
                if (!m_idVarRadius.IsNull)
                    list.Add(m_idVarRadius);
                if (!m_idVarAngle.IsNull)
                    list.Add(m_idVarAngle);
                if (!m_idVarOffset.IsNull)
                    list.Add(m_idVarOffset);

                if (!m_idVarBendSlopeLeft.IsNull)
                    list.Add(m_idVarBendSlopeLeft);
                if (!m_idVarSlopeLeft.IsNull)
                    list.Add(m_idVarSlopeLeft);
                if (!m_idVarBendSlopeRight.IsNull)
                    list.Add(m_idVarBendSlopeRight);
                if (!m_idVarSlopeRight.IsNull)
                    list.Add(m_idVarSlopeRight);
            }
            return list;
        }

        /// <summary>
        /// Определяет объекты, от которых зависит свойство
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The caller's list is cleared and refilled with the non-null variable ids, so this
            // feature is notified when a bound variable changes; the method then returns false.
            idsFrom.Clear();
            if (!m_idVarLength.IsNull)
                idsFrom.Add(m_idVarLength);
            if (!m_idVarRadius.IsNull)
                idsFrom.Add(m_idVarRadius);
            if (!m_idVarAngle.IsNull)
                idsFrom.Add(m_idVarAngle);
            if (!m_idVarOffset.IsNull)
                idsFrom.Add(m_idVarOffset);

            if (!m_idVarBendSlopeLeft.IsNull)
                idsFrom.Add(m_idVarBendSlopeLeft);
            if (!m_idVarSlopeLeft.IsNull)
                idsFrom.Add(m_idVarSlopeLeft);
            if (!m_idVarBendSlopeRight.IsNull)
                idsFrom.Add(m_idVarBendSlopeRight);
            if (!m_idVarSlopeRight.IsNull)
                idsFrom.Add(m_idVarSlopeRight);
            return false;
        }
        #endregion
        #region Методы определения зависимости свойства от переменных
        /// <summary>
        /// Реагирование на уведомления
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom,
            McCustom3dFeature.ReactorType EventType)
        {
            // обработка уведомления в предке
            base.OnReactor(ObjFrom, EventType);
            // получим менеджер переменных
            if (EventType != ReactorType.ObjectChanged)
                return;
            // Only ObjectChanged events from objects of the variable kind are handled; the base
            // class sees every event first.
            if (!ObjFrom.IsKindOf(m_variableGuid))
                return;
            // Without a host document or variables manager the event is ignored.
            var varManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.DC2WithSizeContraints);
            if (varManager == null)
                return;
            // Each parameter is tried in turn with its current value and its own range; the first
            // variable that ProcessReactorForVariable accepts updates its parameter and ends the
            // method, so one event updates at most one value.
            double value = m_length;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarLength, ref value, 0, MaxLength))
            {
                m_length = value;
                return;
            }
            value = m_radiusSet.Length;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarRadius, ref value, MinRadius, MaxLength))
            {
                m_radiusSet.Length = value;
                return;
            }
            value = m_angleSet.Degree;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarAngle, ref value, 0, MaxAngle))
            {
                m_angleSet.Degree = value;
                return;
            }

            value = m_displacement;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarOffset, ref value, 0, MaxLength))
            {
                m_displacement = value;
                return;
            }

            // Side slopes are limited to −90 to 90 degrees, the same range UpdateVariables uses
            // when creating these variables.
            value = m_leftSideParamSet.BendSlope;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarBendSlopeLeft, ref value, -90, 90))
            {
                m_leftSideParamSet.BendSlope = value;
                return;
            }
            value = m_leftSideParamSet.Slope;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarSlopeLeft, ref value, -90, 90))
            {
                m_leftSideParamSet.Slope = value;
                return;
            }
            value = m_rightSideParamSet.BendSlope;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarBendSlopeRight, ref value, -90, 90))
            {
                m_rightSideParamSet.BendSlope = value;
                return;
            }
            value = m_rightSideParamSet.Slope;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID,
                m_idVarSlopeRight, ref value, -90, 90))
            {
                m_rightSideParamSet.Slope = value;
                return;
            }
        }
        /// <summary>
        /// Проверяет и корректрует переменные примитива
        /// </summary>
        protected override void UpdateVariables()
        {
            // Keeps document variables matched to the current settings: length, radius and angle
            // always have one, while offset and slope variables exist only when their settings
            // apply. Ranges here must match those in OnReactor.
            var varManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.DC2WithSizeContraints);
            if (varManager == null)
                return;
            
            // OnUpdateVariable may create a variable and write its id back through the ref field.
            varManager.OnUpdateVariable(ID, ref m_idVarLength, 
                m_length, 0, MaxLength, 
                VariableValueType.Length, Res.param_Length);
            varManager.OnUpdateVariable(ID, ref m_idVarRadius, 
                m_radiusSet.Length, MinRadius, MaxLength, 
                VariableValueType.Radius, Res.param_Radius);
            varManager.OnUpdateVariable(ID, ref m_idVarAngle, 
                m_angleSet.Degree, 0, MaxAngle, 
                VariableValueType.Angular, Res.param_Angle);
            // An offset variable exists only for the two ByParameter displacement types; otherwise
            // it is expelled and its id cleared.
            if (DisplacementType == SheetSolidDisplacementEdgeType.BackSideByParameter 
                || DisplacementType == SheetSolidDisplacementEdgeType.SelectedEdgeByParameter)
                varManager.OnUpdateVariable(ID, ref m_idVarOffset,
                    m_displacement, 0, MaxLength,
                    VariableValueType.Length, Res.param_Displacement);
            else
            {
                varManager.DeleteVariable(m_idVarOffset, DeletionMethod.Expel);
                m_idVarOffset = McObjectId.Null;
            }
            // With bend extension on, a side has no slope variables, so both are expelled and
            // cleared; with it off, both are created or updated.
            if (LeftSide.BendExtension)
            {
                varManager.DeleteVariable(m_idVarBendSlopeLeft, DeletionMethod.Expel);
                m_idVarBendSlopeLeft = McObjectId.Null;
                varManager.DeleteVariable(m_idVarSlopeLeft, DeletionMethod.Expel);
                m_idVarSlopeLeft = McObjectId.Null;
            }
            else
            {
                varManager.OnUpdateVariable(ID, ref m_idVarBendSlopeLeft,
                    m_leftSideParamSet.BendSlope, -90, 90,
                        VariableValueType.Angular, Res.param_bendSlopeLeft);
                varManager.OnUpdateVariable(ID, ref m_idVarSlopeLeft,
                    m_leftSideParamSet.Slope, -90, 90,
                        VariableValueType.Angular, Res.param_slopeLeft);
            }
            if (RightSide.BendExtension)
            {
                varManager.DeleteVariable(m_idVarBendSlopeRight, DeletionMethod.Expel);
                m_idVarBendSlopeRight = McObjectId.Null;
                varManager.DeleteVariable(m_idVarSlopeRight, DeletionMethod.Expel);
                m_idVarSlopeRight = McObjectId.Null;
            }
            else
            {
                varManager.OnUpdateVariable(ID, ref m_idVarBendSlopeRight,
                    m_rightSideParamSet.BendSlope, -90, 90,
                        VariableValueType.Angular, Res.param_bendSlopeRight);
                varManager.OnUpdateVariable(ID, ref m_idVarSlopeRight,
                    m_rightSideParamSet.Slope, -90, 90,
                        VariableValueType.Angular, Res.param_slopeRight);
            }
        }
        #endregion
        #region ISmEdge members
        public ICollection<McObjectId> GetEdgesIds()
        {
            // Returns a new list of the stored ids, so changing it does not affect the feature.
            return m_edges.IDs.ToList();
        }

        public void SetEdgesIds(ICollection<McObjectId> EdgesIds)
        {
            // Goes through SetEdges, so the same validation, early return and placement apply.
            this.SetEdges(EdgesIds);
        }

        /// <summary>
        /// Gets the object PDB ID of the Length parameter.
        /// Свойство для доступа к идентификатору переменной длины
        /// </summary>
        public McObjectId LengthVarID { get { return m_idVarLength; } }
        /// <summary>
        /// Gets the object PDB ID of the Radius parameter.
        /// Свойство для доступа к идентификатору переменной радиуса
        /// </summary>
        public McObjectId RadiusVarID { get { return m_idVarRadius; } }
        /// <summary>
        /// Gets the object PDB ID of the Angle parameter.
        /// Свойство для доступа к идентификатору переменной угла
        /// </summary>
        public McObjectId AngleVarID { get { return m_idVarAngle; } }
        /// <summary>
        /// Gets the object PDB ID of the Displacement parameter.
        /// </summary>
        public McObjectId DisplacementVarID { get { return m_idVarOffset; } }
        /// <summary>
        /// Возвращает переменную, куда сохранен наклон нормали отгиба к плоскости листового тела для левого бока
        /// </summary>
        public McObjectId BendSlopeLeftVarID { get { return m_idVarBendSlopeLeft; } }
        /// <summary>
        /// Возвращает переменную, куда сохранен наклон нормали скоса к плоскости листового тела для левого бока
        /// </summary>
        public McObjectId SlopeLeftVarID { get { return m_idVarSlopeLeft; } }
        /// <summary>
        /// Возвращает переменную, куда сохранен наклон нормали отгиба к плоскости листового тела для правого бока
        /// </summary>
        public McObjectId BendSlopeRightVarID { get { return m_idVarBendSlopeRight; } }
        /// <summary>
        /// Возвращает переменную, куда сохранен наклон нормали скоса к плоскости листового тела для правого бока
        /// </summary>
        public McObjectId SlopeRightVarID { get { return m_idVarSlopeRight; } }

        /// <summary>
        /// Направление
        /// </summary>
        /// <returns></returns>
        public bool GetDirection() { return m_direction; }
        /// <summary>
        /// Routes through IsReversedDirection, so it updates the field the same way the property
        /// setter does.
        /// </summary>
        public void SetDirection(bool value) { IsReversedDirection = value; }
        #endregion
        #region ISmEdgeCommon members
        public double GetCoefficient() { return Coefficient; }
        public void SetCoefficient(double value) { Coefficient = value; }

        /// <summary>
        /// The interface accessors below forward to the parameter sets and properties and add no
        /// checks of their own.
        /// </summary>
        public void SetRadiusType(SheetSolidRadiusType radiusType) { m_radiusSet.RadiusType = radiusType; }
        public SheetSolidRadiusType GetRadiusType() { return m_radiusSet.RadiusType; }
        public void SetAngleType(SheetSolidAngleType angleType) { m_angleSet.AngleType = angleType; }
        public SheetSolidAngleType GetAngleType() { return m_angleSet.AngleType; }
        public double GetLeftDistance() { return LeftSide.Distance; }
        public void SetLeftDistance(double value) { LeftSide.Distance = value; }
        public double GetRightDistance() { return RightSide.Distance; }
        public void SetRightDistance(double value) { RightSide.Distance = value; }
        public double GetLeftWidening() { return LeftSide.Widening; }
        public void SetLeftWidening(double value) { LeftSide.Widening = value; }
        public double GetRightWidening() { return RightSide.Widening; }
        public void SetRightWidening(double value) { RightSide.Widening = value; }
        public bool GetLeftBendExtension() { return LeftSide.BendExtension; }
        public void SetLeftBendExtension(bool value) { LeftSide.BendExtension = value; }
        public bool GetRightBendExtension() { return RightSide.BendExtension; }
        public void SetRightBendExtension(bool value) { RightSide.BendExtension = value; }
        #endregion
        #region ISmCornerProcessing members
        /// <summary>
        /// Corner-processing accessors for the begin, middle and end sets; the middle set exposes
        /// no angle accessor here.
        /// </summary>
        public bool GetProcessStartingCornersClosure() { return m_closingCornersBeginParamSet.Allow; }
        public void SetProcessStartingCornersClosure(bool value) { m_closingCornersBeginParamSet.Allow = value; }
        public double GetStartingCornersClosureAngle() { return m_closingCornersBeginParamSet.Angle; }
        public void SetStartingCornersClosureAngle(double value) { m_closingCornersBeginParamSet.Angle = value; }
        public void SetStartingCornersClosureCornerType(SheetSolidCloseCornerType enumElement) { m_closingCornersBeginParamSet.CloseCornerWay = enumElement; }
        public SheetSolidCloseCornerType GetStartingCornersClosureCornerType() { return m_closingCornersBeginParamSet.CloseCornerWay; }
        public void SetStartingCornersClosureBendsType(SheetSolidCloseBendsType enumElement) { m_closingCornersBeginParamSet.CloseBendsWay = enumElement; }
        public SheetSolidCloseBendsType GetStartingCornersClosureBendsType() { return m_closingCornersBeginParamSet.CloseBendsWay; }
        public double GetStartingCornersClosureGap() { return m_closingCornersBeginParamSet.Gap; }
        public void SetStartingCornersClosureGap(double value) { m_closingCornersBeginParamSet.Gap = value; }

        public bool GetProcessMiddleCornersClosure() { return m_closingCornersMiddleParamSet.Allow; }
        public void SetProcessMiddleCornersClosure(bool value) { m_closingCornersMiddleParamSet.Allow = value; }
        public void SetMiddleCornersClosureCornerType(SheetSolidCloseCornerType enumElement) { m_closingCornersMiddleParamSet.CloseCornerWay = enumElement; }
        public SheetSolidCloseCornerType GetMiddleCornersClosureCornerType() { return m_closingCornersMiddleParamSet.CloseCornerWay; }
        public void SetMiddleCornersClosureBendsType(SheetSolidCloseBendsType enumElement) { m_closingCornersMiddleParamSet.CloseBendsWay = enumElement; }
        public SheetSolidCloseBendsType GetMiddleCornersClosureBendsType() { return m_closingCornersMiddleParamSet.CloseBendsWay; }
        public double GetMiddleCornersClosureGap() { return m_closingCornersMiddleParamSet.Gap; }
        public void SetMiddleCornersClosureGap(double value) { m_closingCornersMiddleParamSet.Gap = value; }

        public bool GetProcessEndingCornersClosure() { return m_closingCornersEndParamSet.Allow; }
        public void SetProcessEndingCornersClosure(bool value) { m_closingCornersEndParamSet.Allow = value; }
        public double GetEndingCornersClosureAngle() { return m_closingCornersEndParamSet.Angle; }
        public void SetEndingCornersClosureAngle(double value) { m_closingCornersEndParamSet.Angle = value; }
        public void SetEndingCornersClosureCornerType(SheetSolidCloseCornerType enumElement) { m_closingCornersEndParamSet.CloseCornerWay = enumElement; }
        public SheetSolidCloseCornerType GetEndingCornersClosureCornerType() { return m_closingCornersEndParamSet.CloseCornerWay; }
        public void SetEndingCornersClosureBendsType(SheetSolidCloseBendsType enumElement) { m_closingCornersEndParamSet.CloseBendsWay = enumElement; }
        public SheetSolidCloseBendsType GetEndingCornersClosureBendsType() { return m_closingCornersEndParamSet.CloseBendsWay; }
        public double GetEndingCornersClosureGap() { return m_closingCornersEndParamSet.Gap; }
        public void SetEndingCornersClosureGap(double value) { m_closingCornersEndParamSet.Gap = value; }
        #endregion
        #region ISmBendRelease members
        /// <summary>
        /// Bend-release accessors forward to the release parameter set used by CreateBuildOptions.
        /// </summary>
        public bool GetBendRelease() { return m_bendReleaseParamSet.Allow; }
        public void SetBendRelease(bool value) { m_bendReleaseParamSet.Allow = value; }
        public bool GetRoundedFoldRelease() { return m_bendReleaseParamSet.RoundedFoldRelease; }
        public void SetRoundedFoldRelease(bool value) { m_bendReleaseParamSet.RoundedFoldRelease = value; }
        public bool GetIncludeBendWidth() {return m_bendReleaseParamSet.IncludeWidth; }
        public void SetIncludeBendWidth(bool value) {m_bendReleaseParamSet.IncludeBendWidth = value; }
        public double GetWidthSlot() { return m_bendReleaseParamSet.WidthSlot; }
        public void SetWidthSlot(double value) { m_bendReleaseParamSet.WidthSlot = value; }
        public double GetDepthSlot() { return m_bendReleaseParamSet.DepthSlot; }
        public void SetDepthSlot(double value) { m_bendReleaseParamSet.DepthSlot = value; }
        #endregion

        /// <summary>
        /// Класс для поиска зависимого ребра
        /// </summary>
        class DualEdgeInfo
        {
            /// <summary>
            /// Describes one selected edge for the non-planar fallback of angle trimming: its side
            /// face, the sheet face beside it, and the edge opposite it on the side face. Related
            /// edges store the angles found at the base edge's two vertices. From these angles the
            /// slopes handed to CrossEdge are derived.
            /// </summary>
            MbCurveEdge m_baseEdge;
            List<MbCurveEdge> m_baseAndOppositeEdges;
            List<MbCurveEdge> m_sheetEdgesWithoutBase;
            MbFace m_sideFace;
            Vector3d m_baseSideNormal;
            Vector3d m_baseSheetNormal;

            /// <summary>
            /// True only when the side face, a sheet face and a single opposite edge were all
            /// found; every other member treats an unready object as having no angles.
            /// </summary>
            public readonly bool m_isReady;

            public DualEdgeInfo(MbCurveEdge edge)
            {
                m_baseEdge = edge;
                var faces = edge.GetFaces();
                // The side face is the first planar face of the edge that is not a sheet face;
                // without one the object stays unready.
                m_sideFace = faces.Find(o => o.IsPlanar() && !o.IsSheetFace());
                if (m_sideFace == null)
                    return;
                m_baseSideNormal = m_sideFace.GetEntityGeometry().Plane.Normal;

                // Every planar face other than the side face is kept, and the first of them is
                // taken as the sheet face.
                faces.RemoveAll(o => o.EqualsPtr(m_sideFace) || !o.IsPlanar());
                if (faces.Count == 0)
                    return;

                var plane = faces[0].GetEntityGeometry().Plane;
                m_baseSheetNormal = plane.Normal;

                // Edges of the sheet face other than the base are kept for getCorrectionZeroAngle.
                m_sheetEdgesWithoutBase = faces[0].GetAllEdges();
                m_sheetEdgesWithoutBase.RemoveAll(o => o.EqualsPtr(m_baseEdge));

                var sideEdges = m_sideFace.GetAllEdges();
                // A side face with other than four edges, or one not containing the base edge,
                // leaves the object unready.
                if (sideEdges.Count != 4)
                    return;

                sideEdges.RemoveAll(o => o.EqualsPtr(m_baseEdge));

                if (sideEdges.Count != 3)
                    return;

                // The opposite edge is the one sharing neither vertex of the base edge.
                var oppositeEdge = sideEdges.Find(o => !o.ContaintVertex(m_baseEdge.begVertex) && !o.ContaintVertex(m_baseEdge.endVertex));
                if (oppositeEdge == null)
                    return;

                m_baseAndOppositeEdges = new List<MbCurveEdge> { m_baseEdge, oppositeEdge };
                m_isReady = true;
            }

            /// <summary>
            /// Measures the angle at the base edge's begin or end vertex toward the first listed
            /// edge that shares that vertex, or returns 0 if none does or either edge is not a
            /// line. If the lines through the two midpoints along their side normals have a closest
            /// point at a positive parameter, the angle is replaced by 2π minus it; for example π/2
            /// becomes 3π/2.
            /// </summary>
            private double getAngleBetweenCurvesByCommonVertex(List<MbCurveEdge> edges, Vector3d sideNormal, bool isBeg)
            {
                double retVal = 0;
                if (!m_isReady)
                    return retVal;
                var targetVertex = isBeg ? m_baseEdge.begVertex : m_baseEdge.endVertex;

                if (m_baseEdge == null || edges == null || targetVertex == null)
                    return retVal;

                foreach (var edge in edges)
                {
                    if (m_baseEdge.ContaintVertex(targetVertex) && edge.ContaintVertex(targetVertex))
                    {
                        var line1 = m_baseEdge.GetEntityGeometry().LineSeg;
                        var line2 = edge.GetEntityGeometry().LineSeg;
                        if (line1 == null || line2 == null)
                            return retVal;
                        // AngleWithEdge writes the raw angle into retVal, which is then adjusted
                        // below.
                        m_baseEdge.AngleWithEdge(edge, ref retVal);

                        Line3d line3d1 = new Line3d(line1.MidPoint, m_baseSideNormal);
                        Line3d line3d2 = new Line3d(line2.MidPoint, sideNormal);
                        Point3dOnCurve pointOnBase = new Point3dOnCurve();
                        Point3dOnCurve pointOnOther = new Point3dOnCurve();
                        line3d1.GetClosestPointTo(line3d2, ref pointOnBase, ref pointOnOther, Pelvira.Mc3D.Service.Tol3d);

                        if (pointOnBase.Parameter > 0 || pointOnOther.Parameter > 0)
                            retVal = Math.PI - retVal + Math.PI;

                        return retVal;
                    }
                }

                return retVal;
            }


            /// <summary>
            /// Relates this edge to another by measuring both of the other's base and opposite
            /// edges at this edge's vertices. Positive results are stored as corner angles, and a
            /// zero result keeps the earlier value. If any angle was found, the other object is
            /// related back once, with isBreak preventing further recursion.
            /// </summary>
            public bool InitRelated(DualEdgeInfo DEI, bool isBreak = false)
            {
                Vector3d vDualSideNormal = DEI.m_sideFace.GetEntityGeometry().Plane.Normal;
                double angle1 = getAngleBetweenCurvesByCommonVertex(DEI.m_baseAndOppositeEdges, vDualSideNormal, true);
                double angle2 = getAngleBetweenCurvesByCommonVertex(DEI.m_baseAndOppositeEdges, vDualSideNormal, false);

                if (angle1 > 0)
                    m_begAngleSlope = angle1;
                if (angle2 > 0)
                    m_endAngleSlope = angle2;

                // Related means at least one vertex produced a positive angle.
                bool related = angle1 + angle2 > 0;
                if (related && !isBreak)
                    DEI.InitRelated(this, true);
                return related;
            }

            public MbCurveEdge Edge { get { return m_baseEdge; } }

            private double m_begAngleSlope;
            /// <summary>
            /// An angle strictly between 0 and π becomes half of it minus π/2; for example π/2
            /// gives −π/4, while 0 or a reflex angle gives 0.
            /// </summary>
            public double BegAngleSlope
            {
                get
                {
                    if (m_begAngleSlope > 0 && m_begAngleSlope < Math.PI)
                        return m_begAngleSlope / 2 - Math.PI / 2;
                    return 0;
                }
            }

            private double m_endAngleSlope;
            public double EndAngleSlope
            {
                get
                {
                    if (m_endAngleSlope > 0 && m_endAngleSlope < Math.PI)
                        return m_endAngleSlope / 2 - Math.PI / 2;
                    return 0;
                }
            }

            /// <summary>
            /// An edge counts as changed when either stored angle lies in (0, π]; exactly π counts
            /// as changed although BegAngleSlope and EndAngleSlope return 0 for it.
            /// </summary>
            public bool IsUnchanged
            {
                get
                {
                    if (!m_isReady)
                        return true;

                    if (m_begAngleSlope > 0 && m_begAngleSlope <= Math.PI)
                        return false;
                    if (m_endAngleSlope > 0 && m_endAngleSlope <= Math.PI)
                        return false;
                    return true;
                }
            }

            /// <summary>
            /// Ends still at zero after relating get an angle from the sheet corner at that vertex.
            /// </summary>
            public void CorrectionZeroAngles()
            {
                if (!m_isReady)
                    return;

                if (m_begAngleSlope == 0)
                    m_begAngleSlope = getCorrectionZeroAngle(true);
                if (m_endAngleSlope == 0)
                    m_endAngleSlope = getCorrectionZeroAngle(false);
            }

            /// <summary>
            /// Looks at the sheet edge meeting the base edge at the chosen vertex and measures the
            /// angle between them using that edge's side face normal; angles below π/2 are doubled
            /// and anything else gives 0. For example π/6 becomes π/3, which BegAngleSlope turns
            /// into −π/3.
            /// </summary>
            private double getCorrectionZeroAngle(bool isBeg)
            {
                double retVal = 0;
                if (!m_isReady)
                    return retVal;
                var vertex = isBeg ? m_baseEdge.begVertex : m_baseEdge.endVertex;

                var sheetEdge = m_sheetEdgesWithoutBase.Find(o => o.ContaintVertex(vertex));
                if (sheetEdge == null)
                    return retVal;

                var sideFace = sheetEdge.GetFaces()
                    .Find(o => o.IsPlanar() && !o.IsSheetFace());
                if (sideFace == null)
                    return retVal;

                var plane = sideFace.GetEntityGeometry().Plane;
                if (plane == null)
                    return retVal;

                double angle = getAngleBetweenCurvesByCommonVertex(new List<MbCurveEdge> { sheetEdge },
                    plane.Normal, isBeg);

                if (Math.PI / 2 > angle)
                    retVal = angle * 2;

                return retVal;
            }

            /// <summary>
            /// Returns the normal of the sheet face, not of the side face, and CrossEdge uses it
            /// for its orientation check.
            /// </summary>
            public Vector3d SideNormal { get { return m_baseSheetNormal; } }
        }

        /// <summary>
        /// Класс для очистки пересечения ребер
        /// </summary>
        class CrossEdgeManger
        {
            /// <summary>
            /// Pairs the flange segments of coplanar edges whose ends would collide and stores the
            /// corner angles on each CrossEdge. Each end of an edge can have at most one partner,
            /// kept in m_dicRelationship, and a closer pairing replaces a farther one. The enum
            /// names which end of the first and second edge meet.
            /// </summary>
            enum crossType
            {
                none,
                beg_beg,
                beg_end,
                end_beg,
                end_end
            }

            /// <summary>
            /// The list is modified in place and returned by GetProcessedCrosssEdges.
            /// </summary>
            private List<CrossEdge> m_crossEdges;

            private double m_rotate;
            private double m_radius;
            private double m_thickness;
            private double m_coefficient;

            /// <summary>
            /// Maps an end, encoded as (edge index, side with 0 for begin and 1 for end), to its
            /// partner end, with entries in both directions.
            /// </summary>
            private Dictionary<Point2d, Point2d> m_dicRelationship = new Dictionary<Point2d, Point2d>();

            /// <summary>
            /// The radius passed in is the radius parameter's Length; the constructor keeps the
            /// list it is given rather than a copy.
            /// </summary>
            public CrossEdgeManger(List<CrossEdge> crossEdges, double calculatedAngleInRadians,
                double length, double thicknessMetal, double coefficient)
            {
                m_rotate = calculatedAngleInRadians;
                m_radius = length;
                m_thickness = thicknessMetal;
                m_coefficient = coefficient;
                m_crossEdges = crossEdges;

                m_dicRelationship = new Dictionary<Point2d, Point2d>();
            }

            /// <summary>
            /// Очищает данные о пересечении для указанного ребра
            /// </summary>
            /// <param name="index"></param>
            /// <param name="iSide"></param>
            private void CleanSideData(int index, int iSide)
            {
                // Edges are found by m_index, so indexes must be unique; an unknown index is
                // ignored.
                var data = m_crossEdges.Find(o => o.m_index == index);
                if (data == null)
                    return;
                if (iSide == 0)
                    data.CleanBegData();
                else
                    data.CleanEndData();
            }

            /// <summary>
            /// Установит отношение для пересечения определенных сторон
            /// </summary>
            private void SetRelationship(int index1, int iSide1, int index2, int iSide2)
            {
                // Before pairing two ends, any earlier pairing of either end is undone: the old
                // partner's data and this end's data are cleared and this end's entry is removed.
                // Then both directions are recorded.
                Point2d shifer1 = new Point2d(index1, iSide1);
                Point2d shifer2 = new Point2d(index2, iSide2);

                if (m_dicRelationship.ContainsKey(shifer1))
                {
                    var oldPartner = m_dicRelationship[shifer1];
                    CleanSideData((int)oldPartner.X, (int)oldPartner.Y);
                    CleanSideData(index1, iSide1);
                    m_dicRelationship.Remove(shifer1);
                }

                if (m_dicRelationship.ContainsKey(shifer2))
                {
                    var oldPartner = m_dicRelationship[shifer2];
                    CleanSideData((int)oldPartner.X, (int)oldPartner.Y);
                    CleanSideData(index2, iSide2);
                    m_dicRelationship.Remove(shifer2);
                }

                m_dicRelationship[shifer1] = shifer2;
                m_dicRelationship[shifer2] = shifer1;
            }

            /// <summary>
            /// Расчитывает пересечение для
            /// </summary>
            /// <param name="type"></param>
            /// <param name="cross1"></param>
            /// <param name="cross2"></param>
            /// <returns></returns>
            private bool IsIntersectLines(crossType type, CrossEdge cross1, CrossEdge cross2, bool expandToClosing)
            {
                // Picks the flange segments for the two ends named by the type. The first pass
                // uses segments along the flange direction; the closing pass uses the reversed
                // segments and skips ends already paired in the first pass.
                if (type == crossType.none)
                    return false;
                LineSeg3d seg1;
                LineSeg3d seg2;
                switch (type)
                {
                    case crossType.beg_beg:
                        if (expandToClosing)
                        {
                            if (cross1.IsBegIntersect || cross2.IsBegIntersect)
                                return false;
                            seg1 = cross1.m_begSegRevert;
                            seg2 = cross2.m_begSegRevert;
                        }
                        else
                        {
                            seg1 = cross1.m_begSeg;
                            seg2 = cross2.m_begSeg;
                        }
                        break;
                    case crossType.beg_end:
                        if (expandToClosing)
                        {
                            if (cross1.IsBegIntersect || cross2.IsEndIntersect)
                                return false;
                            seg1 = cross1.m_begSegRevert;
                            seg2 = cross2.m_endSegRevert;
                        }
                        else
                        {
                            seg1 = cross1.m_begSeg;
                            seg2 = cross2.m_endSeg;
                        }
                        break;
                    case crossType.end_beg:
                        if (expandToClosing)
                        {
                            if (cross1.IsEndIntersect || cross2.IsBegIntersect)
                                return false;
                            seg1 = cross1.m_endSegRevert;
                            seg2 = cross2.m_begSegRevert;
                        }
                        else
                        {
                            seg1 = cross1.m_endSeg;
                            seg2 = cross2.m_begSeg;
                        }
                        break;
                    case crossType.end_end:
                        if (expandToClosing)
                        {
                            if (cross1.IsEndIntersect || cross2.IsEndIntersect)
                                return false;
                            seg1 = cross1.m_endSegRevert;
                            seg2 = cross2.m_endSegRevert;
                        }
                        else
                        {
                            seg1 = cross1.m_endSeg;
                            seg2 = cross2.m_endSeg;
                        }
                        break;
                    default:
                        return false;
                }

                Point3d intersect = default(Point3d);
                // In the closing pass, when Util.FEQ does not report the bend angle equal to π/2,
                // the infinite lines are tested rather than the segments, so ends whose flanges
                // would meet beyond their lengths also count.
                if (expandToClosing && !Util.FEQ(m_rotate, Math.PI / 2))
                    return seg1.Line.IntersectWith(seg2.Line, ref intersect);
                return seg1.IntersectWith(seg2, ref intersect);
            }

            /// <summary>
            /// Tests all four end combinations, then settles on one end of each edge. If both ends
            /// of an edge hit, it keeps the end whose segment midpoint lies nearer the other edge's
            /// midpoint. The result is the first of beg_beg, beg_end, end_beg, end_end whose two
            /// ends are both still marked, or none.
            /// </summary>
            private crossType IntersectionStatus(CrossEdge cross1, CrossEdge cross2, bool expandToClosing)
            {
                if (cross1 == null || cross2 == null)
                    return crossType.none;

                bool beg1Status = false;
                bool end1Status = false;
                bool beg2Status = false;
                bool end2Status = false;
                if (IsIntersectLines(crossType.beg_beg, cross1, cross2, expandToClosing))
                {
                    beg1Status = true;
                    beg2Status = true;
                }
                if (IsIntersectLines(crossType.beg_end, cross1, cross2, expandToClosing))
                {
                    beg1Status = true;
                    end2Status = true;
                }
                if (IsIntersectLines(crossType.end_beg, cross1, cross2, expandToClosing))
                {
                    end1Status = true;
                    beg2Status = true;
                }
                if (IsIntersectLines(crossType.end_end, cross1, cross2, expandToClosing))
                {
                    end1Status = true;
                    end2Status = true;
                }

                if (!(beg1Status || end1Status || beg2Status || end2Status))
                    return crossType.none;

                // For example, if the begin midpoint lies 4 from the other edge's midpoint and the
                // end midpoint lies 9, the end flag is dropped and the begin end is kept.
                if (beg1Status && end1Status)
                {
                    Point3d cross2mid = cross2.m_line3d.MidPoint;
                    var d1 = cross1.m_begSeg.MidPoint.DistanceTo(cross2mid);
                    var d2 = cross1.m_endSeg.MidPoint.DistanceTo(cross2mid);
                    if (d1 > d2)
                        beg1Status = false;
                    else
                        end1Status = false;
                }
                if (beg2Status && end2Status)
                {
                    Point3d cross1mid = cross1.m_line3d.MidPoint;
                    var d1 = cross2.m_begSeg.MidPoint.DistanceTo(cross1mid);
                    var d2 = cross2.m_endSeg.MidPoint.DistanceTo(cross1mid);
                    if (d1 > d2)
                        beg2Status = false;
                    else
                        end2Status = false;
                }



                if (beg1Status && beg2Status)
                    return crossType.beg_beg;
                if (beg1Status && end2Status)
                    return crossType.beg_end;
                if (end1Status && beg2Status)
                    return crossType.end_beg;
                if (end1Status && end2Status)
                    return crossType.end_end;
                return crossType.none;
            }

            /// <summary>
            /// Расчитывает коэффициенты для длины дополнительного выступающего сегмента (путя) и на основе его длины угол - перпендикуляр
            /// </summary>
            /// <param name="betweenAngle"></param>
            /// <returns></returns>
            private void CalculateAngles(double betweenAngle, bool expandToClosing, out double angleExtension, out double angleSlope)
            {
                // Slope is atan(sin(bend angle) / tan(half the angle between edges)); for a 90
                // degree bend at a right-angle corner this gives atan(1/1) = π/4.
                angleSlope = Math.Atan(Math.Sin(m_rotate) / Math.Tan(0.5 * betweenAngle));
                // Extension angle from radius, thickness and coefficient; for bends of at least
                // π/2, for example radius 2, thickness 1, coefficient 0.4 and a right-angle corner
                // give atan(2 / (π/2 × 2.4 × 1)) ≈ 0.488.
                if (m_rotate < Math.PI / 2)
                    angleExtension = Math.Atan((m_radius * (1 - Math.Cos(m_rotate))) / (m_rotate * (m_radius + m_thickness * m_coefficient) * Math.Tan(0.5 * betweenAngle)));
                else
                    angleExtension = Math.Atan(((m_radius + m_thickness) * (1 - Math.Cos(m_rotate)) - m_thickness) / (m_rotate * (m_radius + m_thickness * m_coefficient) * Math.Tan(0.5 * betweenAngle)));
                // In the first pass both angles are negated, so the two passes yield opposite
                // signs for the same geometry.
                if (!expandToClosing)
                {
                    angleExtension *= -1;
                    angleSlope *= -1;
                }
            }

            /// <summary>
            /// Orders each segment's endpoints by distance to the other segment, so both directions
            /// run from the shared corner outward, and returns the angle between these directions;
            /// two edges meeting at a square corner give π/2.
            /// </summary>
            private double GetAngleBetweenLines(LineSeg3d line1, LineSeg3d line2)
            {
                var pointsLine1 = new List<Point3d>()
                {
                    line1.StartPoint,
                    line1.EndPoint,
                }.OrderBy(o => line2.DistanceTo(o)).ToList();
                var pointsLine2 = new List<Point3d>()
                {
                    line2.StartPoint,
                    line2.EndPoint,
                }.OrderBy(o => line1.DistanceTo(o)).ToList();

                Line3d lineFix1 = new Line3d(pointsLine1[0], pointsLine1[1]);
                Line3d lineFix2 = new Line3d(pointsLine2[0], pointsLine2[1]);

                return lineFix1.Direction.GetAngleTo(lineFix2.Direction);
            }

            private void CheckIntersect(CrossEdge cross1, CrossEdge cross2, bool expandToClosing)
            {
                // Uninitialized or parallel edges never pair.
                if (!cross1.m_init || !cross2.m_init)
                    return;

                if (cross1.m_line3d.IsParallelTo(cross2.m_line3d))
                    return;

                // For edges whose lines touch, the first pass accepts the pair only if an endpoint
                // of the first lies on the second to 7 decimals, and the closing pass skips it;
                // edges that cross midway without sharing an endpoint are left unpaired.
                double distance = cross1.m_line3d.DistanceTo(cross2.m_line3d);
                if (Math.Round(distance, 7) == 0)
                {
                    if (expandToClosing)
                        return;
                    var minDistance = cross2.m_line3d.DistanceTo(cross1.m_line3d.StartPoint);
                    var localDistance = cross2.m_line3d.DistanceTo(cross1.m_line3d.EndPoint);
                    minDistance = minDistance < localDistance ? minDistance : localDistance;
                    if (Math.Round(minDistance, 7) != 0)
                        return;
                }

                // The distance between the edges is kept as the pairing's quality: later
                // candidates farther apart cannot displace it.
                var typeIntersect = IntersectionStatus(cross1, cross2, expandToClosing);
                if (typeIntersect == crossType.none)
                    return;

                double betweenAngle = GetAngleBetweenLines(cross1.m_line3d, cross2.m_line3d);

                double angleExt, angleSlope;
                CalculateAngles(betweenAngle, expandToClosing, out angleExt, out angleSlope);
                switch (typeIntersect)
                {
                    case crossType.beg_beg:
                        // A pairing is skipped if it is farther than an existing pairing at either
                        // end, or, in the closing pass, if either end was already paired in the
                        // first pass.
                        if (areWorstSolution(cross1.m_beginExist, cross2.m_beginExist, distance, cross1.DistanceToBegEdge, cross2.DistanceToBegEdge))
                            break;
                        if (expandToClosing && (cross1.IsBegIntersect || cross2.IsBegIntersect))
                            break;
                        SetRelationship(cross1.m_index, 0, cross2.m_index, 0);
                        cross1.SetBegData(cross2.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        cross2.SetBegData(cross1.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        break;
                    case crossType.beg_end:
                        if (areWorstSolution(cross1.m_beginExist, cross2.m_endExist, distance, cross1.DistanceToBegEdge, cross2.DistanceToEndEdge))
                            break;
                        if (expandToClosing && (cross1.IsBegIntersect || cross2.IsEndIntersect))
                            break;
                        SetRelationship(cross1.m_index, 0, cross2.m_index, 1);
                        cross1.SetBegData(cross2.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        cross2.SetEndData(cross1.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        break;
                    case crossType.end_beg:
                        if (areWorstSolution(cross1.m_endExist, cross2.m_beginExist, distance, cross1.DistanceToEndEdge, cross2.DistanceToBegEdge))
                            break;
                        if (expandToClosing && (cross1.IsEndIntersect || cross2.IsBegIntersect))
                            break;
                        SetRelationship(cross1.m_index, 1, cross2.m_index, 0);
                        cross1.SetEndData(cross2.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        cross2.SetBegData(cross1.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        break;
                    case crossType.end_end:
                        if (areWorstSolution(cross1.m_endExist, cross2.m_endExist, distance, cross1.DistanceToEndEdge, cross2.DistanceToEndEdge))
                            break;
                        if (expandToClosing && (cross1.IsEndIntersect || cross2.IsEndIntersect))
                            break;
                        SetRelationship(cross1.m_index, 1, cross2.m_index, 1);
                        cross1.SetEndData(cross2.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        cross2.SetEndData(cross1.m_index, distance, angleSlope, angleExt, betweenAngle, expandToClosing);
                        break;
                }
            }

            /// <summary>
            /// Проверяет, что новое пересечение дает более узкий вариант
            /// </summary>
            /// <param name="bExists1"></param>
            /// <param name="bExists2"></param>
            /// <param name="newDistance"></param>
            /// <param name="distance1"></param>
            /// <param name="distance2"></param>
            /// <returns></returns>
            private bool areWorstSolution(bool bExists1, bool bExists2, double newDistance, double distance1, double distance2)
            {
                // True when the new distance exceeds the stored distance of any end that already
                // has a partner; for example stored 5 and new 8 gives true, while new 3 gives
                // false and the nearer pairing replaces the old one.
                if (!bExists1 && !bExists2)
                    return false;
                if (bExists1 && bExists2)
                    return newDistance > distance1 || newDistance > distance2;
                if (bExists1)
                    return newDistance > distance1;
                if (bExists2)
                    return newDistance > distance2;
                return false;
            }

            /// <summary>
            /// Возвращает рассчитанные пересечения
            /// </summary>
            /// <returns></returns>
            public List<CrossEdge> GetProcessedCrosssEdges(bool expandToClosing)
            {
                // A null list or one with a single edge is returned unchanged.
                if (m_crossEdges == null)
                    return m_crossEdges;
                if (m_crossEdges.Count < 2)
                    return m_crossEdges;

                // Every unordered pair is checked once with the later edge first; the direct first
                // pass completes before the optional closing pass, so the closing pass can see
                // which ends are already paired.
                for (int i = 1, ic = m_crossEdges.Count; i < ic; i++)
                {
                    for (int j = 0; j < i; j++)
                        CheckIntersect(m_crossEdges[i], m_crossEdges[j], false);
                }
                if (expandToClosing)
                {
                    for (int i = 1, ic = m_crossEdges.Count; i < ic; i++)
                    {
                        for (int j = 0; j < i; j++)
                            CheckIntersect(m_crossEdges[i], m_crossEdges[j], true);
                    }
                }

                return m_crossEdges;
            }
        }

        /// <summary>
        /// Crossing data for one edge: its line, four end segments along and against the flange
        /// direction, and for each end whether it has a partner, the partner's index, the distance
        /// and angle between them, and the slope and extension angles used as side settings.
        /// </summary>
        class CrossEdge
        {
            public readonly MbCurveEdge m_edge;
            public readonly LineSeg3d m_line3d;
            /// <summary>
            /// Begin and end segments run from each vertex along the flange vector; the Revert
            /// variants run the opposite way and are used only by the closing pass.
            /// </summary>
            public readonly LineSeg3d m_begSeg;
            public readonly LineSeg3d m_endSeg;

            public readonly LineSeg3d m_begSegRevert;
            public readonly LineSeg3d m_endSegRevert;

            /// <summary>
            /// Set only by first-pass pairings, so the closing pass leaves these ends alone.
            /// </summary>
            private bool m_bBegIntersect;
            private bool m_bEndIntersect;

            private double m_distanceToBegEdge;
            private double m_distanceToEndEdge;

            public double m_begAngleExtension;
            public double m_endAngleExtension;

            public double m_begAngleSlope;
            public double m_endAngleSlope;
            public bool m_beginExist;
            public bool m_endExist;

            public readonly bool m_init;
            private Plane3d m_sidePlane;

            /// <summary>
            /// One-based position within the analysed group; 0 in a cross index means no partner.
            /// </summary>
            public int m_index;
            public int m_begCrossIndex;
            public int m_endCrossIndex;
            public double m_begCrossAngle;
            public double m_endCrossAngle;

            private bool m_isRevertDirection;

            /// <summary>
            /// Built from DualEdgeInfo for the fallback path; it has no segments and index 0, so it
            /// never counts as dependent and only its angles and orientation are used.
            /// </summary>
            public CrossEdge(DualEdgeInfo DEI)
            {
                m_init = DEI.m_isReady;
                m_edge = DEI.Edge;

                m_begAngleSlope = DEI.BegAngleSlope;
                m_endAngleSlope = DEI.EndAngleSlope;

                // In the fallback, extension and slope start equal, and an end exists only if its
                // slope is nonzero.
                m_begAngleExtension = m_begAngleSlope;
                m_endAngleExtension = m_endAngleSlope;

                m_beginExist = m_begAngleExtension != 0;
                m_endExist = m_endAngleExtension != 0;

                m_line3d = m_edge.GetEntityGeometry().LineSeg;
                checkRevertDirection(m_line3d.Direction, DEI.SideNormal);
            }

            /// <summary>
            /// Planar constructor: a null edge or one that is not a line segment leaves m_init
            /// false and the segments null.
            /// </summary>
            public CrossEdge(MbCurveEdge edge, Vector3d normal,
                Plane3d sidePlane, int index)
            {
                if (edge == null)
                    return;
                m_sidePlane = sidePlane;
                m_edge = edge;
                m_line3d = edge.GetEntityGeometry().LineSeg;
                if (m_line3d == null)
                    return;
                // Segments are built from copies of the vertex points, so the edge's own vertices
                // are not moved.
                m_begSeg = CreateSegment(normal, edge.begVertex.cartPoint);
                m_endSeg = CreateSegment(normal, edge.endVertex.cartPoint);

                m_begSegRevert = CreateSegment(-normal, edge.begVertex.cartPoint);
                m_endSegRevert = CreateSegment(-normal, edge.endVertex.cartPoint);

                m_init = true;

                // The index is stored only after initialization has succeeded.
                m_index = index;
                checkRevertDirection(m_line3d.Direction, m_sidePlane.Normal);
            }

            private LineSeg3d CreateSegment(Vector3d normalVector, MbCartPoint3D point)
            {
                var pointLocal = point;
                var pointLocal2 = new MbCartPoint3D(pointLocal.x, pointLocal.y, pointLocal.z);
                pointLocal2.Move(normalVector.X, normalVector.Y, normalVector.Z);
                Point3d p1 = new Point3d(pointLocal.x, pointLocal.y, pointLocal.z);
                Point3d p2 = new Point3d(pointLocal2.x, pointLocal2.y, pointLocal2.z);
                return new LineSeg3d(p1, p2);
            }

            /// <summary>
            /// Distance to the partner divided by the square root of two; for example 10 gives
            /// 7.071, which width-based trimming subtracts from the flange reach.
            /// </summary>
            public double BegWeghtOffset
            {
                get
                {
                    return Math.Sqrt(m_distanceToBegEdge * m_distanceToBegEdge / 2);
                }
            }
            public double EndWeightOffset
            {
                get
                {
                    return Math.Sqrt(m_distanceToEndEdge * m_distanceToEndEdge / 2);
                }
            }

            /// <summary>
            /// Alone means neither end has a partner; such edges are bent without trimming.
            /// </summary>
            public bool IsAlone { get { return !m_beginExist && !m_endExist; } }
            public bool IsFree(bool userControl)
            {
                return !IsBegDependent(userControl) & !IsEndDependent(userControl);
            }
            /// <summary>
            /// An end yields only to a partner with a smaller index, so exactly one edge of a pair
            /// is shortened. In automatic mode the angle between the edges must equal π/2 exactly;
            /// for example edge 3 paired with edge 1 at π/2 yields, and edge 1 does not.
            /// </summary>
            public bool IsBegDependent(bool userControl)
            {
                return m_begCrossIndex > 0 && m_index > m_begCrossIndex
                    && (m_begCrossAngle == Math.PI / 2 | userControl);
            }
            public bool IsRevertDirectionEdge
            {
                get { return m_isRevertDirection; }
            }

            public bool IsBegIntersect { get { return m_bBegIntersect; } }
            public bool IsEndIntersect { get { return m_bEndIntersect; } }
            public double DistanceToBegEdge { get { return m_distanceToBegEdge; } }
            public double DistanceToEndEdge { get { return m_distanceToEndEdge; } }
            public bool IsEndDependent(bool userControl)
            {
                return m_endCrossIndex > 0 && m_index > m_endCrossIndex
                    && (m_endCrossAngle == Math.PI / 2 | userControl);
            }



            /// <summary>
            /// Builds a plane through the origin from the edge direction and the given normal
            /// treated as points, projects both onto it, and sets the reversed flag when x2·y1 −
            /// y2·x1, taken from the projected X and Y coordinates, is positive.
            /// </summary>
            private void checkRevertDirection(Vector3d vLine, Vector3d vPlane)
            {
                var vL = new Point3d(vLine.X, vLine.Y, vLine.Z);
                var vP = new Point3d(vPlane.X, vPlane.Y, vPlane.Z);
                var plane = new Plane3d(new Point3d(0, 0, 0), vL, vP);
                var projectVL = vL.Project(plane, plane.Normal);
                var projectVP = vP.Project(plane, plane.Normal);

                var x1 = projectVL.X;
                var x2 = projectVP.X;
                var y1 = projectVL.Y;
                var y2 = projectVP.Y;

                var dir = x2 * y1 - y2 * x1 > 0;
                m_isRevertDirection = dir;
            }

            /// <summary>
            /// Clearing resets every begin field, including the first-pass flag, so the end can be
            /// paired again.
            /// </summary>
            public void CleanBegData()
            {
                m_beginExist = false;
                m_distanceToBegEdge = 0;
                m_begAngleSlope = 0;
                m_begAngleExtension = 0;
                m_begCrossIndex = 0;
                m_begCrossAngle = 0;
                m_bBegIntersect = false;
            }
            public void CleanEndData()
            {
                m_endExist = false;
                m_distanceToEndEdge = 0;
                m_endAngleSlope = 0;
                m_endAngleExtension = 0;
                m_endCrossIndex = 0;
                m_endCrossAngle = 0;
                m_bEndIntersect = false;
            }

            /// <summary>
            /// Recording a pairing marks the end as existing; only first-pass pairings also set the
            /// intersect flag that makes the closing pass skip this end.
            /// </summary>
            public void SetBegData(int crossIndex, double distance, double angleSlope, double angleExtension,
                double betweenAngle, bool expandToClosing)
            {
                m_beginExist = true;
                m_distanceToBegEdge = distance;
                m_begAngleSlope = angleSlope;
                m_begAngleExtension = angleExtension;
                m_begCrossIndex = crossIndex;
                m_begCrossAngle = betweenAngle;
                if (!expandToClosing)
                    m_bBegIntersect = true;
            }

            public void SetEndData(int crossIndex, double distance, double angleSlope, double angleExtension,
                double betweenAngle, bool expandToClosing)
            {
                m_endExist = true;
                m_distanceToEndEdge = distance;
                m_endAngleSlope = angleSlope;
                m_endAngleExtension = angleExtension;
                m_endCrossIndex = crossIndex;
                m_endCrossAngle = betweenAngle;
                if (!expandToClosing)
                    m_bEndIntersect = true;
            }
        }

        /// <summary>
        /// Класс для расчёт смещения остатка
        /// </summary>
        class SideDistanceCalculator
        {
            /// <summary>
            /// Computes the left and right side offsets of the bend along the edge for each
            /// location mode, then subtracts the slot width from both and swaps them for reversed
            /// direction.
            /// </summary>
            private readonly double m_leftDistacneOffset;
            private readonly double m_rightDistacneOffset;
            private readonly bool m_reverseDirection;
            private readonly double m_slotWidth;

            public SideDistanceCalculator(double leftDistacneOffset, double rightDistacneOffset, bool reverseDirection, double slotWidth)
            {
                m_leftDistacneOffset = leftDistacneOffset;
                m_rightDistacneOffset = rightDistacneOffset;

                m_reverseDirection = reverseDirection;
                m_slotWidth = slotWidth;
            }

            /// <summary>
            /// Расчитывает смещения для сегментов в случае создания одного большего изгиба
            /// </summary>
            /// <returns></returns>
            public Distance CalculateAllLength()
            {
                // Whole edge: both offsets start at zero, so only the slot width applies.
                return UseConvertion(0, 0);
            }

            /// <summary>
            /// Расчитывает смещения для сегментов в случае создания трехсегментного изгиба
            /// </summary>
            /// <returns></returns>
            public Distance CalculateTwoIndent()
            {
                return UseConvertion(m_leftDistacneOffset, m_rightDistacneOffset);
            }

            /// <summary>
            /// Расчитывает смещения для сегментов в случае создания остатка в центре
            /// </summary>
            /// <param name="lengthEdge"></param>
            /// <param name="width">ширина изгиба</param>
            /// <returns></returns>
            public Distance CalculateForCenter(double lengthEdge, double width)
            {
                // Centers a bend of the given width; for example an edge of 200 and width 120 give
                // −40 on each side before the slot width is taken off.
                var offset = -(lengthEdge - width) / 2;
                return UseConvertion(offset, offset);
            }

            /// <summary>
            /// Расчитывает смещения для сегментов в случае создания левого изгиба
            /// </summary>
            /// <param name="lengthEdge"></param>
            /// <param name="width">ширина изгиба</param>
            /// <returns></returns>
            public Distance CalculateForLeftOffset(double lengthEdge, double width)
            {
                // Keeps the left offset and sets the right so that the bend has the given width;
                // for example edge 200, width 120 and left offset 30 give (30, −110).
                var lengthOffset = -m_leftDistacneOffset - (lengthEdge - width);
                return UseConvertion(m_leftDistacneOffset, lengthOffset);
            }

            /// <summary>
            /// Расчитывает смещения для сегментов в случае создания правого изгиба
            /// </summary>
            /// <param name="lengthEdge"></param>
            /// <param name="width">ширина изгиба</param>
            /// <returns></returns>
            public Distance CalculateForRightOffset(double lengthEdge, double width)
            {
                // Mirror image of the left case: the right offset is kept and the left one absorbs
                // the remaining length.
                var lengthOffset = -m_rightDistacneOffset - (lengthEdge - width);
                return UseConvertion(lengthOffset, m_rightDistacneOffset);
            }

            /// <summary>
            /// работа с направлением и шириной остатка
            /// </summary>
            /// <param name="leftDistance"></param>
            /// <param name="rightDistance"></param>
            /// <returns></returns>
            private Distance UseConvertion(double leftDistance, double rightDistance)
            {
                // The slot width is subtracted before any swap; for example (30, −110) with slot 2
                // becomes (28, −112), or (−112, 28) when reversed.
                var distance = new Distance(leftDistance, rightDistance);
                distance -= new Distance(m_slotWidth, m_slotWidth);
                return m_reverseDirection ? distance.Reverse() : distance;
            }
        }

        /// <summary>
        /// Immutable pair of left and right values; subtraction works per side and Reverse swaps
        /// the sides.
        /// </summary>
        struct Distance
        {
            public readonly double Left;
            public readonly double Right;
            public Distance(double left, double right)
            {
                Left = left;
                Right = right;
            }
            public Distance Reverse()
            {
                return new Distance(Right, Left);
            }
            public static Distance operator -(Distance first, Distance second)
            {
                return new Distance(first.Left - second.Left, first.Right - second.Right);
            }
        }
    }
}
