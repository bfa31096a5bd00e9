using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using NetC3D.IOperations;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    [CustomEntity("4284EB88-2F1E-429C-A37C-BD7A4CDCF644", "SmStamp", "VelleVel.Resources.Strings.resources/SmStamp")]
    /// <summary>
    /// Штамп в пластине
    /// </summary>
    public class SmStamp : SmSheetMetalFeature, ISmStamp
    {
        /// <summary>
        /// Код ошибки формата потока
        /// </summary>
        private const hresult FormatErrorResult = (hresult)(-2147173872);

        /// <summary>
        /// GUID типа
        /// </summary>
        public static Guid TypeID { get { return McCustom3dFeature.GetTypeID(typeof(SmStamp)); } }

        /// <summary>
        /// Системное имя типа.
        /// </summary>
        public override string _SystemName { get { return "SmStamp"; } }

        ProfileContainer m_profileContainer;

        /// <summary>
        /// Высота
        /// </summary>
        private double m_height = 50;
        public double Height
        {
            get
            {
                return m_height;
            }
            set
            {
                this.ChangeValue(ref m_height, value);
            }
        }

        /// <summary>
        /// Угол наклона
        /// </summary>
        private double m_angleSlope;
        public double AngleSlope
        {
            get
            {
                return m_angleSlope;
            }
            set
            {
                this.ChangeValue(ref m_angleSlope, value);
            }
        }

        /// <summary>
        /// Радиус сопряжения с вершиной штампуемой фигуры
        /// </summary>
        private double m_sketchFilletRadius;
        public double SketchFilletRadius
        {
            get
            {
                return m_sketchFilletRadius;
            }
            set
            {
                this.ChangeValue(ref m_sketchFilletRadius, value);
            }
        }

        /// <summary>
        /// Радиус сопряжения со стороной штампуемой фигуры
        /// </summary>
        private double m_baseFilletRadius;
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
        /// Радиус сопряжения между дном и боковой стенкой
        /// </summary>
        private double m_bottomFilletRadius;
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

        public double HighMin
        {
            get;
            private set;
        }

        /// <summary>
        /// Ориентация штампуемой фигуры по отношению к плоскости плиты.
        /// false - штамп внутри
        /// true - штамп наружу
        /// </summary>
        private bool m_wallInside;
        public bool IsWallInside
        {
            get
            {
                return m_wallInside;
            }
            set
            {
                this.ChangeValue(ref m_wallInside, value);
            }
        }

        /// <summary>
        /// Параметр фиксирования уклонов при штамповке
        /// false - правая сторона фиксирована
        /// true - левая сторона фиксирована
        /// </summary>
        private bool m_leftFixed;
        public bool LeftFixed
        {
            get
            {
                return m_leftFixed;
            }
            set
            {
                this.ChangeValue(ref m_leftFixed, value);
            }
        }

        /// <summary>
        /// Инвертирование направления штампуемой фигуры
        /// </summary>
        private bool m_isReversedDirection;
        public bool IsReversedDirection
        {
            get
            {
                return m_isReversedDirection;
            }
            set
            {
                this.ChangeValue(ref m_isReversedDirection, value);
            }
        }

        /// <summary>
        /// Выполнить штамповку из замкнутого (false) или открытого (true) контура
        /// </summary>
        private bool m_isOpen;
        public bool IsOpen
        {
            get
            {
                return m_isOpen;
            }
            set
            {
                this.ChangeValue(ref m_isOpen, value);
            }
        }

        /// <summary>
        /// Задает тип задания высоты штампа
        /// </summary>
        private SheetSolidHeightType m_heightType;
        public SheetSolidHeightType HeightType
        {
            get
            {
                return m_heightType;
            }
            set
            {
                this.ChangeValue(ref m_heightType, value);
            }
        }

        /// <summary>
        /// Задает метод задания высоты открытого штампа.
        /// То есть пользователь может задать высоту штампа до выбранного ребра или грани 
        /// Если высоту штампа задать до грани, то высота штампа еще может включать и внутренний и вншний контур штампа, 
        /// так же есть опция по увеличению штампа на толщину плиты - метод AlongPlateThicknessAtBothSides
        /// </summary>
        private SheetSolidOpenStampHeightType m_openStampHeightType;
        public SheetSolidOpenStampHeightType OpenStampHeightType
        {
            get
            {
                return m_openStampHeightType;
            }
            set
            {
                this.ChangeValue(ref m_openStampHeightType, value);
            }
        }

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за высоту объекта
        /// </summary>
        public McObjectId m_idVarHeight;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за угол наклона
        /// </summary>
        public McObjectId m_idVarAngle;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за радиус сопряжения со стороной штампуемой фигуры
        /// </summary>
        public McObjectId m_idVarRadiusSketch;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за радиус сопряжения с вершиной штампуемой фигуры
        /// </summary>
        public McObjectId m_idVarRadiusBase;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за радиус сопряжения между дном и боковой стенкой
        /// </summary>
        public McObjectId m_idVarRadiusBottom;

        /// <summary>
        /// Конструктор без параметров
        /// </summary>
        public SmStamp() : this(0)
        {
        }

        /// <summary>
        /// Флаг указывает, что это старая версия класса и не надо удалять контура по которым строится штамп
        /// </summary>
        private bool m_isOldVersion = true;

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        public SmStamp(CreateObjectFlags flags) : base(4)
        {
            // Инициализация всех полей класса
            OnCreate(flags);
        }

        #region Functionality

        /// <summary>
        /// Получить имя типа объекта (например, 'Деталь')
        /// </summary>
        public override string GetClassName()
        {
            return Strings.SmStamp;
        }

        /// <summary>
        /// Идентификатор эскиза-профиля с формой штампуемого элемента
        /// </summary>
        public McObjectId ProfileID
        {
            get => m_profileContainer.ID;
            set
            {
                // A null profile detaches the stamp: it is removed from the document and
                // unparented before the container is cleared.
                if (value.IsNull)
                {
                    McObjectManager.RemoveFromDocument(DbEntity);
                    DbEntity.ParentId = McObjectId.Null;
                    m_profileContainer.SetProfileID(value, this);
                }
                else
                {
                    SketchProfile profile = value.GetObjectOfType<SketchProfile>();
                    // The sketch takes this feature's host solid as its dependent feature only
                    // when it has no host solid of its own.
                    if (profile.HostSolidID.IsNull)
                        profile.SetDependent3dFeatureID(HostSolidID);
                    // The object is placed before the profile is attached to the container.
                    PlaceObject();
                    m_profileContainer.SetProfileID(value, this);
                }
            }
        }

        /// <summary>
        /// Запись объекта в поток чтения/записи (stream) с полным описанием
        /// </summary>
        /// <param name="stream">Поток чтения/записи</param>
        /// <returns>0 в случае успешного выполнения</returns>
        public override hresult write(McStream stream)
        {
            // Minor version 0 keeps the old-version flag alive across a save; minor 2 adds the
            // five variable ids at the end of the block. The write order below must match read
            // field for field.
            short minorVersion;

            if (m_isOldVersion)
                minorVersion = 0;
            else
                minorVersion = 2;

            if (!stream.PutVersion(3, minorVersion))
                return hresult.e_Fail;

            if (base.write(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.PutDouble(m_height))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_angleSlope))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_sketchFilletRadius))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_baseFilletRadius))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_bottomFilletRadius))
                return hresult.e_Fail;

            if (!stream.PutBool(m_wallInside))
                return hresult.e_Fail;

            if (!stream.PutBool(m_leftFixed))
                return hresult.e_Fail;

            if (!stream.PutBool(m_isReversedDirection))
                return hresult.e_Fail;

            if (!stream.PutBool(m_isOpen))
                return hresult.e_Fail;

            if (!stream.PutEnumerable(m_heightType))
                return hresult.e_Fail;

            if (!stream.PutEnumerable(m_openStampHeightType))
                return hresult.e_Fail;

            if (m_profileContainer.write(stream).IsFailure())
                return hresult.e_Fail;

            // The variable ids are written without checking the result, unlike every other field.
            if (minorVersion >= 2)
            {
                stream.PutId(m_idVarHeight);
                stream.PutId(m_idVarAngle);
                stream.PutId(m_idVarRadiusSketch);
                stream.PutId(m_idVarRadiusBase);
                stream.PutId(m_idVarRadiusBottom);
            }

            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        /// <summary>
        /// Чтение объекта из потока чтения/записи (stream) с полным описанием
        /// </summary>
        /// <param name="stream">Поток чтения/записи</param>
        /// <returns>0 в случае успешного выполнения</returns>
        public override hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short StreamMajorVersion, out short StreamMinorVersion))
                return FormatErrorResult;

            
            // A stream with minor version 0 marks the object as old, so the next build prunes
            // extra profile contours once; minor 1 and 2 skip that pruning.
            m_isOldVersion = StreamMinorVersion == 0;

            // Major version 2 has its own layout without the variable ids and is read by
            // ReadMajor2; any major other than 2 or 3 is rejected with the format error code.
            if (StreamMajorVersion == 2)
                return ReadMajor2(stream);
            else if (StreamMajorVersion != 3)
                return FormatErrorResult;
            
            if (base.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.GetDouble(out double height))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double angleSlope))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double sketchFilletRadius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double baseFilletRadius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double bottomFilletRadius))
                return hresult.e_Fail;

            if (!stream.GetBool(out bool wallInside))
                return hresult.e_Fail;

            if (!stream.GetBool(out bool leftFixed))
                return hresult.e_Fail;

            if (!stream.GetBool(out bool isReversedDirection))
                return hresult.e_Fail;

            if (!stream.GetBool(out bool isOpen))
                return hresult.e_Fail;

            SheetSolidHeightType heightType = default;
            if (!stream.GetEnumerable(out heightType))
                return hresult.e_Fail;

            SheetSolidOpenStampHeightType openStampHeightType = default;
            if (!stream.GetEnumerable(out openStampHeightType))
                return hresult.e_Fail;

            // The profile id is captured before the container reads so a changed profile can be
            // detected below.
            McObjectId oldProfileID = m_profileContainer.ID;
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            #region Варьируемые параметры
            // The variable ids are reset first so that streams older than minor version 2, which
            // hold no ids, leave them null rather than keeping stale values.
            m_idVarHeight = McObjectId.Null;
            m_idVarAngle = McObjectId.Null;
            m_idVarRadiusSketch = McObjectId.Null;
            m_idVarRadiusBase = McObjectId.Null;
            m_idVarRadiusBottom = McObjectId.Null;

            if (StreamMinorVersion >= 2)
            {
                if (!stream.GetId(ref m_idVarHeight))
                    return hresult.e_Fail;

                if (!stream.GetId(ref m_idVarAngle))
                    return hresult.e_Fail;

                if (!stream.GetId(ref m_idVarRadiusSketch))
                    return hresult.e_Fail;

                if (!stream.GetId(ref m_idVarRadiusBase))   
                    return hresult.e_Fail;

                if (!stream.GetId(ref m_idVarRadiusBottom))
                    return hresult.e_Fail;
            }

            #endregion

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            // In a simple transform the new values are compared with the current ones before they
            // are assigned; any difference, a changed profile id or a geometry update from the
            // profile container sets GeomChanged. This comparison must stay ahead of the
            // assignments below, or it would always see equal values.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.SimpleTransform)
            {
                // The comparison uses exact equality on doubles, so any bit difference in a stored
                // value counts as a change.
                if ((m_height != height || m_angleSlope != angleSlope
                  || m_sketchFilletRadius != sketchFilletRadius || m_baseFilletRadius != baseFilletRadius
                  || m_bottomFilletRadius != bottomFilletRadius || m_wallInside != wallInside
                  || m_leftFixed != leftFixed || m_isReversedDirection != isReversedDirection
                  || m_isOpen != isOpen || m_heightType != heightType || m_openStampHeightType != openStampHeightType || m_profileContainer.ID != oldProfileID || m_profileContainer.UpdateGeometry()))
                    GeomChanged = true;
            }

            // Fields are assigned only after the whole block has been read, so a read failure
            // midway leaves the previous values in place.
            m_height = height;
            m_angleSlope = angleSlope;
            m_sketchFilletRadius = sketchFilletRadius;
            m_baseFilletRadius = baseFilletRadius;
            m_bottomFilletRadius = bottomFilletRadius;
            m_wallInside = wallInside;
            m_leftFixed = leftFixed;
            m_isReversedDirection = isReversedDirection;
            m_isOpen = isOpen;
            m_heightType = heightType;
            m_openStampHeightType = openStampHeightType;

            return EndRead();
        }

        /// <summary>
        /// Построение объекта
        /// </summary>
        /// <summary>
        /// The stamp's height for the kernel: an inside height is measured from the inner face, so the
        /// thickness of the sheet under the sketch is added; other heights are used as entered.
        /// </summary>
        private double CalculateHeight()
        {
            if (m_heightType != SheetSolidHeightType.Inside)
                return m_height;
            var profile = m_profileContainer.GetProfile();
            return profile == null ? m_height : m_height + profile.GetThicknessMetalUnderProfile();
        }

        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid,
                                                                        out bool NeedToUniteCreateSolid,
                                                                        out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;

            //обновить данные по эскизу
            m_profileContainer.UpdateGeometry();

            // The slope angle is kept in degrees in the object and converted to radians for the
            // kernel; for example, 45 degrees becomes about 0.785.
            MbStampingValues stampingValues = new MbStampingValues(CalculateHeight(), Pelvira.Util.A2R(m_angleSlope), m_sketchFilletRadius, m_baseFilletRadius, m_bottomFilletRadius, m_wallInside, m_leftFixed, m_isReversedDirection, m_isOpen);

            SketchProfile profile = m_profileContainer.GetProfile();
            MbPlacement3D placement = profile.GetPlacementC3d();


            MbResultType resultType = MbResultType.rt_Success;
            // With no contours the current solid is returned unchanged with OK.
            createdSolid = currentSolid;

            MbSolid solid = currentSolid;


            // For an old object the unused contours are pruned once; ClearNotUsedContours clears
            // the flag, so later builds and saves go down the new path with minor version 2.
            if (m_isOldVersion)
                ClearNotUsedContours();

            // Each contour stamps the result of the previous one, so contours accumulate into one
            // solid. Only OperationCompleteFailed stops the loop; other non-OK results are
            // overwritten by the next contour and only the last one is returned.
            IEnumerable<MbContour> mbContours = profile.GetMbContours();
            foreach (MbContour mbContour in mbContours)
            {
                resultType = CreateSolid(solid, ref createdSolid, profile, placement, mbContour, stampingValues);
                if (resultType == MbResultType.OperationCompleteFailed)
                {
                    return resultType;
                }
            
                solid = createdSolid;

            }

            return resultType;
        }

        /// <summary>
        /// На данный момент для множественного контура штамп может производиться только с одним контуром. 
        /// Поэтому все контура кроме локального и внешнего убираем в новом объекте
        /// </summary>
        private void ClearNotUsedContours()
        {
            if (m_profileContainer == null)
                return;

            m_isOldVersion = false;

            SketchProfile profile = m_profileContainer.GetProfile();

            List<MbContour> contours = new List<MbContour>(profile.GetMbContours());
            var placement = profile.GetPlacementC3d();
            // The loop runs down to index 1 and never touches index 0, so the first contour is
            // always kept. It goes backwards because removing a region can change the profile's
            // contour set.
            for (int i = contours.Count - 1; i > 0; i--)
            {
                MbContour curContour = contours[i];
                // A contour without segments has no start point, so it is skipped.
                if (curContour.segmentsCount == 0)
                    continue;
                MbCartPoint point = new MbCartPoint();
                curContour.GetSegment(0).GetStartPoint(point);
                MbCartPoint center = new MbCartPoint();
                if (curContour.GetCentre(center))
                {
                    MbCartPoint3D point3DStart = new MbCartPoint3D(point, placement);
                    MbCartPoint3D point3DCenter = new MbCartPoint3D(center, placement);
                    // The start point is pushed slightly off the sketch plane along its normal, so
                    // the line from the centre to it crosses the region of that contour, which
                    // AddOrRemoveRegionByLine then toggles.
                    Vector3d modifyVector = profile.Plane.Normal * 1.0000001;
                    point3DStart.Move(SmUtils.ConvertVector3d(modifyVector));
                    Line3d line3D = new Line3d(new Point3d(point3DCenter.x, point3DCenter.y, point3DCenter.z), new Point3d(point3DStart.x, point3DStart.y, point3DStart.z));
                    profile.AddOrRemoveRegionByLine(line3D);
                }
            }
        }

        /// <summary>
        /// Создает штамповку для одного контура - внешнего или внутреннего
        /// </summary>
        private MbResultType CreateSolid(MbSolid currentSolid, ref MbSolid createdSolid, SketchProfile profile, MbPlacement3D placement, MbContour contour, MbStampingValues param)
        {

            if (currentSolid == null)
            {
                return MbResultType.OperationCompleteFailed;
            }

            MbFace faceUnderSketch = profile.GetFaceUnderSketch();
            ICollection<MbTopologyItem> items = new List<MbTopologyItem>();
            currentSolid.GetItems(items);
            // A face counts as lying under the sketch when every one of its vertices is within
            // 1e-7 of the sketch face, after rounding each distance to 7 decimals. Distances are
            // non-negative, so a sum of zero means every rounded distance is zero. Only the first
            // such face is used.
            var curFaces = items.Where(n => n.GetType() == typeof(MbFace)).Select(n => n as MbFace).Where(n => n.GetAllVertices().Sum(v => Math.Round(faceUnderSketch.DistanceToPoint(v.cartPoint), 7)) == 0).ToList();
            // If no face of the current solid lies on the sketch face, the stamp fails for the
            // whole build.
            if (curFaces.Count == 0)
            {
                return MbResultType.OperationCompleteFailed;
            }
            MbStampParams stampParams = new MbStampParams(curFaces[0], placement, contour, param, new MbSNameMaker());
            // Copy mode leaves currentSolid intact; the stamped result goes to createdSolid.
            return ActionSheet.Stamp(currentSolid, MbeCopyMode.cm_Copy, stampParams, ref createdSolid);
        }

        /// <summary>
        /// Собрать параметры для сохранения в модели для построения справочных элементов 
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            SketchProfile profile = m_profileContainer.GetProfile();
            return new RefKeyAlgorithm.StampRKAlgorithm(createdSolid, profile);
        }

        /// <summary>
        /// Инициализация полей класса
        /// </summary>
        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            Name = Strings.SmStamp;
            
            // The profile container is registered with the geometry containers so it takes part in
            // the shared geometry handling.
            m_profileContainer = new ProfileContainer();
            AddToGeometryContainerCollection(m_profileContainer);
        }

        #endregion

        #region Serialization

        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;

            // The old format reads straight into the fields, so a failure here leaves the object
            // partly overwritten. It also has no variable ids, so they keep whatever values they
            // had.
            if (!stream.GetDouble(out m_height))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_angleSlope))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_sketchFilletRadius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_baseFilletRadius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_bottomFilletRadius))
                return hresult.e_Fail;

            if (!stream.GetBool(out m_wallInside))
                return hresult.e_Fail;

            if (!stream.GetBool(out m_leftFixed))
                return hresult.e_Fail;

            if (!stream.GetBool(out m_isReversedDirection))
                return hresult.e_Fail;

            if (!stream.GetBool(out m_isOpen))
                return hresult.e_Fail;

            if (!stream.GetEnumerable(out m_heightType))
                return hresult.e_Fail;

            if (!stream.GetEnumerable(out m_openStampHeightType))
                return hresult.e_Fail;
            
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return EndRead();
        }

        #endregion

        #region Reactor

        /// <summary>
        /// Дополняет список идентификаторов id ID тех объектов от которых зависит this
        /// </summary>
        /// <param name="AutoReplaceSubentIdByParentId">Возможные id субобъектов заменять на id родительского объекта</param>
        /// <param name="RigidGeomDependsOnly">true - вернуть ID жестких зависимостей (Clone(true)), false - вернуть все ID (Clone(false))</param>
        /// <returns>Возвращает список зависимостей</returns>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            List<McObjectId> objList = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

            // Variable ids join the dependency list only when the base rule for
            // RigidGeomDependsOnly allows it; null ids are left out.
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarHeight.IsNull)
                    objList.Add(m_idVarHeight);
                if (!m_idVarAngle.IsNull)
                    objList.Add(m_idVarAngle);
                if (!m_idVarRadiusSketch.IsNull)
                    objList.Add(m_idVarRadiusSketch);
                if (!m_idVarRadiusBase.IsNull)
                    objList.Add(m_idVarRadiusBase);
                if (!m_idVarRadiusBottom.IsNull)
                    objList.Add(m_idVarRadiusBottom);
            }

            return objList;
        }

        /// <summary>
        /// Связанные с объектом. Переопределяемый метод устройства реакций
        /// </summary>
        /// <param name="idsFrom">Список объектов от которых зависит объект</param>
        /// <returns>true - если состав idsFrom изменен, false - в противном случае</returns>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The list is rebuilt from scratch, so only the non-null variable ids remain as
            // sources; false is always returned.
            idsFrom.Clear();

            if (!m_idVarHeight.IsNull)
                idsFrom.Add(m_idVarHeight);
            if (!m_idVarAngle.IsNull)
                idsFrom.Add(m_idVarAngle);
            if (!m_idVarRadiusSketch.IsNull)
                idsFrom.Add(m_idVarRadiusSketch);
            if (!m_idVarRadiusBase.IsNull)
                idsFrom.Add(m_idVarRadiusBase);
            if (!m_idVarRadiusBottom.IsNull)
                idsFrom.Add(m_idVarRadiusBottom);

            return false;
        }

        /// <summary>
        /// Реакция на уведомления объектов от которых зависит this
        /// </summary>
        /// <param name="ObjFrom">Объект, от которого зависит this</param>
        /// <param name="EventType">Произошедшее событие</param>
        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);
            DocumentVariablesManager varManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();

            // Without a document variable manager the base reaction still runs, but linked values
            // are not pulled in.
            if (varManager == null)
                return;

            double varValue = m_height;
            // Each linked variable is applied within its range: height from 1e-4 to MaxLength,
            // slope from 0 to 90 degrees, radii from 0 to MaxLength. A field changes only when the
            // call reports success.
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID, m_idVarHeight, ref varValue, 1E-4, MaxLength))
                m_height = varValue;

            varValue = m_angleSlope;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID, m_idVarAngle, ref varValue, 0, 90))
                m_angleSlope = varValue;

            varValue = m_sketchFilletRadius;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID, m_idVarRadiusSketch, ref varValue, 0, MaxLength))
                m_sketchFilletRadius = varValue;

            varValue = m_baseFilletRadius;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID, m_idVarRadiusBase, ref varValue, 0, MaxLength))
                m_baseFilletRadius = varValue;

            varValue = m_bottomFilletRadius;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID, m_idVarRadiusBottom, ref varValue, 0, MaxLength))
                m_bottomFilletRadius = varValue;
        }

        /// <summary>
        /// Обновить значения переменных
        /// </summary>
        protected override void UpdateVariables()
        {
            DocumentVariablesManager varManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();

            if (varManager != null)
            {
                //Высота
                varManager.OnUpdateVariable(ID, ref m_idVarHeight, m_height, 1E-4, MaxLength, VariableValueType.Double, Strings.param_Height);

                //Угол наклона
                varManager.OnUpdateVariable(ID, ref m_idVarAngle, m_angleSlope, 0, 90, VariableValueType.Angular, Strings.param_Angle);

                //Сопряжение стороны штампуемой фигуры
                varManager.OnUpdateVariable(ID, ref m_idVarRadiusSketch, m_sketchFilletRadius, 0, MaxLength, VariableValueType.Length, Strings.param_sketchFilletRadius);
                
                //Сопряжение вершины штампуемой фигуры
                varManager.OnUpdateVariable(ID, ref m_idVarRadiusBase, m_baseFilletRadius, 0, MaxLength, VariableValueType.Length, Strings.param_baseFilletRadius);

                //Сопряжение между дном и боковой стенкой
                if (IsOpen)
                {
                    // An open stamp has no bottom fillet, so its variable is disconnected from the
                    // geometry and the id is cleared; it is created again if the stamp becomes
                    // closed.
                    varManager.DeleteVariable(m_idVarRadiusBottom, DeletionMethod.DisconnectFromGeometry);
                    m_idVarRadiusBottom = McObjectId.Null;
                }
                else
                {
                    varManager.OnUpdateVariable(ID, ref m_idVarRadiusBottom, m_bottomFilletRadius, 0, MaxLength, VariableValueType.Length, Strings.param_bottomFilletRadius);
                }
            }
        }

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за высоту объекта
        /// </summary>
        public McObjectId HeightVarID => m_idVarHeight;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за угол наклона
        /// </summary>
        public McObjectId AngleVarID => m_idVarAngle;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за радиус сопряжения со стороной штампуемой фигуры
        /// </summary>
        public McObjectId RadiusSketchVarID => m_idVarRadiusSketch;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за радиус сопряжения с вершиной штампуемой фигуры
        /// </summary>
        public McObjectId RadiusBaseVarID => m_idVarRadiusBase;

        /// <summary>
        /// Идентификатор варьируемого параметра, отвечающего за радиус сопряжения между дном и боковой стенкой
        /// </summary>
        public McObjectId RadiusBottomVarID => m_idVarRadiusBottom;
        #endregion
    }
}
