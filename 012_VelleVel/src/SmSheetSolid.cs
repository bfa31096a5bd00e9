/*
 * Builds a sheet-metal solid from one sketch profile and keeps its sizes (thickness, one or two
 * extrusion depths, bend coefficient, bend radius, extrusion type and a reverse-direction flag) in
 * step with document variables. OnSetProfileID stores the profile and decides IsClosedContour, and
 * that flag in turn decides which variables UpdateVariables creates or deletes. OnReactor copies
 * an edited variable back into its field, and the grip in MoveGripArrow drags the first extrusion
 * depth by writing to that same variable. BuildSolid turns the fields into MbSheetMetalValues
 * through CreateSheetMetalParameters. That call also refreshes m_shiftProfile, which
 * GetRefKeyAlgorithm and OnEventEx then pass to CreateSheetSolidRKAlgorithm. write and read
 * persist everything in a versioned block, and the field order must match in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;
using Pelvira.ApplicationServices;
using Pelvira.Mc3D;
using VelleVel.RefKeyAlgorithm;
using BelneNor;
using static Pelvira.Util;
using VelleVel;
using VelleVel.Resources;
using Pelvira.DatabaseServices.DocumentVariables;
using VelleVel.Extensions;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// ЭК формообразующий по заготовке
    /// </summary>
    [CustomEntity(
        "B83C9FC5-A446-40A6-996B-526B145EEA36",
        "SmSheetSolid",
        "VelleVel.Resources.Strings.resources/SmSheetSolid")]
    public class SmSheetSolid : SmSheetMetalFeature, IBends
    {
        #region Поля и автосвойства

        /// <summary>
        /// Результат чтения при несовместимой версии
        /// </summary>
        private const hresult VersionMismatch = unchecked((hresult)0x8004BA10);

        //гиб
        BendCollection m_bends;

        /// <summary>
        /// Wall thickness. For a closed contour OnSetProfileID copies this value into
        /// ExtrusionDepthSide1, and UpdateVariables then binds no thickness variable.
        /// </summary>
        private double m_thickness = 10;
        /// <summary>
        /// Main extrusion depth. CreateSheetMetalParameters maps it to side 1 (Forward), side 2
        /// (Reverse), both sides halved (MiddlePlane) or side 1 next to m_extrusionDepthSide2
        /// (Both).
        /// </summary>
        private double m_extrusionDepthSide1 = 100; 
        /// <summary>
        /// Only read by CreateSheetMetalParameters in Both mode, and only bound to a variable while
        /// the type is Both.
        /// </summary>
        private double m_extrusionDepthSide2 = 0;
        /// <summary>
        /// Bend coefficient, passed as k to MbSheetMetalValues and to CreateBendsBySurfaces.
        /// </summary>
        private double m_coefficient = 0.4;
        private double m_radius = 3;
        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value. CreateSheetMetalParameters
        /// throws for any value outside its four cases.
        /// </summary>
        private SheetSolidExtrusionType m_extrusionType;
        /// <summary>
        /// When set, BuildSolid reverses the contours before building. It is persisted only from
        /// minor version 2 on.
        /// </summary>
        private bool m_isReverseDirection = false;//бег

        /// <summary>
        /// Not persisted. Recomputed on every CreateSheetMetalParameters call: 0 for Forward and
        /// Reverse, the side-2 depth for Both, half of depth 1 for MiddlePlane. It is consumed by
        /// the ref-key algorithm.
        /// </summary>
        double m_shiftProfile = 0;
        /// <summary>
        /// Passed to CreateSheetSolid as its unbended argument, and compared in read to set
        /// GeomChanged.
        /// </summary>
        bool m_unbended = false;
        bool m_isClosedContour = false;
        /// <summary>
        /// Created and registered in OnCreate, and serialized between the depth values and the
        /// bends.
        /// </summary>
        ProfileContainer m_profileContainer;
        /// <summary>
        /// Document variable ids. A Null id means no variable is bound. They are written
        /// unconditionally and read only when the stored minor version is at least 1.
        /// </summary>
        public McObjectId m_idVarDist1;
        public McObjectId m_idVarDist2;
        public McObjectId m_idVarRadius;
        public McObjectId m_idVarThickness;
        #endregion Поля и автосвойства

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SmSheetSolid() : this(CreateObjectFlags.Default) { }

        /// <summary>
        /// Конструктор с флагами создания
        /// </summary>
        /// <param name="flags">Флаги создания</param>
        public SmSheetSolid(CreateObjectFlags flags) : base(6) //тип опорный компонент

        {
            // OnCreate must run here because it allocates m_bends and m_profileContainer, which
            // nearly every other method dereferences without a null check.
            OnCreate(flags);
        }

        #endregion Конструкторы

        #region Интерфейсы

        /// <summary>
        /// Статическое поле - уникальный идентификатор
        /// </summary>
        /// <remarks>Меняется только в этом файле!!!</remarks>
        public new static Guid TypeID { get { return McCustom3dFeature.GetTypeID(typeof(SmSheetSolid)); } }

        /// <summary>
        /// Системное название класса.
        /// </summary>
        /// <remarks>Будет использоваться для поиска ресурсов объекта,
        /// и для отображения в диалоге создания нового объекта "Пример 1".
        /// Может быль переопределено в каждом классе.</remarks>
        public override string _SystemName { get { return "SmSheetSolid"; } }

        #endregion Интерфейсы

        #region Автосвойства
        /// <summary>
        /// Толщина
        /// </summary>
        public double Thickness
        {
            // Each property below except IsClosedContour routes its setter through ChangeValue on
            // its backing field.
            get { return m_thickness; }
            set { this.ChangeValue(ref m_thickness, value); }
        }

        /// <summary>
        /// Расстояние выдавли
        /// </summary>
        public double ExtrusionDepthSide1
        {
            get { return m_extrusionDepthSide1; }
            set { this.ChangeValue(ref m_extrusionDepthSide1, value); }
        }
        
        /// <summary>
        /// Расстояние выдавливания второй сторону (если два нармальных направлений выдавливания)
        /// </summary>
        public double ExtrusionDepthSide2
        {
            get { return m_extrusionDepthSide2; }
            set { this.ChangeValue(ref m_extrusionDepthSide2, value); }
        }

        /// <summary>
        /// Нормальные направления выдавливания
        /// </summary>
        public SheetSolidExtrusionType ExtrusionType
        {
            get { return m_extrusionType; }
            set { this.ChangeValue(ref m_extrusionType, value); }
        }

        /// <summary>
        /// Коэффициент гиба
        /// </summary>
        public double Coefficient
        {
            get { return m_coefficient; }
            set { this.ChangeValue(ref m_coefficient, value); }
        }

        /// <summary>
        /// Радиус изгиба
        /// </summary>
        public double Radius
        {
            get { return m_radius; }
            set { this.ChangeValue(ref m_radius, value); }
        }

        //бег
        [DefaultValue()]
        public bool IsReversedDirection
        {
            get { return m_isReverseDirection; }
            set { this.ChangeValue(ref m_isReverseDirection, value); }
        }

        /// <summary>
        /// Отгибы
        /// </summary>
        public bool Unbended
        {
            get { return m_unbended; }
            set { this.ChangeValue(ref m_unbended, value); }
        }

        /// <summary>
        /// Замкнутая ли контура
        /// </summary>
        public bool IsClosedContour
        {
            get { return m_isClosedContour; }
            set
            {
                // Only the assignment is guarded, so the change notification fires on every set,
                // even when the value is unchanged.
                if (m_isClosedContour != value)
                  m_isClosedContour = value;
                NotifyPropertyChanged(() => IsClosedContour);
            }
        }

        /// <summary>
        /// Гибы детали
        /// </summary>
        public IEnumerable<SheetMetalBend> Bends { get { return m_bends; } }
        #endregion Автосвойства

        #region Методы

        /// <summary>
        /// Системное название класса
        /// </summary>
        /// <remarks>Можно переопределить в каждом классе.</remarks>
        public override string GetClassName()
        {
            // Returns the localized resource string, unlike _SystemName, which returns the fixed
            // literal.
            return Strings.SmSheetSolid;
        }

        /// <summary>
        /// Алгоритм действий при занесении id профиля
        /// </summary>
        /// <param name="idProfile">Id профиля</param>
        /// <returns>Результат операции (Ok, если все в порядке). </returns>
        public override hresult OnSetProfileID(McObjectId idProfile)
        {
            // Fetched before the container is updated. If the id is not a SketchProfile, the
            // result is null and the contour is later treated as open.
            SketchProfile sketchProfile = idProfile.GetObjectOfType<SketchProfile>();

            // On failure hr is returned at once, and IsClosedContour and the depth keep their
            // previous values.
            var hr = m_profileContainer.SetProfileID(idProfile, this);

            if (hr == hresult.s_Ok)
            {
                // Closed when the profile geometry is CONTOUR_LINES or CONTOUR_EDGES. Any other
                // geometry type, or a null profile, gives false.
                IsClosedContour = sketchProfile != null &&
                                  (sketchProfile.ProfileGeomType == SketchProfile.GeomType.CONTOUR_LINES ||
                                   sketchProfile.ProfileGeomType == SketchProfile.GeomType.CONTOUR_EDGES);

                if (IsClosedContour)
                    //Если контурн замкнутый,
                    //то гиба не будет и вместо толщины
                    //будет расстояние выдавливания, поэтому нужно скопирвать геометрию на толщину
                {
                    // Uses the property so the change goes through ChangeValue. Example: with
                    // m_thickness at 10, ExtrusionDepthSide1 becomes 10.
                    ExtrusionDepthSide1 = m_thickness;
                }
            }

            return hr;
        }

        /// <summary>
        /// Алгоритм действий при запросе id профиля
        /// </summary>
        /// <returns>ID профиля</returns>
        public override McObjectId OnGetProfileID()
        {
            // ProfileID's getter reads through here.
            return m_profileContainer.ID;
        }

        /// <summary>
        /// Алгоритм действий при записи в чертеж
        /// </summary>
        /// <param name="stream">Поток записи</param>
        /// <returns>Результат записи (OK, если запись выполнена успешно)</returns>
        public override hresult write(McStream stream)
        {
            // Major 3 is the normal layout. Major 4 is written only when the open contour contains
            // a non-line segment. read treats 3 and 4 alike, and the minor is always 2 here.
            short major = 3;
            if (OpenedContourContaintAnArc())
                major = 4; // версия для незамкнутого контура с дугами

            // The version header must come first, because read checks it before calling base.read.
            if (!stream.PutVersion(major, 2))
                return hresult.e_Fail;

            // Base-class data is written before the class's own fields, and read restores it in
            // the same position.
            if (base.write(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.PutBool(m_isClosedContour))
                return hresult.e_Fail;

            if (!stream.PutBool(m_unbended))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_thickness))
                return hresult.e_Fail;

            // Keeps a bool in the slot that read skips with SeekSkipTag and that ReadMajor2 reads
            // as the split flag.
            if (!stream.PutBool(false)) // здесь сохранялся m_isSplit которого уже нет перед записью добавляю фейковый параметр
                return hresult.e_Fail;

            if (!stream.PutDouble(m_coefficient))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_radius))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_extrusionDepthSide1))
                return hresult.e_Fail;

            // The profile container goes before the bends, matching the order used by both read
            // paths.
            if (m_profileContainer.write(stream).IsFailure())
                return hresult.e_Fail;

            if (m_bends.write(stream).IsFailure())
                return hresult.e_Fail;

            // Side-2 depth and extrusion type follow the bends. This is the data ReadMajor2
            // expects only from minor 1.
            if (!stream.PutDouble(m_extrusionDepthSide2))
                return hresult.e_Fail;

            if (!stream.PutEnumerable(m_extrusionType))
                return hresult.e_Fail;

            // The four variable ids make up the minor-1 addition that read loads only when minor
            // >= 1.
            stream.PutId(m_idVarDist1);
            stream.PutId(m_idVarDist2);
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarThickness);

            // Reverse-direction flag, the minor-2 addition that read loads only when minor >= 2.
            stream.PutBool(m_isReverseDirection);

            // Closes the version block that PutVersion opened, and read calls ReadVersionBlockEnd
            // at the same point.
            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        /// <summary>
        /// Алгоритм действий при чтении из чертежа
        /// </summary>
        /// <param name="stream">Поток чтения</param>
        /// <returns>Результат чтения (OK, если чтение выполнено успешно)</returns>
        public override hresult read(McStream stream)
        {
            // A header that cannot be read is reported as VersionMismatch, not as e_Fail.
            if (!stream.GetVersion(out short major, out short minor))
                return VersionMismatch;

            // Major 2 has its own layout and reads straight into the fields, so this method's
            // change detection is skipped.
            if (major == 2)
                return ReadMajor2(stream, minor);

            // Any major not above 4 and not equal to 2 is parsed with the current layout below.
            if (major > 4)
                return VersionMismatch;

            if (base.read(stream).IsFailure())
                return hresult.e_Fail;

            // Values go into locals first so they can be compared with the current fields before
            // those are overwritten.
            if (!stream.GetBool(out bool isClosedContour))
                return hresult.e_Fail;

            if (!stream.GetBool(out bool unbended))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double thickness))
                return hresult.e_Fail;

            // Skips the old split flag. write still emits a placeholder for it.
            stream.SeekSkipTag(); // здесь сохранялся m_isSplit которого уже нет, пропускаем его

            if (!stream.GetDouble(out double coefficient))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double radius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double extrusionDepthSide1))
                return hresult.e_Fail;

            // Captured before the container reads its new id, so a changed profile can be detected
            // below.
            var oldProfileID = m_profileContainer.ID;
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            // Read into a fresh collection so it can be compared with m_bends before replacing it.
            BendCollection bends = new BendCollection();
            if (bends.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.GetDouble(out double extrusionDepthSide2))
                return hresult.e_Fail;

            SheetSolidExtrusionType extrusionType = 0;
            if (!stream.GetEnumerable(out extrusionType))
                return hresult.e_Fail;

            // Reset first so a minor-0 stream leaves no stale ids from earlier state.
            m_idVarDist1 = McObjectId.Null;
            m_idVarDist2 = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            m_idVarThickness = McObjectId.Null;
            if (minor >= 1)
            {
                if (!stream.GetId(ref m_idVarDist1))
                    return hresult.e_Fail;

                if (!stream.GetId(ref m_idVarDist2))
                    return hresult.e_Fail;

                if (!stream.GetId(ref m_idVarRadius))
                    return hresult.e_Fail;

                if (!stream.GetId(ref m_idVarThickness))
                    return hresult.e_Fail;
            }

            // Defaults to false for minor versions below 2.
            bool isReverseDirection = false;
            if (minor >= 2)
            {
                if (!stream.GetBool(out isReverseDirection))
                    return hresult.e_Fail;
            }

            // The block must be closed before anything else is assigned.
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            // Change detection runs only when no command mode is set. Because || short-circuits,
            // m_profileContainer.UpdateGeometry() is called only if every earlier comparison found
            // no difference. Doubles are compared exactly, so any bit-level difference sets
            // GeomChanged.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Undefined)
            {
                if (isClosedContour != m_isClosedContour
                || unbended != m_unbended
                || thickness != m_thickness
                || coefficient != m_coefficient
                || radius != m_radius
                || extrusionDepthSide1 != m_extrusionDepthSide1
                || extrusionDepthSide2 != m_extrusionDepthSide2
                || oldProfileID != m_profileContainer.ID
                || m_profileContainer.UpdateGeometry()
                || extrusionType != m_extrusionType
                || isReverseDirection != m_isReverseDirection
                || !m_bends.Equals(bends))
                    GeomChanged = true;
            }

            // Assigned only after the comparison above, which needs the old values.
            m_isClosedContour = isClosedContour;
            m_unbended = unbended;
            m_thickness = thickness;
            m_coefficient = coefficient;
            m_radius = radius;
            m_extrusionDepthSide1 = extrusionDepthSide1;
            m_extrusionDepthSide2 = extrusionDepthSide2;
            m_extrusionType = extrusionType;
            m_isReverseDirection = isReverseDirection;
            // The freshly read collection replaces the previous one instead of being copied into
            // it.
            m_bends = bends;

            // All successful paths end in EndRead, and its result becomes the read result.
            return EndRead();
        }

        /// <summary>
        /// Формирование ручек управления
        /// </summary>
        /// <param name="info">Контейнер с ручками управления</param>
        /// <returns>True, если ручки сформированны</returns>
        public override bool GetGripPoints(GripPointsInfo info)
        {
            //Если глобалка выключена, грипы не создаются
            if (!SmGlobals.GRIP_POINTS_ON_FEATURES)
                return false;

            // Without a profile or with an empty one, no grip is offered.
            SketchProfile sketchProfile = m_profileContainer.GetProfile();
            if (sketchProfile == null || sketchProfile.IsEmpty)
                return false;

            // The sketch plane is the reference for both the face search and the grip direction.
            Plane3d sketchPlane = sketchProfile.Plane;
            //центральная точка для ручек
            Point3d center = new Point3d(0, 0, 0);

            //доступные семейства FEV
            List<McObjectId> fevIDs = GetFEV();

            //получаем FEV параллельную контуру детали
            var searchedPlane = new Plane3d();
            // Looks for a planar face parallel to the sketch plane but not coplanar with it. If
            // several match, the last one wins. If none match, searchedPlane stays a default
            // Plane3d.
            for (int i = 0; i < fevIDs.Count; i++)
            {
                var fev = Service.GetFEVGeometry(fevIDs[i]);
                // Only planar segments qualify, and each plane is cast to PlaneEnt3d for the
                // parallel and coplanar tests.
                if (fev.GeometryType == EntityGeomType.kPlaneSegment
                    && ((PlaneEnt3d)fev.Plane).IsParallelTo((PlaneEnt3d)sketchPlane)
                    && !((PlaneEnt3d)fev.Plane).IsCoplanarTo((PlaneEnt3d)sketchPlane))
                {
                    // Overwritten on every match, so only the last matching face is kept.
                    searchedPlane = fev.Plane;
                }
            }

            // Holds the edges of the found face, used only for their bounding box.
            List<Curve3d> crv3d = new List<Curve3d>();

            //все кривые, лежащие в найденной плоскости
            for (int i = 0; i < fevIDs.Count; i++)
            {
                var fev = Service.GetFEVGeometry(fevIDs[i]);

                // Skips planar segments, ULUV, meshes and 3D contours, so only curve-like entities
                // are tested.
                if (fev.GeometryType != EntityGeomType.kPlaneSegment
                    && fev.GeometryType != EntityGeomType.ULUV
                    && fev.GeometryType != EntityGeomType.kMesh
                    && fev.GeometryType != EntityGeomType.CONTOUR3D)
                {
                    // Curve entities are read through CircArc, and everything else through
                    // AsCurve.
                    if (fev.GeometryType == EntityGeomType.kCurveEntities)
                    {
                        //если дуга
                        bool isOnPlane = Util.FNE(searchedPlane.DistanceTo((fev.CircArc as Curve3d).EvalPoint(0.5)), 0) == false;
                        if (isOnPlane)
                            crv3d.Add(fev.CircArc);
                    }
                    else  //остальные кривые
                    {
                        // Same on-plane test for curves read through AsCurve.
                        bool isOnPlane = Util.FNE(searchedPlane.DistanceTo(fev.AsCurve().EvalPoint(0.5)), 0) == false;
                        if (isOnPlane)
                            crv3d.Add(fev.AsCurve());
                    }
                }
            }

            //центр в нашей площадке
            BoundBlock boundBlock = new BoundBlock();
            // The grip is placed at the centre of the merged bounding box of the collected edges.
            for (int i = 0; i < crv3d.Count; i++)
                boundBlock.MergeWith(crv3d[i].boundBlock());

            // This replaces the origin placeholder set at the start.
            center = boundBlock.Center;

            //документ
            McDocument doc = McDocument.ActiveDocument;
            // Grip geometry depends on the active view's camera, so without a document or view no
            // grip is made.
            if (doc == null)
                return false;

            //Вьюха
            NativeView view = doc.ActiveView;
            if (view == null)
                return false;

            // The arrow direction is the plane normal rotated a quarter turn about the projection
            // of the camera direction.
            var planeNormal = sketchPlane.Normal;
            // Read from the active view, so the arrow changes with the camera.
            var viewVector = view.GetCameraLookDir();
            // Used both as the rotation axis and, below, as the grip's Normal.
            var excess = viewVector.OrthoProjectTo(planeNormal);
            // The angle is cast to float before the call.
            var direction = planeNormal.RotateBy((float)(Math.PI / 2), excess);

            //ручка гиба
            var bendGrip = new McSmartGrip<SmSheetSolid>(center);
            // The grip is drawn as an always-blue vector arrow.
            bendGrip.Appearance = McBaseGrip.GripAppearance.VectorAlwaysBlue;
            bendGrip.Direction = direction;
            bendGrip.Normal = excess;
            // Dragging this grip calls MoveGripArrow with the drag offset.
            bendGrip.MoveGrip = MoveGripArrow;
            // Only one grip is added, and the method reports success.
            info.AppendGrip(bendGrip);

            return true;
        }

        /// <summary>
        /// Метод перемещения ручки
        /// </summary>
        /// <param name="obj">Экземпляр, к которому привязана данная ручка управления</param>
        /// <param name="g">Ручка управления</param>
        /// <param name="offset">Вектор смещения</param>
        public void MoveGripArrow(SmSheetSolid obj, McBaseGrip g, Vector3d offset)
        {
            //пробуем модифицировать объект
            obj.TryModify(2);

            // The profile is taken from this instance's container, not from obj's.
            SketchProfile sketchProfile = m_profileContainer.GetProfile();

            //документ
            McDocument doc = McDocument.ActiveDocument;
            if (doc == null)
                return;

            //Вьюха
            NativeView view = doc.ActiveView;
            if (view == null)
                return;

            // The sketch plane and its normal are the reference for measuring the grip's height.
            Plane3d sketchPlane = sketchProfile.Plane;
            Vector3d planeNormal = sketchPlane.Normal;

            //получаем проекцию от ручки
            var projectionPoint = g.Position.Project(sketchPlane, planeNormal);

            //находим вектор от проекции к ручке
            var gripVector = g.Position - projectionPoint;

            //матрица для трансформации себя
            obj.GetECS(out Matrix3d objectMatrix);
            // The inverse moves world points into the object's own coordinate system (ECS), where
            // the extrusion depth is measured along Z.
            Matrix3d matInv = objectMatrix.Inverse();

            //помещаем точку в не трансформированную СК
            Point3d gripPositionEcs = g.Position;
            // Moves the grip position into the ECS.
            gripPositionEcs.TransformBy(matInv);

            Vector3d offsetEcs = offset;
            // The offset is moved into the ECS the same way.
            offsetEcs.TransformBy(matInv);

            // The new grip position in the ECS, before it is snapped to the axis.
            Point3d newPositionEcs = gripPositionEcs + offsetEcs;
            //переносим точку и трансформируем ее назад в ПСК
            Line3d yAxis = new Line3d(Point3d.Origin, Vector3d.ZAxis);
            // The ECS Z axis through the origin, mapped to world space and used as the line the
            // grip moves along.
            yAxis.TransformBy(objectMatrix);

            // The new position goes back to world space so it can meet the view ray.
            newPositionEcs.TransformBy(objectMatrix);
            // A ray through the dragged point along the camera direction.
            Line3d posLine = new Line3d(newPositionEcs, view.GetCameraLookDir());

            Point3d intPoint = new Point3d();
            // A closest-point query between the view ray and the axis. The result is converted
            // back to the ECS below.
            posLine.ClosestPointTo(yAxis, out intPoint);
            // The snapped point replaces the raw drag position.
            newPositionEcs = intPoint;
            // Back into the ECS so its Z can be compared with the old grip height.
            newPositionEcs.TransformBy(matInv);

            //получаем расстояние от точки проекции до z-координаты
            double distance = gripVector.Length + newPositionEcs.Z - gripPositionEcs.Z;

            //учитывем тип выдавливания
            if (obj.m_extrusionType == SheetSolidExtrusionType.Reverse)
                distance = gripVector.Length - newPositionEcs.Z + gripPositionEcs.Z;

            // Set when the drag crosses the base plane.
            bool extrusionChanged = false;
            //если получили отрицательное расстояние, меняем тип выдавливания
            if (distance < 0)
            {
                // A negative result keeps its magnitude and flips the direction. Example: -20
                // becomes 20, and Forward turns into Reverse.
                extrusionChanged = true;
                distance = -distance;
            }

            // Only Forward and Reverse swap. Both and MiddlePlane keep their type and just take
            // the absolute distance.
            if (extrusionChanged
                && obj.m_extrusionType == SheetSolidExtrusionType.Forward)
            {
                // The field is written directly, bypassing the ExtrusionType setter.
                obj.m_extrusionType = SheetSolidExtrusionType.Reverse;
            }
            else if (extrusionChanged
                       && obj.m_extrusionType == SheetSolidExtrusionType.Reverse)

            {
                // The reverse case swaps back the other way.
                obj.m_extrusionType = SheetSolidExtrusionType.Forward;
            }

            McObjectId m_ID = obj.ID;

            // An object not yet in the database has no variable to edit, so the depth is set
            // directly and the entity refreshed.
            if (m_ID.IsNull)
            {
                // Assigned through the property, so the change goes through ChangeValue.
                ExtrusionDepthSide1 = distance;
                // The entity is refreshed right away, and the variable path below is skipped.
                this.DbEntity.Update();
                return;
            }

            //менеджер переменных
            DocumentVariablesManager manager = doc?.GetDocumentVariablesManager();
            // Without a variables manager, nothing changes.
            if (manager == null)
                return;
            // The new depth goes to the bound variable. OnReactor then copies it back into
            // m_extrusionDepthSide1 during the update.
            manager.SetVariableExpression(obj.Dist1VarID, distance.ToString());

            // Triggers the recalculation that applies the variable change to dependent objects.
            McObjectManager.UpdateAll();

        }
        /// <summary>
        /// Построение геометрии детали
        /// </summary>
        /// <param name="currentSolid">Текущий сплошной невидимый объем доутренней части</param>
        /// <param name="createdSolid">Объем детали</param>
        /// <param name="NeedToUniteCreateSolid">Нужно ли объединение объемов</param>
        /// <returns>Результат построения</returns>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {

            // The FEV dependency query runs before any early return, and the out parameters get
            // defaults so every exit leaves them assigned.
            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;

            // The profile geometry is refreshed so a changed sketch is used.
            m_profileContainer.UpdateGeometry();

            // A missing profile is reported as a parameter error.
            SketchProfile sketchProfile = m_profileContainer.GetProfile();
            if (sketchProfile == null)
            {
                // The error status is recorded before returning.
                accErrorStatus(MbResultType.rt_ParameterError, Strings.SmBuildResult_NoProfile);
                return MbResultType.rt_ParameterError;
            }

            //внешний контур должен быть один
            List<LocationLoops> curContours = sketchProfile.GetContours(false);
            // Exactly one outer contour is required, and a null list passes this check. Example:
            // two separate loops give Count 2 and a parameter error.
            if (curContours != null && curContours.Count != 1)
            {
                accErrorStatus(MbResultType.rt_ParameterError, Strings.SmBuildResult_NoMoreOneContour);
                return MbResultType.rt_ParameterError;
            }

            // The first contour sets the bend parameters, while the whole list is passed to
            // CreateSheetSolid.
            ICollection<MbContour> mbVectorContour = sketchProfile.GetMbContours().ToList();
            var mainContour = mbVectorContour.FirstOrDefault();
            // An empty contour list is reported as its own parameter error.
            if (mainContour == null)
            {
                accErrorStatus(MbResultType.rt_ParameterError, Strings.SmBuildResult_NoContour);
                return MbResultType.rt_ParameterError;
            }

            //параметры изгиба
            var sheetMetalPartData = CreateSheetMetalParameters(mainContour);

            // Handed out as BendsData but not filled in this method.
            SmSolidBendsData solidBendsData = new SmSolidBendsData();
            BendsData = solidBendsData;

            //создание объема
            var pl = sketchProfile.GetPlacementC3d();
            MbSNameMaker_RPArray nameMaker_RPArray = new MbSNameMaker_RPArray();
            // A single name maker with side SideNone, and no bend names, are passed to the
            // builder.
            nameMaker_RPArray.Add(new MbSNameMaker(1, MbSNameMaker.ESides.SideNone, 0));
            

            // Wraps the contours for the builder.
            var m_mbVectorContour = new MbContour_RPArray(mbVectorContour);

            // inverseContours always returns true, so the reversed set is used whenever the flag
            // is on.
            if(m_isReverseDirection)
                if(inverseContours(m_mbVectorContour, out var reverseContours))
                {
                    m_mbVectorContour = reverseContours;
                }


            // The builder writes the new body into createdSolid. Its result is recorded and
            // returned.
            MbResultType result = ActionSheet.CreateSheetSolid(pl, m_mbVectorContour,
                                                                    m_unbended, sheetMetalPartData,
                                                                    nameMaker_RPArray, new MbSMBendNames_RPArray(), ref createdSolid);

            // Recorded with an empty message, so the error text comes from the result code.
            accErrorStatus(result, "");

            return result;
        }

        /// <summary>
        /// Builds a reversed copy of each contour. Segments are walked last to first, lines get
        /// their start and end swapped, and arcs are rebuilt on the same centre with swapped ends
        /// and -1 as the last argument. Only lines and arcs are carried over.
        /// </summary>
        bool inverseContours(MbContour_RPArray contours, out MbContour_RPArray reverseContours)
        {
            reverseContours = new MbContour_RPArray();
            foreach(MbContour contour in contours)
            {
                var segments = new List<MbCurve>();
                contour.GetSegments(segments);
                var reversedSegments = new List<MbCurve>();

                // The walk runs from the last segment to the first, so the new contour starts
                // where the old one ended.
                for(int i = segments.Count-1; i >=0; i--)
                {
                    var seg = segments[i];
                    if(seg is MbLineSegment line)
                    {
                        MbCartPoint p1 = new MbCartPoint();
                        MbCartPoint p2 = new MbCartPoint();
                        line.GetStartPoint(p1);
                        line.GetEndPoint(p2);
                        // A new line with its end points swapped.
                        MbLineSegment nLine = new MbLineSegment(p2, p1);
                        reversedSegments.Add(nLine);
                    }
                    else if(seg is MbArc arc)
                    {
                        MbCartPoint p1 = new MbCartPoint();
                        MbCartPoint p2 = new MbCartPoint();
                        arc.GetStartPoint(p1);
                        arc.GetEndPoint(p2);
                        // Same centre, swapped ends, and -1 as the final argument.
                        MbArc mbArc = new MbArc(arc.GetCentre(), p2, p1, -1);
                        reversedSegments.Add(mbArc);
                    }
                }
                // The reversed segments form a new contour in the output list.
                MbContour cn = new MbContour(reversedSegments, false);
                reverseContours.Add(cn);
            }
            // Reports success unconditionally.
            return true;
        }

        /// <summary>
        /// True only when the first contour is open and at least one segment is not a LineSegment.
        /// Any missing piece gives false. write uses this to choose major version 4.
        /// </summary>
        bool OpenedContourContaintAnArc()
        {
            if (m_profileContainer == null) return false;
            var sketchProfile = m_profileContainer.GetProfile();
            if (sketchProfile == null) return false;
            var contour = sketchProfile.GetMbContours().ToList().FirstOrDefault();
            if (contour == null) return false;

            // Closed contours never trigger major 4, whatever their segments are.
            if (contour.IsClosed()) return false;
            List<MbCurve> list = new List<MbCurve>();
            // If the segments cannot be read, the result is false.
            if (!contour.GetSegments(list)) return false;
            // True as soon as any segment is not a line.
            return list.Exists(o => o.IsA() != MbePlaneType.LineSegment);
        }
        /// <summary>
        /// Получение алгоритма для создания ключа
        /// </summary>
        /// <param name="parentSolid">Невидимый сплошной объем</param>
        /// <param name="createdSolid">Текущий сплошной объем</param>
        /// <param name="BendsData">Данные по гибам</param>
        /// <returns>Алгоритм для создания ключа</returns>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
                // The algorithm is built with m_shiftProfile from the most recent
                // CreateSheetMetalParameters call, so it reflects the last build.
                bool needToincrementVersion;
                var algo = new CreateSheetSolidRKAlgorithm(createdSolid, m_profileContainer, m_shiftProfile, out needToincrementVersion);
            // An increment is requested only while the current algorithm version is at most 5.
            if (needToincrementVersion && getRefKeyAlgorithmVersion <= 5)
                setNessesaryIncrementRKAlogithmVersion(needToincrementVersion);
            // The algorithm is returned whether or not a version increment was requested.
            return algo;
        }

        /// <summary>
        /// Была ли изменена версия алгоритма построения ссылочных ключей
        /// </summary>
        public override bool _IsRefKeyGeneratorAlgoChanged { get { return base._IsRefKeyGeneratorAlgoChanged; } }

        /// <summary>
        /// Построение гибов
        /// </summary>
        /// <param name="oldSolid">Невидимый сплошной объем</param>
        /// <param name="newSolid">Сплошной объем детали</param>
        /// <param name="_BendsData">Данные по гибам</param>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            // The bends are rebuilt from scratch from the new solid's surfaces, using the current
            // Coefficient. The passed bend data is not used.
            m_bends.Clear();
            m_bends.AddRange(CreateBendsBySurfaces(newSolid, Coefficient));
        }

        /// <summary>
        /// Алгоритм действий при создании экземпляра
        /// </summary>
        void OnCreate(CreateObjectFlags createObjectFlags)
        {
            // The display name comes from the localized resource.
            Name = Strings.SmSheetSolid;

            // Allocated before anything else touches the bends.
            m_bends = new BendCollection();

            // Must be registered before read or write use it.
            m_profileContainer = new ProfileContainer();
            AddToGeometryContainerCollection(m_profileContainer);


            // Objects restored from an xref keep their stored layer, and all others take the layer
            // from this parameter.
            if (createObjectFlags != CreateObjectFlags.RestoredFromXref)
            {
                DbEntity.Layer = McParamManager.GetStringParam(22619); // выношу объекты на внешний слой
            }
            // Runs last, after the containers exist and the layer is set.
            UpdateVariables();
        }

        /// <summary>
        /// Создание параметров гиба
        /// </summary>
        /// <param name="mainContour">Контур</param>
        /// <returns>Параметры гиба</returns>
        BelneNor.MbSheetMetalValues CreateSheetMetalParameters(MbContour mainContour)
        {
            // Besides returning the two side depths, this sets m_shiftProfile as a side effect.
            double depth1, depth2;
            switch (m_extrusionType)
            {
                // Forward: all depth on side 1, no shift.
                case SheetSolidExtrusionType.Forward://направленный, если включен type equal hand - на одну сторону
                   
                    depth1 = m_extrusionDepthSide1;
                    depth2 = 0;
                    m_shiftProfile = 0;
                    break;

                // Reverse: all depth on side 2, no shift.
                case SheetSolidExtrusionType.Reverse://обратный
                    
                    depth1 = 0;
                    depth2 = m_extrusionDepthSide1;
                    m_shiftProfile = 0;
                    break;

                // Both: independent sides, with the shift equal to side 2. Example: 100 and 30
                // give a shift of 30.
                case SheetSolidExtrusionType.Both://двусторонний

                    depth1 = m_extrusionDepthSide1;
                    depth2 = m_extrusionDepthSide2;
                    m_shiftProfile = m_extrusionDepthSide2;
                    break;

                // MiddlePlane: depth 1 split evenly. Example: 100 gives 50 per side and a shift of
                // 50.
                case SheetSolidExtrusionType.MiddlePlane://симметричный, если включен type equal hand - на каждую сторону

                    depth1 = m_extrusionDepthSide1 / 2;
                    depth2 = m_extrusionDepthSide1 / 2;
                    m_shiftProfile = depth1;
                    break;

                default:
                    // Throws for any value outside the four handled types.
                    throw new InvalidOperationException("Несуществующий тип выдавливания");
            }

            // Bundles k, radius, thickness and the two swept sides for the builder.
            return new BelneNor.MbSheetMetalValues()
            {
                k = m_coefficient,
                radius = m_radius,
                thickness = m_thickness,
                side1 = new BelneNor.MbSweptSide(depth1),
                side2 = new BelneNor.MbSweptSide(depth2),
            };
        }
        /// <summary>
        /// Major-2 layout. Values are read straight into the fields, so there is no GeomChanged
        /// check and a failure mid-way leaves them partly updated.
        /// </summary>
        private hresult ReadMajor2(McStream stream, short minor)
        {
            // The older base-class format is read first, through OldRead.
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.GetBool(out m_isClosedContour))
                return hresult.e_Fail;

            if (!stream.GetBool(out m_unbended))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_thickness))
                return hresult.e_Fail;

            // The old split flag, used below only for minor 0.
            if (!stream.GetBool(out bool isSplit))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_coefficient))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_radius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_extrusionDepthSide1))
                return hresult.e_Fail;

            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            // The bends are read into the existing collection instead of a new one.
            if (m_bends.read(stream).IsFailure())
                return hresult.e_Fail;

            // Defaults used when minor 0 lacks these fields.
            m_extrusionDepthSide2 = 0;
            m_extrusionType = SheetSolidExtrusionType.Forward;

            // From minor 1 on, the second depth and the extrusion type are stored.
            if (minor >= 1)
            {
                if (!stream.GetDouble(out m_extrusionDepthSide2))
                    return hresult.e_Fail;
                if (!stream.GetEnumerable(out m_extrusionType))
                    return hresult.e_Fail;
            }
            else
            {
                //поменял толщину и расстояние выдавливания местами, потому, что
                //при замкнутом контуре было не понятно, что есть что
                double extrusionDepth = m_extrusionDepthSide1;
                // For closed contours, minor 0 kept thickness and depth in swapped slots. Example:
                // stored thickness 5 and depth 40 become depth 5 and thickness 40. Open contours
                // are unchanged.
                m_extrusionDepthSide1 = m_isClosedContour ? m_thickness : m_extrusionDepthSide1;
                m_thickness = m_isClosedContour ? extrusionDepth : m_thickness;

                //до этой версии направление выдавливания задавалось признаком разделения
                m_extrusionType = isSplit ? SheetSolidExtrusionType.Reverse : SheetSolidExtrusionType.Forward;

            }

            // The block is closed before EndRead, as in read.
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return EndRead();
        }

        /// <summary>
        /// Запрашивает зависимости элемента.
        /// Подробнее см. PelviRa API
        /// </summary>
        /// <param name="AutoReplaceSubentIdByParentId">Заменять субкомпонент на родителя</param>
        /// <param name="RigidGeomDependsOnly"></param>
        /// <returns></returns>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            // The profile comes first when set.
            var dependsOn = new List<McObjectId>();
            if (!m_profileContainer.ID.IsNull)
                dependsOn.Add(m_profileContainer.ID);

            // Variable ids are added only when NeedAddVarsToDependsOnList allows it for the given
            // RigidGeomDependsOnly flag.
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarDist1.IsNull)
                    dependsOn.Add(m_idVarDist1);

                if (!m_idVarDist2.IsNull)
                    dependsOn.Add(m_idVarDist2);

                if (!m_idVarRadius.IsNull)
                    dependsOn.Add(m_idVarRadius);

                if (!m_idVarThickness.IsNull)
                    dependsOn.Add(m_idVarThickness);
            }

            return dependsOn;
        }

        /// <summary>
        /// Устанавливает необходимые зависимости объекта
        /// </summary>
        /// <param name="idsFrom"></param>
        /// <returns></returns>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The list is rebuilt from only the non-null variable ids, and the method returns
            // false in every case.
            idsFrom.Clear();
            if (!m_idVarDist1.IsNull)
                idsFrom.Add(m_idVarDist1);

            if (!m_idVarDist2.IsNull)
                idsFrom.Add(m_idVarDist2);

            if (!m_idVarRadius.IsNull)
                idsFrom.Add(m_idVarRadius);

            if (!m_idVarThickness.IsNull)
                idsFrom.Add(m_idVarThickness);

            return false;
        }

        /// <summary>
        /// Берет значения из переменной и устанавливает их на независимые параметры
        /// </summary>
        /// <param name="ObjFrom"></param>
        /// <param name="EventType"></param>
        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {
            // The base handler always runs first.
            base.OnReactor(ObjFrom, EventType);

            // Only SOURCE_OPEN_CHANGE events from variable objects are handled.
            if (EventType != McCustom3dFeature.ReactorType.SOURCE_OPEN_CHANGE)
                return;

            // Objects that are not variables are ignored.
            if (!ObjFrom.IsKindOf(m_variableGuid))
                return;

            McObjectId idHostDoc = ID.IdHostDoc;
            // No manager means no variable can be matched.
            DocumentVariablesManager manager = idHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();

            if (manager == null)
                return;

            // Each check starts from the current field value, with limits 0 and MaxLength. The
            // first variable that ProcessReactorForVariable accepts is stored, and the method
            // returns, in the order Dist1, Radius, Dist2, Thickness.
            double value = m_extrusionDepthSide1;

            //Толщина
            if (ProcessReactorForVariable(manager, EventType, ObjFrom.ID, m_idVarDist1, ref value, 0, MaxLength))
            {
                // The value is written straight to the field, so the setter's ChangeValue is
                // skipped.
                m_extrusionDepthSide1 = value;
                return;
            }

            // Reseeded with the current radius for the next check.
            value = m_radius;

            //Радиус
            if (ProcessReactorForVariable(manager, EventType, ObjFrom.ID, m_idVarRadius, ref value, 0, MaxLength))
            {
                // Stores the accepted radius and stops.
                m_radius = value;
                return;
            }

            //Высота
            value = m_extrusionDepthSide2;

            if (ProcessReactorForVariable(manager, EventType, ObjFrom.ID, m_idVarDist2, ref value, 0, MaxLength))
            {
                // Stores the accepted side-2 depth and stops.
                m_extrusionDepthSide2 = value;
                return;
            }

            // Reseeded with the current thickness for the last check.
            value = m_thickness;

            //Толщина
            if (ProcessReactorForVariable(manager, EventType, ObjFrom.ID, m_idVarThickness, ref value, 0, MaxLength))
            {
                // Stores the accepted thickness and stops.
                m_thickness = value;
                return;
            }
        }

        /// <summary>
        /// Обновляет переменные
        /// </summary>
        protected override void UpdateVariables()
        {
            McObjectId idHostDoc = ID.IdHostDoc;
            // Without a document or manager, no variables change.
            DocumentVariablesManager dvm = idHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();

            if (dvm == null)
                return;

            // A closed contour binds only the depths. The thickness and radius ids are left as
            // they are.
            if (IsClosedContour)
            {
                // Depth 1 is named with the thickness label here, because a closed contour's depth
                // acts as its thickness.
                dvm.OnUpdateVariable(ID, ref m_idVarDist1, m_extrusionDepthSide1,0 ,MaxLength, VariableValueType.LENGTH, Strings.param_thickness);
            

                // With Both and a closed contour, side 2 is bound only if it has no variable yet.
                // An existing one is not refreshed here.
                if (m_extrusionType == SheetSolidExtrusionType.Both)
                {
                    if (m_idVarDist2.IsNull)
                    {
                        dvm.OnUpdateVariable(ID, ref m_idVarDist2, m_extrusionDepthSide2,0, MaxLength, VariableValueType.LENGTH, Strings.param_thickness2);
                    }

                }
                else
                {
                    // Outside Both mode, the side-2 variable is deleted and its id cleared, so
                    // nothing stale stays bound.
                    dvm.DeleteVariable(m_idVarDist2, DeletionMethod.DELETE);
                    // The id is cleared after deletion.
                    m_idVarDist2 = McObjectId.Null;
                }
            }
            else
            {
                // Thickness is typed Distance. OnUpdateVariable applies the 0..MaxLength limits
                // only to LENGTH variables when it creates them, so no limits are set here.
                dvm.OnUpdateVariable(ID, ref m_idVarThickness, m_thickness, 0, MaxLength, VariableValueType.Distance, Strings.param_thickness);

                // Depth 1 gets the distance label for open contours.
                dvm.OnUpdateVariable(ID, ref m_idVarDist1, m_extrusionDepthSide1,0, MaxLength, VariableValueType.LENGTH, Strings.param_distance);


                // For open contours side 2 is created or refreshed on every call while the type is
                // Both.
                if (m_extrusionType == SheetSolidExtrusionType.Both)
                {
                    // Side 2 gets the second-distance label.
                    dvm.OnUpdateVariable(ID, ref m_idVarDist2, m_extrusionDepthSide2, 0, MaxLength, VariableValueType.LENGTH, Strings.param_distance2);
                }
                else
                {
                    // Same cleanup as in the closed branch.
                    dvm.DeleteVariable(m_idVarDist2, DeletionMethod.DELETE);
                    m_idVarDist2 = McObjectId.Null;
                }

                // The radius is bound only for open contours.
                dvm.OnUpdateVariable(ID, ref m_idVarRadius, m_radius, 0, MaxLength, VariableValueType.LENGTH, Strings.param_Radius);

            }
        }

        #endregion Методы 
        #region Свойства
        /// <summary>
        /// Always reports a shell operation.
        /// </summary>
        public override PartFeatureOperation PartOperation
        {
            get { return PartFeatureOperation.PartFeatureOperation_Shell; }
        }
        /// <summary>
        /// Both accessors go through the profile handlers, so setting the id also re-evaluates
        /// IsClosedContour.
        /// </summary>
        public McObjectId ProfileID
        {
            get
            {
                //возвращает id профиля 
                return OnGetProfileID();
            }
            // The same id is ignored. Otherwise OnSetProfileID runs, and its result is discarded.
            set
            {
                if (m_profileContainer.ID == value)
                    return;
                //Устанавливает id профиля
                OnSetProfileID(value);

            }
        }
       
        /// <summary>
        /// MoveGripArrow edits the variable behind this id.
        /// </summary>
        public McObjectId Dist1VarID
        {
            get { return m_idVarDist1; }
        }

        /// <summary>
        /// Null unless the extrusion type is Both.
        /// </summary>
        public McObjectId Dist2VarID
        {
            get { return m_idVarDist2; }
        }

        /// <summary>
        /// Stays Null for closed contours unless it was bound earlier.
        /// </summary>
        public McObjectId ThicknessVarID
        {
            get { return m_idVarThickness; }
        }

        /// <summary>
        /// Stays Null for closed contours unless it was bound earlier.
        /// </summary>
        public McObjectId RadiusVarID
        {
            get { return m_idVarRadius; }
        }
        #endregion Свойства

        #region Методы_реакторы_Event

        /// <summary>
        /// Выполняет действия с объектом после изменения его в среде PropertyGrid.
        /// </summary>
        /// <param name="evEx">Перечисление, определяющее тип изменения.</param>
        /// <param name="param1">"Старое" значение свойства.</param>
        /// <param name="param2">"Новое" значение свойства.</param>
        /// <returns>hresult.</returns>
        /// <remarks>Вызывается только для свойств объекта класса ChangingPropertyGrid. Аналогия AcDbEntity::OnEventEx</remarks>
        public override hresult OnEventEx(McEntity.EventsEx evEx, object param1, object param2)
        {
            // The base result is ignored, and this method always returns s_Ok.
            base.OnEventEx(evEx, param1, param2);

            // At the end of a command, the ref-key algorithm is built over the current solid only
            // to learn whether a version increment is needed. It is then disposed at once.
            if(evEx == McEntity.EventsEx.END_COMMAND)
            {
                // Converts the current body for the algorithm.
                var solid = SmUtils.ToMbSolid(Solid);
                bool needUpdate = false;
                // needUpdate comes from the constructor, and the using block disposes the
                // algorithm immediately.
                using (var algo = new CreateSheetSolidRKAlgorithm(solid, m_profileContainer, m_shiftProfile, out needUpdate))
                {
                    // The increment is requested only when the algorithm reports the need.
                    if (needUpdate) setNessesaryIncrementRKAlogithmVersion(needUpdate);
                }
            }
            // Success is reported whatever the steps above did.
            return hresult.s_Ok;
        }
        #endregion Методы_реакторы_Event
    }
}
