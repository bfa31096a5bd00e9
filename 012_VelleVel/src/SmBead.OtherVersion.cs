/*
 * Defines a sheet-metal bead feature built from the curves of a planar sketch. It is controlled by
 * height, bottom width, two fillet radii, angle, gap, a reverse flag and bead and end types. The
 * sketch is held in a SketchContainer, which is registered in the feature's geometry container
 * collection on creation and swapped for a new instance on read. PlaceObject attaches the entity
 * under the sketch's host solid. BuildSolid maps the parameters to MbBeadValues and calls
 * ActionSheet.CreateBead with the sketch face, placement and line or arc contours. Serialization
 * writes format 3.1 and reads 3.x or the older 2 layout. Parameters can be bound to document
 * variables, which UpdateVariables maintains and OnReactor reads back.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.AttributeEntities;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.DatabaseServices.StandardObjects.GSMarkers.Labels;
using Pelvira.Geometry;
using Pelvira.Math.Components;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using System;
using System.Collections.Generic;
using VelleVel.Resources;
using Pelvira.CustomSystemVariables.Serialization;
using VelleVel.RefKeyAlgorithm;
using Pelvira.CustomSystemVariables;
using ComputerGraphics;
using Pelvira.DatabaseServices.BrepModeling;
using NetC3D.AdvancedBrepModeling;
using ComputerGraphics.Math;

namespace VelleVel
{
    /// <summary>
    /// Registers the class as a custom entity with a fixed GUID, the system name SmBead and a
    /// resource key for its display name.
    /// </summary>
    [CustomEntity("AD1EC8C9-6A95-4847-805A-8EC2F1ABE55D", "SmBead", "VelleVel.Resources.Strings.resources/SmBead")]
    public class SmBead : SmSheetMetalFeature, ISmBead
    {
        private const hresult VersionMismatch = unchecked((hresult)0x8004BA10); // Неподдерживаемая версия данных

        #region Params

        /// <summary>
        /// Lengths are passed unchanged to MbBeadValues; when driven by document variables, height,
        /// both radii and gap are given the bounds 0..MaxLength.
        /// </summary>
        private double m_height = 5;        // Высота выдавливания профиля
        private double m_bottomWidth = 1;   // Ширина дна выступа

        private double m_baseFilletRadius = 1;  // Радиус скругления перехода от граней навстречу сгибу к поверхности выступа
        private double m_bottomFilletRadius = 1;// Радиус скругления перехода грани выступа к плоскому дну

        /// <summary>
        /// Stored as entered and passed through A2R before reaching MbBeadValues; document
        /// variables give it the bounds 0..90.
        /// </summary>
        private double m_angle = 45;            // Угол между гранями выступа и дном листа

        /// <summary>
        /// Has a document variable only while the end type is Opened; UpdateVariables deletes it
        /// for any other end type.
        /// </summary>
        private double m_gap = 0;                   // Зазор
        private bool m_isReverse = false;           // Переключатель каркас выступа или выштамповки

        /// <summary>
        /// OnCreate sets Med as the default; the end type keeps the enum's default value.
        /// </summary>
        private SheetSolidBeadType m_beadType;          // Тип выступа
        private SheetSolidBeadEndType m_endType;         // Тип торца выступа

        /// <summary>
        /// Created and registered in OnCreate; a version 3 read replaces it with a freshly read
        /// instance and swaps it in the geometry container collection as well.
        /// </summary>
        private SketchContainer m_sketchContainer;      // Контейнер для хранения информации об эскизе, использованном при построении выступа

        /// <summary>
        /// Ids of document variables bound to the parameters, Null when unbound. UpdateVariables
        /// creates or clears them, OnReactor pulls values through them, and they are serialized
        /// from format 3.1 on. Bottom width has no variable.
        /// </summary>
        public McObjectId m_idVarHeight;        // Переменная высоты
        public McObjectId m_idVarRadiusBase;    // Переменная радиуса скругления у основания
        public McObjectId m_idVarRadiusBottom;  // Переменная радиуса скругления у дна
        public McObjectId m_idVarAngle;         // Переменная угла
        public McObjectId m_idVarGap;           // Переменная зазора

        #endregion

        /// <summary>
        /// Конструктор экземпляра объекта
        /// </summary>
        public SmBead()
            : base(objDataVersion: 2)
        {
            // Both constructors go through OnCreate, so the sketch container exists and is
            // registered before read or any property access.
            OnCreate(CreateObjectFlags.None);
        }

        /// <summary>
        /// Конструктор экземпляра объекта для чтения из файла
        /// </summary>
        public SmBead(CreateObjectFlags flags)
            : base(objDataVersion: 3)
        {
            OnCreate(flags);
        }

        /// <summary>
        /// Тип класса объекта.
        /// Если не указывать в составе PelviRa, будет назначен произвольный
        /// </summary>
        public new static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmBead));

        /// <summary>
        /// Системное имя класса. 
        /// Такое имя будет ассоциировано с объектом в момент создания, если в данной сессии не была загружена DLL,
        /// поддерживающая данный системный класс
        /// </summary>
        /// <returns></returns>
        public override string _SystemName => nameof(SmBead);

        /// <summary>
        /// Высота выдавливания профиля
        /// </summary>
        public double Height
        {
            get => m_height;
            set => this.ChangeValue(ref m_height, value);
        }

        /// <summary>
        /// Ширина дна выступа
        /// </summary>
        public double BottomWidth
        {
            get => m_bottomWidth;
            set => this.ChangeValue(ref m_bottomWidth, value);
        }

        /// <summary>
        /// Радиус скругления перехода от граней навстречу сгибу к поверхности выступа
        /// </summary>
        public double BaseFilletRadius
        {
            get => m_baseFilletRadius;
            set => this.ChangeValue(ref m_baseFilletRadius, value);
        }

        /// <summary>
        /// Радиус скругления перехода грани выступа к плоскому дну
        /// </summary>
        public double BottomFilletRadius
        {
            get => m_bottomFilletRadius;
            set => this.ChangeValue(ref m_bottomFilletRadius, value);
        }

        /// <summary>
        /// Угол между гранями выступа и дном листа
        /// </summary>
        public double Angle
        {
            get => m_angle;
            set => this.ChangeValue(ref m_angle, value);
        }

        /// <summary>
        /// Зазор
        /// </summary>
        public double Gap
        {
            get => m_gap;
            set => this.ChangeValue(ref m_gap, value);
        }
        /// <summary>
        /// Переключатель каркас выступа или выштамповки
        /// </summary>
        public bool IsReverse
        {
            get => m_isReverse;
            set => this.ChangeValue(ref m_isReverse, value);
        }

        /// <summary>
        /// Тип выступа
        /// </summary>
        public SheetSolidBeadType BeadType
        {
            get => m_beadType;
            set => this.ChangeValue(ref m_beadType, value);
        }

        /// <summary>
        /// Тип торца выступа
        /// </summary>
        public SheetSolidBeadEndType EndType
        {
            get => m_endType;
            set => this.ChangeValue(ref m_endType, value);
        }

        /// <summary>
        /// Эскиз, по которому построен выступ
        /// </summary>
        public McObjectId SketchID
        {
            // Read through the container, so the id is Null until a sketch is set or read.
            get => m_sketchContainer.ID;
            set
            {
                // Assigning the current id does nothing. Otherwise, inside ChangeGeometry,
                // SetSketch moves this feature's reactor to the new sketch and refreshes the
                // stored geometry, then PlaceObject adds the entity to the document if it is not
                // there yet.
                if (m_sketchContainer.ID != value)
                {
                    this.ChangeGeometry(() =>
                    {
                        m_sketchContainer.SetSketch(value, ID);
                        PlaceObject();
                    });
                }
            }
        }

        #region Override
        public override string GetClassName() => Resources.Strings.SmBead;

        /// <summary>
        /// "Материализация" объекта
        /// Создается сам объект AcDbEntity
        /// </summary>
        /// <returns></returns>
        public override hresult PlaceObject()
        {
            // Do not place object if it has already been placed
            if (!DbEntity.DocumentID.IsNull)
                return hresult.S_False;

            // Without a sketch there is no host solid to attach to, so placement is deferred and
            // S_False returned.
            if (m_sketchContainer.ID.IsNull)
                return hresult.S_False;

            var sketch = m_sketchContainer.GetSketch();

            // The feature is parented to the solid hosting the sketch before it is added to the
            // document.
            DbEntity.ParentId = sketch.HostSolidID;
            // Объект содержит пространственные данные ==> он Entity
            if (!McObjectManager.Add2Document(DbEntity))
                return hresult.E_FAIL;

            return hresult.Success;
        }

        /// <summary>
        /// Format 3.1 consists of the version block, base data, seven scalar parameters, the two
        /// enums, the sketch container's own block, then the five variable ids, in exactly the
        /// order read consumes them.
        /// </summary>
        public override hresult write(McStream stream)
        {
            // Макс. версия = 3 Мин = 1
            if (!stream.PutVersion(majorVersion: 3, minorVersion: 1))
                return hresult.E_FAIL;

            if (base.write(stream).IsFailure())
                return hresult.E_FAIL;

            // Основные параметры
            if (!stream.PutDouble(m_height))
                return hresult.E_FAIL;
            if (!stream.PutDouble(m_bottomWidth))
                return hresult.E_FAIL;
            if (!stream.PutDouble(m_baseFilletRadius))
                return hresult.E_FAIL;
            if (!stream.PutDouble(m_bottomFilletRadius))
                return hresult.E_FAIL;
            if (!stream.PutDouble(m_angle))
                return hresult.E_FAIL;
            if (!stream.PutDouble(m_gap))
                return hresult.E_FAIL;
            if (!stream.PutBool(m_isReverse))
                return hresult.E_FAIL;

            if (!stream.PutEnumerable(m_beadType))
                return hresult.E_FAIL;

            if (!stream.PutEnumerable(m_endType))
                return hresult.E_FAIL;

            if (m_sketchContainer.write(stream).IsFailure())
                return hresult.E_FAIL;

            // Variable ids are written in the order height, base radius, bottom radius, angle,
            // gap; read takes them only when minor is at least 1.
            stream.PutId(m_idVarHeight);
            stream.PutId(m_idVarRadiusBase);
            stream.PutId(m_idVarRadiusBottom);
            stream.PutId(m_idVarAngle);
            stream.PutId(m_idVarGap);

            stream.WriteVersionBlockEnd();

            return hresult.Success;
        }

        public override hresult read(McStream stream)
        {
            // Major 2 goes to ReadMajor2, major 3 is read here, and any other major returns
            // VersionMismatch.
            if (!stream.GetVersion(out short major, out short minor))
                return VersionMismatch;

            if (major == 2)
                return ReadMajor2(stream);

            if (major != 3)
                return VersionMismatch;

            if (base.read(stream).IsFailure())
                return hresult.E_FAIL;

            // Основные параметры
            if (!stream.GetDouble(out double height))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out double bottomWidth))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out double baseFilletRadius))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out double bottomFilletRadius))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out double angle))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out double gap))
                return hresult.E_FAIL;
            if (!stream.GetBool(out bool isReverse))
                return hresult.E_FAIL;
            SheetSolidBeadType beadType = default;
            if (!stream.GetEnumerable(ref beadType))
                return hresult.E_FAIL;
            SheetSolidBeadEndType endType = default;
            if (!stream.GetEnumerable(ref endType))
                return hresult.E_FAIL;

            // Values are read into locals and a new container rather than into the fields, so the
            // loaded state can be compared with the current one before it is applied.
            var sketchContainer = new SketchContainer();

            if (sketchContainer.read(stream).IsFailure())
                return hresult.E_FAIL;

            // Reset first so that a 3.0 stream, which carries no variable ids, leaves all five
            // Null. Example: minor 0 skips the block below and the feature ends up with no bound
            // variables.
            m_idVarHeight = McObjectId.Null;
            m_idVarRadiusBase = McObjectId.Null;
            m_idVarRadiusBottom = McObjectId.Null;
            m_idVarAngle = McObjectId.Null;
            m_idVarGap = McObjectId.Null;

            if (minor >= 1)
            {
                if (!stream.GetId(ref m_idVarHeight))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarRadiusBase))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarRadiusBottom))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarAngle))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarGap))
                    return hresult.E_FAIL;
            }

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            // Если это была не фиктивная версия, обновляем значения
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None)
            {
                // Only outside a command: if any parameter, the sketch id or the sketch geometry
                // differs from the current state, GeomChanged is set; in other command modes the
                // flag is left untouched.
                if (height != m_height ||
                    bottomWidth != m_bottomWidth ||
                    baseFilletRadius != m_baseFilletRadius ||
                    bottomFilletRadius != m_bottomFilletRadius ||
                    angle != m_angle ||
                    gap != m_gap ||
                    isReverse != m_isReverse ||
                    beadType != m_beadType ||
                    endType != m_endType ||
                    !sketchContainer.Equals(m_sketchContainer))
                {
                    GeomChanged = true;
                }
            }

            m_height = height;
            m_bottomWidth = bottomWidth;
            m_baseFilletRadius = baseFilletRadius;
            m_bottomFilletRadius = bottomFilletRadius;
            m_angle = angle;
            m_gap = gap;
            m_isReverse = isReverse;
            m_beadType = beadType;
            m_endType = endType;

            // The collection is updated before the field changes, so it ends up holding the newly
            // read container instead of the discarded one.
            ReplaceGeometryContainerInCollection(m_sketchContainer, sketchContainer);

            m_sketchContainer = sketchContainer;

            return EndRead();
        }

        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid,
            out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();

            NeedToUniteCreateSolid = false;
            BendsData = null;

            // Параметры выступа
            var type = MbBeadValues.MbeBeadType.bt_Soft;
            // Bead type maps one to one; any other value keeps bt_Soft.
            switch (m_beadType)
            {
                case SheetSolidBeadType.Soft:
                    type = MbBeadValues.MbeBeadType.bt_Soft;
                    break;
                case SheetSolidBeadType.Med:
                    type = MbBeadValues.MbeBeadType.bt_Med;
                    break;
                case SheetSolidBeadType.Hard:
                    type = MbBeadValues.MbeBeadType.bt_Hard;
                    break;
                default:
                    break;
            }

            MbBeadValues.MbeBeadEndType endType = MbBeadValues.MbeBeadEndType.bet_Opened;
            // Closed maps to bet_Opened and Opened maps to bet_Cantilever; any other value keeps
            // bet_Opened.
            switch (m_endType)
            {
                case SheetSolidBeadEndType.Closed:
                    endType = MbBeadValues.MbeBeadEndType.bet_Opened;
                    break;
                case SheetSolidBeadEndType.Opened:
                    endType = MbBeadValues.MbeBeadEndType.bet_Cantilever;
                    break;
            }

            // Only the angle is converted, through A2R; the other values are passed as stored.
            var values = new MbBeadValues(m_height,
                m_bottomWidth,
                m_baseFilletRadius,
                m_bottomFilletRadius,
                m_angle.A2R(),
                m_gap,
                m_isReverse,
                type,
                endType);

            var sketch = m_sketchContainer.GetSketch();
            // A missing sketch and a planar entity that does not convert to an MbFace both end the
            // build with InvalidInputData.
            var baseFace = sketch?.PlanarEntityID.ConvertToC3D<MbFace>();
            if (baseFace == null)
                return MbResultType.InvalidInputData;

            // The placement built from the sketch's ECS is used both to project the contours and
            // as the placement given to CreateBead.
            MbPlacement3D place = SmUtils.ConvertEntityECSToMbPlacement3D(sketch);

            var contourBase = CreateContourC3DFromSketch(sketch, place);
            // The path array is passed to CreateBead empty.
            var path = new MbCartPoint_SArray();

            // Builds in cm_Copy mode with a fresh MbSNameMaker each time; CreateBead's result code
            // is returned unchanged and createdSolid receives the built solid.
            return ActionSheet.CreateBead(currentSolid, 
                MbeCopyMode.cm_Copy, 
                baseFace, 
                place, 
                contourBase,
                path, 
                values,
                new MbSNameMaker(), 
                ref createdSolid);
        }

        /// <summary>
        /// Each sketch curve without projection is converted to a modeler curve and projected onto
        /// the placement. Only line segments and arcs are kept, each wrapped in its own MbContour,
        /// and other curve kinds are dropped, so a sketch without them gives an empty array.
        /// </summary>
        private MbContour_RPArray CreateContourC3DFromSketch(PlanarSketch sketch, MbPlacement3D place)
        {
            var contourArray = new MbContour_RPArray();
            var curvesWithoutAttribute = sketch.GetCurvesWithoutProjection();
            foreach (var curve3d in curvesWithoutAttribute)
            {
                var curve = SmUtils.Curve3dFromNativePtr(curve3d.To3dModelerCurve()).GetProjection(place, BelneNor.Math.DefaultMathVersion());
                if (curve is MbLineSegment || curve is MbArc)
                    contourArray.Add(new MbContour(curve, true));
            }
            return contourArray;
        }

        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            // Sets the default bead type Med and registers the new container through
            // AddToGeometryContainerCollection.
            Name = Strings.SmBead;

            m_beadType = SheetSolidBeadType.Med;
            m_sketchContainer = new SketchContainer();

            AddToGeometryContainerCollection(m_sketchContainer);
        }

        /// <summary>
        /// In the major 2 layout, OldRead reads the base data, then the same scalars and enums go
        /// straight into the fields and the existing container reads its block in place. This path
        /// reads no variable ids and does no GeomChanged check. Because the container instance is
        /// reused, the collection needs no replacement.
        /// </summary>
        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.E_FAIL;

            // Основные параметры
            if (!stream.GetDouble(out m_height))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out m_bottomWidth))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out m_baseFilletRadius))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out m_bottomFilletRadius))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out m_angle))
                return hresult.E_FAIL;
            if (!stream.GetDouble(out m_gap))
                return hresult.E_FAIL;
            if (!stream.GetBool(out m_isReverse))
                return hresult.E_FAIL;
            if (!stream.GetEnumerable(ref m_beadType))
                return hresult.E_FAIL;
            if (!stream.GetEnumerable(ref m_endType))
                return hresult.E_FAIL;
            if (m_sketchContainer.read(stream).IsFailure())
                return hresult.E_FAIL;

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;
            return EndRead();
        }

        #endregion

        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            // Passes false to GetGeometryWithoutProjection, unlike the stored copy which uses
            // true, and hands the result to the algorithm together with the sketch plane.
            var sketch = m_sketchContainer.GetSketch();
            var geomEntity = sketch.GetGeometryWithoutProjection(false);


            return new BeadRKAlgorithm(createdSolid, geomEntity, sketch.Plane);
        }

        #region Операции с зависимыми объектами
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            // The sketch is a dependency whenever it is set; variable ids join only when
            // NeedAddVarsToDependsOnList allows it for the given RigidGeomDependsOnly value.
            var dependsOn = new List<McObjectId>();

            if (!SketchID.IsNull)
                dependsOn.Add(SketchID);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                AddToListObject(ref dependsOn, m_idVarHeight);
                AddToListObject(ref dependsOn, m_idVarRadiusBase);
                AddToListObject(ref dependsOn, m_idVarRadiusBottom);
                AddToListObject(ref dependsOn, m_idVarAngle);
                AddToListObject(ref dependsOn, m_idVarGap);
            }

            return dependsOn;
        }
        #endregion

        #region Реакции зависимых объектов
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The list is rebuilt from scratch and lists only non-null variable ids; the sketch
            // reactor is handled through SketchContainer.SetSketch instead.
            idsFrom.Clear();

            AddToListObject(ref idsFrom, m_idVarHeight);
            AddToListObject(ref idsFrom, m_idVarRadiusBase);
            AddToListObject(ref idsFrom, m_idVarRadiusBottom);
            AddToListObject(ref idsFrom, m_idVarAngle);
            AddToListObject(ref idsFrom, m_idVarGap);

            return false;
        }

        private void AddToListObject(ref List<McObjectId> list, McObjectId objectId)
        {
            // Null lists and Null ids are skipped, so callers can pass unbound variable ids
            // without checking them.
            if (list == null || objectId.IsNull)
                return;
            list.Add(objectId);
        }

        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            // Base handling runs first; then each parameter's variable is checked against the
            // sender.
            base.OnReactor(ObjFrom, EventType);

            var docVariableManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Constraint2dNetTypeSuite4);
            if (docVariableManager == null)
                return;

            // Обеспечение реакторов для параметров

            var newValue = m_height;
            // ProcessReactorForVariable gets the event, the sender id, the parameter's variable id
            // and the bounds; the field is assigned directly, bypassing ChangeValue, and only when
            // the call returns true.
            if (ProcessReactorForVariable(docVariableManager, EventType, ObjFrom.ID, m_idVarHeight, ref newValue, 0, MaxLength))
            {
                m_height = newValue;
            }

            newValue = m_baseFilletRadius;
            if (ProcessReactorForVariable(docVariableManager, EventType, ObjFrom.ID, m_idVarRadiusBase, ref newValue, 0, MaxLength))
            {
                m_baseFilletRadius = newValue;
            }

            newValue = m_bottomFilletRadius;
            if (ProcessReactorForVariable(docVariableManager, EventType, ObjFrom.ID, m_idVarRadiusBottom, ref newValue, 0, MaxLength))
            {
                m_bottomFilletRadius = newValue;
            }

            newValue = m_angle;
            // The angle uses the bounds 0..90; the other parameters use 0..MaxLength.
            if (ProcessReactorForVariable(docVariableManager, EventType, ObjFrom.ID, m_idVarAngle, ref newValue, 0, 90))
            {
                m_angle = newValue;
            }

            newValue = m_gap;
            if (ProcessReactorForVariable(docVariableManager, EventType, ObjFrom.ID, m_idVarGap, ref newValue, 0, MaxLength))
            {
                m_gap = newValue;
            }
        }

        protected override void UpdateVariables()
        {
            var docVariableManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Constraint2dNetTypeSuite4);
            if (docVariableManager == null)
                return;
             
            // Each call receives the variable id by ref, so a newly created variable's id is
            // stored in the field; bottom width gets no variable.
            docVariableManager.OnUpdateVariable(ID, ref m_idVarHeight, m_height, 0, MaxLength, VariableValueType.Length, Strings.param_Height);
            docVariableManager.OnUpdateVariable(ID, ref m_idVarRadiusBase, m_baseFilletRadius, 0, MaxLength, VariableValueType.Radius, Strings.param_baseFilletRadius);
            docVariableManager.OnUpdateVariable(ID, ref m_idVarRadiusBottom, m_bottomFilletRadius, 0, MaxLength, VariableValueType.Radius, Strings.param_bottomFilletRadius);
            docVariableManager.OnUpdateVariable(ID, ref m_idVarAngle, m_angle, 0, 90, VariableValueType.Angle, Strings.param_Angle);

            // Gap is exposed as a variable only for Opened ends; otherwise the variable and its
            // constraints are deleted and the id cleared, so later writes and dependency lists
            // carry Null.
            if (m_endType == SheetSolidBeadEndType.Opened)
                docVariableManager.OnUpdateVariable(ID, ref m_idVarGap, m_gap, 0, MaxLength, VariableValueType.Length, Strings.param_gap);
            else
            {
                docVariableManager.DeleteVariable(m_idVarGap, DeletionMethod.WithConstraints);
                m_idVarGap = McObjectId.Null;
            }

        }

        /// <summary>
        /// VarID радиуса скругления перехода грани выступа к дну
        /// </summary>
        public McObjectId RadiusBottomVarID => m_idVarRadiusBottom;
        
        /// <summary>
        /// Read-only access to the bound variable ids; each is Null when no variable is bound.
        /// </summary>
        public McObjectId RadiusBaseVarID => m_idVarRadiusBase;
        public McObjectId HeightVarID => m_idVarHeight;
        public McObjectId GapVarID => m_idVarGap;
        public McObjectId AngleVarID => m_idVarAngle;

        #endregion
    }
}
