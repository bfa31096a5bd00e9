/*
 * Defines a sheet-metal bead feature: it stores the bead's size, shape and end settings together
 * with one sketch reference, and from them builds a bead on the host solid through
 * ActionSheet.CreateBead. Parameter setters and SketchID route changes through the base-class
 * change helpers, and setting the sketch also places the object in the document under the sketch's
 * host solid. write saves stream version 3.1; read accepts major 2 and 3 and turns any other
 * version into a proxy. Height, both fillet radii, angle and gap can be bound to document
 * variables: UpdateVariables creates or refreshes them, and OnReactor copies their edited values
 * back into the fields.
 */
using System;
using System.Collections.Generic;
using BelneNor;
using VelleVel.RefKeyAlgorithm;
using Pelvira.Mc3D;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using VelleVel.Extensions;
using Pelvira;
using Mc3D = Pelvira.Mc3D;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Тип объекта SheetSolidBead
    /// </summary>
    [Pelvira.Runtime.CustomEntity(
    "AD1EC8C9-6A95-4847-805A-8EC2F1ABE55D",
    "SmBead",
    "VelleVel.Resources.Strings.resources/SmBead")]
    public class SmBead : SmSheetMetalFeature, ISmBead
    {
        /// <summary>
        /// Высота выдавливания
        /// </summary>
        private double m_height = 5.0;
        /// <summary>
        /// Ширина нижнего ребра
        /// </summary>
        private double m_bottomWidth = 1.0;
        /// <summary>
        /// Радиус закругления основания выдавливания
        /// </summary>
        private double m_baseFilletRadius = 1.0;
        /// <summary>
        /// Радиус закругления нижнего ребра
        /// </summary>
        private double m_bottomFilletRadius = 1.0;
        /// <summary>
        /// Угол выдавливания
        /// </summary>
        private double m_angle = 45.0;
        /// <summary>
        /// Совпадение краёв боковых поверхностей
        /// </summary>
        private double m_gap;
        /// <summary>
        /// Выдавливание реверсивно
        /// </summary>
        private bool m_isReverse;
        /// <summary>
        /// Тип Бортика
        /// </summary>
        private SheetSolidBeadType m_beadType;
        /// <summary>
        /// Тип конца Бортика
        /// </summary>
        private SheetSolidBeadEndType m_endType;
        /// <summary>
        /// Ссылка на контейнер эскиза
        /// </summary>
        private SketchContainer m_sketchContainer;
        /// <summary>
        /// Id переменной Расстояния
        /// </summary>
        public McObjectId m_idVarHeight;
        /// <summary>
        /// Id переменной Радиуса на основании
        /// </summary>
        public McObjectId m_idVarRadiusBase;
        /// <summary>
        /// Id переменной Радиуса на дне
        /// </summary>
        public McObjectId m_idVarRadiusBottom;
        /// <summary>
        /// Id переменной Уклона
        /// </summary>
        public McObjectId m_idVarAngle;
        /// <summary>
        /// Id переменной Совпадения
        /// </summary>
        public McObjectId m_idVarGap;
        /// <summary>
        /// Конструктор для создания в памяти
        /// </summary>
        public SmBead() : base(2)
        {
            // Both constructors end in OnCreate, so every instance starts with a registered empty
            // sketch container and the Circular bead type; the numbers passed to base are not used
            // anywhere in this class.
            OnCreate();
        }

        /// <summary>
        /// Конструктор для создания в памяти
        /// </summary>
        public SmBead(Pelvira.DatabaseServices.CreateObjectFlags flags) : base(3)
        {
            // The flags are passed through to OnCreate, which does not branch on them.
            OnCreate(flags);
        }

        /// <summary>
        /// ID типа объекта
        /// </summary>
        public new static Guid TypeID
        {
            get
            {
                // The GUID comes from the runtime's type registry for SmBead, which this class
                // ties to the identifier in its CustomEntity attribute.
                return Mc3D.McCustom3dFeature.GetTypeID(typeof(SmBead));
            }
        }

        /// <summary>
        /// Имя объекта в системе Pelvira
        /// </summary>
        public override string _SystemName
        {
            get
            {
                // Matches the name given in the CustomEntity attribute.
                return "SmBead";
            }
        }

        /// <summary>
        /// Высота выдавливания
        /// </summary>
        public double Height
        {
            get
            {
                return m_height;
            }

            set
            {
                // Like the other parameter setters, this passes the field by ref to ChangeValue
                // instead of assigning it, so the base-class change handling runs for every edit
                // made through the property; OnReactor and read assign fields directly and bypass
                // it.
                this.ChangeValue(ref m_height, value);
            }
        }

        /// <summary>
        /// Ширина нижнего ребра
        /// </summary>
        public double BottomWidth
        {
            get
            {
                return m_bottomWidth;
            }

            set
            {
                // BottomWidth has no document variable, so it changes only through this setter or
                // through read.
                this.ChangeValue(ref m_bottomWidth, value);
            }
        }

        /// <summary>
        /// Радиус закруления основания выдавливания
        /// </summary>
        public double BaseFilletRadius
        {
            get
            {
                return m_baseFilletRadius;
            }

            set
            {
                this.ChangeValue(ref m_baseFilletRadius, value);
            }
        }

        /// <summary>
        /// Радиус закруления нижнего ребра
        /// </summary>
        public double BottomFilletRadius
        {
            get
            {
                return m_bottomFilletRadius;
            }

            set
            {
                this.ChangeValue(ref m_bottomFilletRadius, value);
            }
        }

        /// <summary>
        /// Угол выдавливания
        /// </summary>
        public double Angle
        {
            get
            {
                return m_angle;
            }

            set
            {
                // The angle is held in the units of the variable range 0 to 90 used by OnReactor
                // and UpdateVariables; BuildSolid passes it through Util.A2R before the modeler
                // sees it.
                this.ChangeValue(ref m_angle, value);
            }
        }

        /// <summary>
        /// Совпадение краёв боковых поверхностей
        /// </summary>
        public double Gap
        {
            get
            {
                return m_gap;
            }

            set
            {
                // The gap only affects the build when EndType is Gap, where it maps to the chopped
                // end; UpdateVariables also keeps its variable only in that case.
                this.ChangeValue(ref m_gap, value);
            }
        }

        /// <summary>
        /// Выдавливание реверсивно
        /// </summary>
        public bool IsReverse
        {
            get
            {
                return m_isReverse;
            }

            set
            {
                this.ChangeValue(ref m_isReverse, value);
            }
        }

        /// <summary>
        /// Тип Бортика
        /// </summary>
        public Mc3D.SheetSolidBeadType BeadType
        {
            get
            {
                return m_beadType;
            }

            set
            {
                this.ChangeValue(ref m_beadType, value);
            }
        }

        /// <summary>
        /// Тип конца Бортика
        /// </summary>
        public Mc3D.SheetSolidBeadEndType EndType
        {
            get
            {
                return m_endType;
            }

            set
            {
                // Changing the end type away from Gap causes the next UpdateVariables to delete
                // the gap variable and clear m_idVarGap.
                this.ChangeValue(ref m_endType, value);
            }
        }

        /// <summary>
        /// ID эскиза
        /// </summary>
        public McObjectId SketchID
        {
            get
            {
                return m_sketchContainer.ID;
            }

            set
            {
                // Assigning the same ID again does nothing, so no geometry change is started.
                if (m_sketchContainer.ID != value)
                {
                    this.ChangeGeometry(() =>
                    {
                        // The container is given this object's ID along with the new sketch ID.
                        m_sketchContainer.SetSketch(value, ID);
                        // On an object that is already in the document, PlaceObject returns
                        // s_False at once, so only the first sketch assignment actually places the
                        // object.
                        PlaceObject();
                    });
                }
            }
        }

        /// <summary>
        /// Возвращает локализованное имя класса
        /// </summary>
        public override string GetClassName()
        {
            return Resources.Strings.SmBead;
        }

        /// <summary>
        /// Размещает объект в базе документа
        /// </summary>
        public override hresult PlaceObject()
        {
            // An object that already has a document ID is left where it is and reports s_False
            // rather than a failure.
            if (!DbEntity.DocumentID.IsNull)
            {
                return hresult.s_False;
            }

            // Placement needs a sketch, because the parent is taken from the sketch's host solid.
            if (m_sketchContainer.ID.IsNull)
            {
                return hresult.s_False;
            }

            var planarSketch = m_sketchContainer.GetSketch();

            // The parent must be set before Add2Document so the feature is added under the solid
            // that the sketch lies on.
            DbEntity.ParentId = planarSketch.HostSolidID;
            if (!McObjectManager.Add2Document(DbEntity))
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        /// <summary>
        /// Записывает данные объекта в поток
        /// </summary>
        /// <param name="stream"> ссылка на поток</param>
        public override hresult write(McStream stream)
        {
            // Writes major 3, minor 1; read expects exactly this field order, and minor 1 is what
            // makes it read the five variable IDs at the end.
            if (!stream.PutVersion(3, 1))
                return hresult.e_Fail;
            // Base-class data goes first, ahead of this class's own fields, mirroring base.read in
            // the version 3 path.
            if (base.write(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.PutDouble(m_height))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_bottomWidth))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_baseFilletRadius))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_bottomFilletRadius))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_angle))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_gap))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isReverse))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_beadType))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_endType))
                return hresult.e_Fail;
            // The sketch container serialises itself between the enums and the variable IDs.
            if (m_sketchContainer.write(stream).IsFailure())
                return hresult.e_Fail;

            // The variable IDs are written in the same order read restores them: height, base
            // radius, bottom radius, angle, gap; a null ID is written the same way as any other.
            stream.PutId(m_idVarHeight);
            stream.PutId(m_idVarRadiusBase);
            stream.PutId(m_idVarRadiusBottom);
            stream.PutId(m_idVarAngle);
            stream.PutId(m_idVarGap);
            stream.WriteVersionBlockEnd();

            return hresult.s_Ok;
        }

        /// <summary>
        /// Читает данные объекта из потока
        /// </summary>
        /// <param name="stream"> ссылка на поток </param>
        public override hresult read(McStream stream)
        {
            // A stream whose version header cannot be read is handed back as a proxy request
            // rather than as a read failure.
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_MakeMeProxy;


            // Major 2 data has its own layout and is read by ReadMajor2.
            if(major == 2)
            return ReadMajor2(stream);
            
            // Any major other than 2 or 3, for example 4, also becomes a proxy instead of being
            // parsed.
            if (major != 3)
                return hresult.e_MakeMeProxy;
            if (base.read(stream).IsFailure())
                return hresult.e_Fail;
            // Values are read into locals first, so a failure part-way through leaves the existing
            // parameters and sketch container as they were; only base data and the variable IDs
            // are already updated by then.
            if (!stream.GetDouble(out double newHeight))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double newBaseWidth))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double newBaseFilletRadius))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double newBottomFilletRadius))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double newAngle))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double newGap))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool newIsReverse))
                return hresult.e_Fail;
            SheetSolidBeadType newBeadType = default(SheetSolidBeadType);
            if (!stream.GetEnumerable(out newBeadType))
                return hresult.e_Fail;
            SheetSolidBeadEndType newEndType = default(SheetSolidBeadEndType);
            if (!stream.GetEnumerable(out newEndType))
                return hresult.e_Fail;
            // A fresh container receives the stored sketch, so it can be compared with the current
            // one before the swap.
            var newSketchContainer = new SketchContainer();
            if (newSketchContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            // All five variable IDs are cleared first, so a version 3.0 stream, which has no IDs,
            // loads with no variable bindings.
            m_idVarHeight = m_idVarRadiusBase = m_idVarRadiusBottom = m_idVarAngle = m_idVarGap = McObjectId.Null;
            // Minor 1 and above carry the IDs, in the order write puts them.
            if(minor >= 1)
            {
                if (!stream.GetId(ref m_idVarHeight)) return hresult.e_Fail;
                if (!stream.GetId(ref m_idVarRadiusBase)) return hresult.e_Fail;
                if (!stream.GetId(ref m_idVarRadiusBottom)) return hresult.e_Fail;
                if (!stream.GetId(ref m_idVarAngle)) return hresult.e_Fail;
                if (!stream.GetId(ref m_idVarGap)) return hresult.e_Fail;
            }

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            // Changes are detected only outside a command; for example, a height that goes from
            // 5.0 to 6.0 while the mode is UCM_NONE sets GeomChanged, while the same read during a
            // command leaves the flag untouched.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.UCM_NONE)
                if (newHeight != m_height
                    || newBaseWidth != m_bottomWidth
                    || newBaseFilletRadius != m_baseFilletRadius
                    || newBottomFilletRadius != m_bottomFilletRadius
                    || newAngle != m_angle
                    || newGap != m_gap
                    || newIsReverse != m_isReverse
                    || newBeadType != m_beadType
                    || newEndType != m_endType
                    || !newSketchContainer.Equals(m_sketchContainer))
                    GeomChanged = true;

            m_height = newHeight;
            m_bottomWidth = newBaseWidth;
            m_baseFilletRadius = newBaseFilletRadius;
            m_bottomFilletRadius = newBottomFilletRadius;
            m_angle = newAngle;
            m_gap = newGap;
            m_isReverse = newIsReverse;
            m_beadType = newBeadType;
            m_endType = newEndType;
            // The swap in the base collection needs the old container as its key, so it must come
            // before the field is overwritten.
            ReplaceGeometryContainerInCollection(m_sketchContainer, newSketchContainer);
            m_sketchContainer = newSketchContainer;

            // The version 3 path ends through EndRead, as ReadMajor2 does.
            return EndRead();
        }

        /// <summary>
        /// Построить солид этим алгоритмом
        /// </summary>
        /// <param name="currentSolid">Солид на котором выполняется алгоритм</param>
        /// <param name="createdSolid">Созданный солид объекта</param>
        /// <param name="NeedToUniteCreateSolid">Нужно ли объеденить с предыдущим</param>
        /// <returns>Результат создания солида</returns>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            // Dependencies are queried before any geometry is built.
            QueryFevGeometryDependsOn();
            // The bead is made by ActionSheet.CreateBead from the current solid, so it is never
            // united with an earlier result, and no bend data is produced.
            NeedToUniteCreateSolid = false;
            BendsData = null;

            // bbAuto is the fallback when m_beadType holds a value not listed in the switch.
            MbBeadValues.MbeBeadType beadType = MbBeadValues.MbeBeadType.bbAuto;
            switch (m_beadType)
            {
                case Mc3D.SheetSolidBeadType.Auto:
                    beadType = MbBeadValues.MbeBeadType.bbAuto;
                    break;
                case Mc3D.SheetSolidBeadType.Circular:
                    beadType = MbBeadValues.MbeBeadType.btRound;
                    break;
                case Mc3D.SheetSolidBeadType.Tetragonal:
                    beadType = MbBeadValues.MbeBeadType.bbTetragonal;
                    break;
            }

            // betClosed is the fallback when m_endType holds a value not listed in the switch.
            var endType = MbBeadValues.MbeBeadEndType.betClosed;
            switch (m_endType)
            {
                case Mc3D.SheetSolidBeadEndType.End:
                    endType = MbBeadValues.MbeBeadEndType.betClosed;
                    break;
                case Mc3D.SheetSolidBeadEndType.Gap:
                    endType = MbBeadValues.MbeBeadEndType.betChopped;
                    break;
            }

            // Arguments are positional, in the order the MbBeadValues constructor takes them;
            // m_gap is always passed, whatever the end type.
            var beadParams = new MbBeadValues(
                m_height,
                m_bottomWidth,
                m_baseFilletRadius,
                m_bottomFilletRadius,
                Util.A2R(m_angle),
                m_gap,
                m_isReverse,
                beadType,
                endType);

            var sketch = m_sketchContainer.GetSketch();
            // Without a sketch, the error is recorded with the no-profile message and the build
            // stops before any modeler call.
            if (null == sketch)
            {
                accErrorStatus(MbResultType.rt_SolidError, Resources.Strings.SmBuildResult_NoProfile);
                return MbResultType.rt_SolidError;
            }

            // The face used for the bead is the sketch's planar entity converted to a modeler
            // face.
            MbFace face = (sketch != null)
                ? MbTopologyItemExtension.ConvertToC3D<MbFace>(sketch.PlanarEntityID) : null;
            // If that entity does not resolve to a face, the build fails with an
            // invalid-projection result and the no-sheet-face message.
            if (null == face)
            {
                accErrorStatus(MbResultType.mrErrInvalidProjection, Resources.Strings.SmBuildResult_NoSheetFace);
                return MbResultType.mrErrInvalidProjection;
            }
            // The sketch's coordinate system gives the placement, and the same placement is used
            // to project the contour curves.
            var place = SmUtils.ConvertEntityECSToMbPlacement3D(sketch);
            var contours = CreateContourC3DFromSketch(sketch, place);
            // The point array is passed to CreateBead empty.
            var pointOnCurve = new MbCartPoint_SArray();

            // cm_Copy is passed as the copy mode, and the result is written into createdSolid.
            var nCreateSolidRes = ActionSheet.CreateBead(currentSolid, MbeCopyMode.cm_Copy,
                face, place, contours, pointOnCurve, beadParams, new MbSNameMaker(), ref createdSolid);

            // The modeler's result is recorded with an empty message whether it succeeded or
            // failed, and the same code is returned.
            accErrorStatus(nCreateSolidRes, "");

            return nCreateSolidRes;
        }

        /// <summary>
        /// Создание контура из эскиза
        /// </summary>
        /// <param name="sketch"> Эскиз выдавливания</param>
        /// <param name="place"> Плоскость эскиза</param>
        /// <returns> Контур</returns>
        private MbContour_RPArray CreateContourC3DFromSketch(PlanarSketch sketch, MbPlacement3D place)
        {
            MbContour_RPArray contours = new MbContour_RPArray();

            // Curves are taken without projection and are projected onto the sketch placement one
            // at a time below.
            var curves = sketch.GetCurvesWithoutProjection();
            foreach (Curve3d curve in curves)
            {
                var nativeCurve = curve.To3dModelerCurve();

                var ccurve = SmUtils.Curve3dFromNativePtr(nativeCurve);
                // The projection runs under the default math version, so the curve lies in the 2D
                // space of the placement.
                var curve3d = ccurve.GetProjection(place, BelneNor.Math.DefaultMathVersion());

                // Only line segments and arcs are kept, each as a separate contour; other
                // projected curve types are dropped, so a sketch made only of splines yields an
                // empty array.
                if (curve3d is MbLineSegment || curve3d is MbArc)
                    contours.Add(new MbContour(curve3d, true));
            }

            return contours;
        }

        /// <summary>
        /// Выполняется при создании объекта в памяти
        /// </summary>
        private void OnCreate(CreateObjectFlags createObjectFlags = CreateObjectFlags.Default)
        {
            // The default name is the same localised string that GetClassName returns.
            Name = Resources.Strings.SmBead;
            // Circular is set explicitly so a new bead does not start with the enum's default
            // value.
            m_beadType = SheetSolidBeadType.Circular;

            m_sketchContainer = new SketchContainer();
            // Registering the container lets the base class track it; read later swaps the entry
            // through ReplaceGeometryContainerInCollection.
            AddToGeometryContainerCollection(m_sketchContainer);
        }

        private hresult ReadMajor2(McStream stream)
        {
            // Major 2 base data is read through OldRead rather than base.read.
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;
            // Unlike the version 3 path, this reads straight into the fields, so a failure
            // part-way leaves some parameters updated and others not.
            if (!stream.GetDouble(out m_height))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_bottomWidth))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_baseFilletRadius))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_bottomFilletRadius))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_angle))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_gap))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isReverse))
                return hresult.e_Fail;
            if (!stream.GetEnumerable(out m_beadType))
                return hresult.e_Fail;
            if (!stream.GetEnumerable(out m_endType))
                return hresult.e_Fail;
            // The sketch is read into the existing container, so there is no collection swap and
            // no GeomChanged check.
            if (m_sketchContainer.read(stream).IsFailure())
                return hresult.e_Fail;
            // Version 2 data has no variable IDs, so the ID fields keep whatever values they held
            // before the read.
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return EndRead();
        }

        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            // The reference-key algorithm gets the sketch geometry without projection, taken with
            // false, plus the sketch plane and the solid that was built.
            var sketch = m_sketchContainer.GetSketch();
            var entsGeom = sketch.GetGeometryWithoutProjection(false);
            return new BeadRKAlgorithm(createdSolid, entsGeom, sketch.Plane);
        }
        #region Переменные
        /// <summary>
        /// Получить список объектов для построения
        /// </summary>
        /// <param name="AutoReplaceSubentIdByParentId">Подмена ID подобъекта на ID родителя</param>
        /// <param name="RigidGeomDependsOnly">Использовать только список объектов необходимый для жесткого перестроения</param>
        /// <returns></returns>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            List<McObjectId> objs = new List<McObjectId>();

            // The sketch always comes first in the list when one is set.
            if (!SketchID.IsNull)
                objs.Add(SketchID);

            // The base-class check decides whether variables count as dependencies for the
            // requested rebuild kind; AddToListObject skips unbound ones, so a bead with a sketch
            // and only a height variable yields [sketch, height variable].
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                AddToListObject(ref objs, m_idVarHeight);
                AddToListObject(ref objs, m_idVarRadiusBase);
                AddToListObject(ref objs, m_idVarRadiusBottom);
                AddToListObject(ref objs, m_idVarAngle);
                AddToListObject(ref objs, m_idVarGap);
            }

            return objs;
        }

        /// <summary>
        /// Заполняет список объектов, от которых объект получает уведомления
        /// </summary>
        /// <param name="idsFrom">Список объектов</param>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The caller's list is cleared and refilled, so only the bound variable IDs remain;
            // the sketch is not among them.
            idsFrom.Clear();
            AddToListObject(ref idsFrom, m_idVarHeight);
            AddToListObject(ref idsFrom, m_idVarRadiusBase);
            AddToListObject(ref idsFrom, m_idVarRadiusBottom);
            AddToListObject(ref idsFrom, m_idVarAngle);
            AddToListObject(ref idsFrom, m_idVarGap);
            // false is returned whether or not any IDs were added.
            return false;
        }

        /// <summary>
        /// Добавляет непустой ID в список
        /// </summary>
        private void AddToListObject(ref List<McObjectId> list, McObjectId objectId)
        {
            // A null list or a null ID is ignored; duplicates are not checked.
            if (list == null || objectId.IsNull)
                return;

            list.Add(objectId);
        }

        /// <summary>
        /// Вызывается для пересчета параметров (зашитых внутри объекта) при изменении зависящих от них объектов,
        /// например переменных документа
        /// <para> Метод возвращает true когда изменились графические или текстовые свойства объекта и нужно перерисовать объект </para>
        /// </summary>
        /// <param name="ObjFrom">Зависимый объект</param>
        /// <param name="EventType">Тип изменения</param>
        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {
            // The base reaction runs first, and then only modified objects of the variable type
            // are handled here.
            base.OnReactor(ObjFrom, EventType);
            if (EventType != Mc3D.McCustom3dFeature.ReactorType.ModifyObject)
                return;
            if (!ObjFrom.IsKindOf(m_variableGuid))
                return;

            // Without a host document or its variables manager there is nothing to resolve the new
            // value from, so the edit is ignored.
            var variablesMgr = this.ID.IdHostDoc.GetObjectOfType<Pelvira.DatabaseServices.McDocument>()?.GetDocumentVariablesManager(
                Pelvira.DatabaseServices.Constraints.Constraint2dNetType.c2Mc3d);
            if (variablesMgr == null)
                return;

            // Each bound parameter is tried in turn and the first whose variable matches the
            // sender takes the new value and ends the call; height and both radii and the gap use
            // the range 0 to MaxLength, the angle 0 to 90.
            var val = m_height;
            if (ProcessReactorForVariable(variablesMgr, EventType, ObjFrom.ID, m_idVarHeight, ref val, 0, MaxLength))
            {
                // The field is assigned directly, not through the property setter, so ChangeValue
                // does not run here.
                m_height = val;
                return;
            }

            val = m_baseFilletRadius;
            if (ProcessReactorForVariable(variablesMgr, EventType, ObjFrom.ID, m_idVarRadiusBase, ref val, 0, MaxLength))
            {
                m_baseFilletRadius = val;
                return;
            }

            val = m_bottomFilletRadius;
            if (ProcessReactorForVariable(variablesMgr, EventType, ObjFrom.ID, m_idVarRadiusBottom, ref val, 0, MaxLength))
            {
                m_bottomFilletRadius = val;
                return;
            }

            val = m_angle;
            if (ProcessReactorForVariable(variablesMgr, EventType, ObjFrom.ID, m_idVarAngle, ref val, 0, 90.0))
            {
                m_angle = val;
                return;
            }

            val = m_gap;
            if (ProcessReactorForVariable(variablesMgr, EventType, ObjFrom.ID, m_idVarGap, ref val, 0, MaxLength))
            {
                m_gap = val;
                return;
            }
        }

        /// <summary>
        /// Обновляить значения в менеджере переменных
        /// </summary>
        protected override void UpdateVariables()
        {
            // The manager is looked up the same way as in OnReactor, and nothing happens without
            // it.
            var variablesMgr = this.ID.IdHostDoc.GetObjectOfType<Pelvira.DatabaseServices.McDocument>()?.GetDocumentVariablesManager(
                Pelvira.DatabaseServices.Constraints.Constraint2dNetType.c2Mc3d);
            if (variablesMgr == null)
                return;

            // Each call passes its ID by ref so the manager can fill it in; the value type differs
            // per parameter: Length for height and gap, Distance for both radii, Angular for the
            // angle.
            variablesMgr.OnUpdateVariable(this.ID, ref m_idVarHeight, m_height, 0, MaxLength, VariableValueType.ean_Length, Resources.Strings.param_Height);
            variablesMgr.OnUpdateVariable(this.ID, ref m_idVarRadiusBase, m_baseFilletRadius, 0, MaxLength, VariableValueType.Distance, Resources.Strings.param_baseFilletRadius);
            variablesMgr.OnUpdateVariable(this.ID, ref m_idVarRadiusBottom, m_bottomFilletRadius, 0, MaxLength, VariableValueType.Distance, Resources.Strings.param_bottomFilletRadius);
            variablesMgr.OnUpdateVariable(this.ID, ref m_idVarAngle, m_angle, 0, 90.0, VariableValueType.Angular, Resources.Strings.param_Angle);
            // The gap variable is kept only for the Gap end type, the only case in which
            // BuildSolid uses the chopped end.
            if (m_endType == SheetSolidBeadEndType.Gap)
                variablesMgr.OnUpdateVariable(this.ID, ref m_idVarGap, m_gap, 0, MaxLength, VariableValueType.ean_Length, Resources.Strings.param_gap);
            else
            {
                // Otherwise the variable is deleted with conversion to a number, and the ID is
                // cleared so that GetDependsOn and OnGetReactorsToThis stop listing it.
                variablesMgr.DeleteVariable(m_idVarGap, Pelvira.DatabaseServices.DocumentVariables.DeletionMethod.vdm_ConvertToNumber);
                m_idVarGap = McObjectId.Null;
            }
        }
        #endregion
        #region Интерфейс ISmBead

        /// <summary>
        /// ID переменной для радиуса на дне
        /// </summary>
        public McObjectId RadiusBottomVarID { get { return m_idVarRadiusBottom; } }
        /// <summary> 
        /// ID переменной для радиуса на основании
        /// </summary>
        public McObjectId RadiusBaseVarID { get { return m_idVarRadiusBase; } }

        /// <summary>
        /// ID переменной для высоты
        /// </summary>
        public McObjectId HeightVarID { get { return m_idVarHeight; } }

        /// <summary>
        /// ID переменной для совпадения
        /// </summary>
        public McObjectId GapVarID { get { return m_idVarGap; } }

        /// <summary>
        /// ID переменной для угла
        /// </summary>
        public McObjectId AngleVarID { get { return m_idVarAngle; } }

        #endregion
    }
}
