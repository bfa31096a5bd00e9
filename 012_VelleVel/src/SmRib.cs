/*
 * Models a stiffening rib on a sheet-metal body as a custom 3D feature. Setting EdgeID binds the
 * rib to an edge, places it in the document under the edge's parent, and derives a default width
 * from the metal thickness. BuildSolid checks the width, takes the angle of the bend next to the
 * edge, builds a profile contour in GetContour, and passes it with half-width and half-angle
 * values to ActionSheet.SheetRibSolid. write stores a version-4 block. read also accepts the older
 * major 2 and 3 layouts and flags a rebuild when loaded values differ. UpdateVariables and
 * OnReactor keep the parameters in step with document variables, in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.UI.Controls;
using Pelvira.Constants;
using static Pelvira.Mc3D.McCustom3dFeature;
using McSelectionSet = Pelvira.DatabaseServices.McSelectionSet;
using Pelvira.Geometry;
using Dbg;

using VelleVel.Extensions;
using VelleVel.DataViewModel;
using VelleVel.Resources;
using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Объект "ребро жесткости для листового тела"
    /// </summary>
    [CustomEntity("A2EF9E89-C816-450E-8FA1-8FDC4A4232AC", "SmRib", "VelleVel.Resources.Strings.resources/SmRib")]
    public class SmRib : SmSheetMetalFeature, ISmRib, IBends
    {
        #region Id переменных

        /// <summary>
        /// Id of the document variable linked to m_position. It, like every m_idVar field below, is
        /// Null while no variable is linked. Null ids are skipped by GetDependsOn and
        /// OnGetReactorsToThis, and OnReactor and UpdateVariables read and write these fields.
        /// </summary>
        public Pelvira.McObjectId m_idVarPosition;
        public Pelvira.McObjectId m_idVarLength1;
        public Pelvira.McObjectId m_idVarLength2;

        /// <summary>
        /// Linked only in the LengthAndAngle and HeightAndAngle modes. UpdateVariables deletes it
        /// and resets it to Null in the Length mode.
        /// </summary>
        public Pelvira.McObjectId m_idVarAngleProfile;
        public Pelvira.McObjectId m_idVarDepthProfile;
        /// <summary>
        /// The deflection ids, this one and the radius one below, are linked only while
        /// m_isAllowProfileDeflection is set.
        /// </summary>
        public Pelvira.McObjectId m_idVarDepthOfDeflection;
        public Pelvira.McObjectId m_idVarRadiusOfDeflection;

        /// <summary>
        /// The width and angle ids are refreshed on every UpdateVariables call, whatever the mode.
        /// </summary>
        public Pelvira.McObjectId m_idVarThickness;
        public Pelvira.McObjectId m_idVarAngle;
        #endregion

        /// <summary>
        /// Реверсировать направление построение ребра жесткости
        /// </summary>
        private bool m_isReversedDirection = false;

        /// <summary>
        /// Разрешено создание ребра выпуклого 
        /// </summary>
        private bool m_allowRibConvex = false;

        /// <summary>
        /// Создание ребра вогнутого
        /// </summary>
        private bool m_isAllowSideConcave = false;

        /// <summary>
        /// Enables the deflection cut. When false, GetContour passes zero depth and zero radius to
        /// the contour builders, and UpdateVariables deletes both deflection variables.
        /// </summary>
        private bool m_isAllowProfileDeflection = false;


        /// <summary>
        /// Сторона создания
        /// </summary>
        private BelneNor.RibValues.ExtrudeSide m_side;

        /// <summary>
        /// Режим создания
        /// </summary>
        private SheetSolidCreateModeRibType m_createMode = SheetSolidCreateModeRibType.Length;

        /// <summary>
        /// СМ геометрия для ребра жесткости
        /// </summary>
        FEVContainer m_bendEdge;

        /// <summary>
        /// Сгибы
        /// </summary>
        BendCollection m_bends;

        /// <summary>
        /// Создает объект "Ребро жесткости"
        /// </summary>
        public SmRib()
            : this(CreateObjectFlags.Default)
        {
        }

        // Поля, к которым есть привязки переменных документа
        private double m_thickness = 12.0;          // ширина ребра жесткости
        /// <summary>
        /// Used only when m_allowRibConvex is set. BuildSolid then adds the metal thickness to it:
        /// radius 3 on 2 mm sheet gives 5.
        /// </summary>
        private double m_radiusRibConvex = 3;   // Радиус выпуклого ребра жёсткости
        /// <summary>
        /// Used only when m_isAllowSideConcave is set, with the same thickness offset as the convex
        /// radius.
        /// </summary>
        private double m_radiusSideConcave = 3;  // Радиус вогнутой полки
        /// <summary>
        /// Full angle in degrees. BuildSolid gives half to each side in radians, so 15 becomes 7.5°
        /// per side.
        /// </summary>
        private double m_angle = 15;                    // Угол ребра жесткости
        /// <summary>
        /// Used in the Length and LengthAndAngle modes. Length2 below is used only in the Length
        /// mode.
        /// </summary>
        private double m_length1 = 10;          // Длина вылета1
        private double m_length2 = 10;          // Длина вылета2
        /// <summary>
        /// Used only in the HeightAndAngle mode.
        /// </summary>
        private double m_depthProfile = 10;       // Высота ребра жесткости
        /// <summary>
        /// Degrees, converted with Util.A2R before it reaches the contour builders in the
        /// LengthAndAngle and HeightAndAngle modes.
        /// </summary>
        private double m_angleProfile = 45;       // Угол профиля
        /// <summary>
        /// Stored as a fraction. UpdateVariables exports it multiplied by 100, so 0.4 appears as
        /// 40, and OnReactor divides the variable's value by 100 when storing it back.
        /// </summary>
        private double m_depthOfDeflection = 0.4;   // Глубина выреза
        private double m_radiusOfDeflection = 3;    // Радиус вырезал в ребре жесткости
        /// <summary>
        /// Stored as a fraction along the edge and passed to the contour builders as is. It is
        /// exposed to document variables scaled by 100, so 0.5 appears as 50.
        /// </summary>
        private double m_position = 0.5;            // Положение ребра жесткости

        /// <summary>
        /// Создает объект "Ребро жесткости"
        /// </summary>
        /// <param name="flags">Флаг создания</param>
        public SmRib(CreateObjectFlags flags)
            : base(4)
        {
            // Creates m_bends and m_bendEdge. Anything that reads those two fields depends on this
            // having run first.
            OnCreate(flags);
        }

        #region Info

        /// <summary>
        /// Идентификатор класса
        /// </summary>
        public static Guid TypeID => Pelvira.Mc3D.McCustom3dFeature.GetTypeID(typeof(SmRib));

        /// <summary>
        /// Системное имя класса.
        /// </summary>
        public override string _SystemName => nameof(SmRib);

        /// <summary>
        /// ИД кромки, которую обрабатывает ребро жесткости
        /// </summary>
        public McObjectId EdgeID
        {
            get
            {
                // Returns the id of the edge held in the geometry container. It is null until an
                // edge has been assigned.
                return m_bendEdge.ID;
            }
            set
            {
                // Assigning the same id again does nothing, so the object is not re-placed and the
                // width is not reset.
                if (m_bendEdge.ID != value)
                {
                    // Captured before SetPart replaces the id, so the default width is applied
                    // only on the first assignment and later edge changes keep a width the user
                    // chose.
                    var getDefaultLength = m_bendEdge.ID.IsNull;
                    this.ChangeGeometry(() =>
                    {
                        // Stores the edge in the container, with this object's ID as the second
                        // argument.
                        m_bendEdge.SetPart(value, ID);
                    });

                    // Adds the rib to the document under the edge's parent. The returned code is
                    // not checked, and for an object already in a document PlaceObject returns
                    // early.
                    PlaceObject();

                    // Clears the cache so MetalThickness is measured again from the new edge.
                    m__metalThickness = 0;

                    if (getDefaultLength)
                        Width = MetalThickness * 3;
                }
            }
        }
        /// <summary>
        /// Cached sheet thickness. Zero means not yet measured.
        /// </summary>
        private double m__metalThickness;

        public double MetalThickness
        {
            get
            {
                // Measured lazily from the edge. If the edge cannot be converted, the cache stays
                // 0 and the next call tries again. BuildSolid's width check then compares against
                // 0 and passes.
                if (m__metalThickness == 0)
                {
                    var edge = m_bendEdge.ConvertToC3D<MbCurveEdge>();
                    if (edge != null)
                        m__metalThickness = edge.GetThicknessMetal();
                }
                return m__metalThickness;
            }
        }

        /// <summary>
        /// ширина ребра жесткости
        /// </summary>
        public double Width
        {
            get
            {
                return m_thickness;
            }

            set
            {
                // Every setter below goes through ChangeValue in the same way.
                this.ChangeValue(ref m_thickness, value);
            }
        }

        public bool IsAllowRibConvex
        {
            get => m_allowRibConvex;

            set
            {
                this.ChangeValue(ref m_allowRibConvex, value);
            }
        }
        /// <summary>
        /// Радиус выпуклого ребра жёсткости
        /// </summary>
        public double RadiusRibConvex
        {
            get => m_radiusRibConvex;

            set
            {
                this.ChangeValue(ref m_radiusRibConvex, value);
            }
        }
        /// <summary>
        /// Создание ребра вогнутого
        /// </summary>
        public bool IsAllowSideConcave
        {
            get => m_isAllowSideConcave;

            set
            {
                this.ChangeValue(ref m_isAllowSideConcave, value);
            }
        }
        /// <summary>
        /// Радиус вогнутого ребра жёсткости
        /// </summary>
        public double RadiusSideConcave
        {
            get => m_radiusSideConcave;

            set
            {
                this.ChangeValue(ref m_radiusSideConcave, value);
            }
        }

        /// <summary>
        /// Угол ребра жесткости
        /// </summary>
        public double Angle
        {
            get
            {
                return m_angle;
            }

            set
            {
                this.ChangeValue(ref m_angle, value);
            }
        }

        /// <summary>
        /// Длина вылета 1
        /// </summary>
        public double Length1
        {
            get
            {
                return m_length1;
            }

            set
            {
                this.ChangeValue(ref m_length1, value);
            }
        }

        /// <summary>
        /// Длина вылета 2
        /// </summary>
        public double Length2
        {
            get
            {
                return m_length2;
            }

            set
            {
                this.ChangeValue(ref m_length2, value);
            }
        }

        /// <summary>
        /// Высота ребра
        /// </summary>
        public double DepthProfile
        {
            get
            {
                return m_depthProfile;
            }

            set
            {
                this.ChangeValue(ref m_depthProfile, value);
            }
        }

        /// <summary>
        /// Угол профиля
        /// </summary>
        public double AngleProfile
        {
            get
            {
                return m_angleProfile;
            }

            set
            {
                this.ChangeValue(ref m_angleProfile, value);
            }
        }

        /// <summary>
        /// разрешить создание выреза
        /// </summary>
        public bool IsAllowProfileDeflection
        {
            get
            {
                return m_isAllowProfileDeflection;
            }

            set
            {
                this.ChangeValue(ref m_isAllowProfileDeflection, value);
            }
        }
        /// <summary>
        /// Глубина выреза
        /// </summary>
        public double DepthOfDeflection
        {
            get
            {
                return m_depthOfDeflection;
            }

            set
            {
                this.ChangeValue(ref m_depthOfDeflection, value);
            }
        }

        /// <summary>
        /// Радиус выреза
        /// </summary>
        public double RadiusOfDeflection
        {
            get
            {
                return m_radiusOfDeflection;
            }

            set
            {
                this.ChangeValue(ref m_radiusOfDeflection, value);
            }
        }

        /// <summary>
        /// Позиция
        /// </summary>
        public double Position
        {
            get
            {
                return m_position;
            }

            set
            {
                this.ChangeValue(ref m_position, value);
            }
        }

        /// <summary>
        /// Другая сторона
        /// </summary>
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
        /// Сторона создания
        /// </summary>
        public BelneNor.RibValues.ExtrudeSide Side
        {
            get
            {
                return m_side;
            }

            set
            {
                this.ChangeValue(ref m_side, value);
            }
        }

        /// <summary>
        /// Режим создания
        /// </summary>
        public SheetSolidCreateModeRibType CreateRibType
        {
            get
            {
                return m_createMode;
            }

            set
            {
                this.ChangeValue(ref m_createMode, value);
            }
        }

        /// <summary>
        /// Exposes the bend collection. In this class it is replaced only by the read methods.
        /// </summary>
        public IEnumerable<SheetMetalBend> Bends => m_bends;

        #endregion

        /// <summary>
        /// Возвращает описание объекта(доступное имя).
        /// </summary>
        /// <returns>Возвращает строку с описанием объекта.</returns>
        public override string GetClassName() => Strings.SmRib;

        /// <summary>
        /// Размещение объекта в документе
        /// </summary>
        /// <returns>Код выполнения операции</returns>
        public override hresult PlaceObject()
        {
            // An object that already has a document id is not placed a second time.
            if (!DbEntity.DocumentID.IsNull)
                return hresult.E_ALREADY_INITIALIZED;

            // Если есть параент - его же отца делаем отцом новой ребра жесткости
            // если такового нет - страдаем и не делаем ребра
            if (!m_bendEdge.IsEmpty)
                DbEntity.ParentId = m_bendEdge.ID.ParentId;
            else
                return hresult.E_ALREADY_INITIALIZED;

            // Only this step can yield E_FAIL. s_Ok means the entity was added.
            if (!McObjectManager.Add2Document(DbEntity))
                return hresult.E_FAIL;

            return hresult.s_Ok;
        }

        #region Чтение\запись

        public override hresult write(McStream stream)
        {
            // Version 4.0. read handles major 4 by reading fields in exactly the order written
            // below, so any change here needs the same change in read's major-4 path.
            if (!stream.PutVersion(4, 0))
                return hresult.E_FAIL;

            // The base class state goes first. read's major-4 and major-3 paths also call
            // base.read first.
            if (base.write(stream).IsFailure())
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_depthProfile))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_angleProfile))
                return hresult.E_FAIL;


            // The width is written once as a whole value. The major 2 and 3 layouts hold it as two
            // values that are summed on load.
            if (!stream.PutDouble(m_thickness))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_radiusRibConvex))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_radiusSideConcave))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_angle))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_length1))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_length2))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_depthOfDeflection))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_radiusOfDeflection))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_position))
                return hresult.E_FAIL;


            // Order of the four flags: reversed direction, convex, concave, deflection. read reads
            // them back in the same order.
            if (!stream.PutBool(m_isReversedDirection))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_allowRibConvex))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_isAllowSideConcave))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_isAllowProfileDeflection))
                return hresult.E_FAIL;


            // Side, then creation mode, written as enum values.
            if (!stream.PutEnumerable(m_side))
                return hresult.E_FAIL;

            if (!stream.PutEnumerable(m_createMode))
                return hresult.E_FAIL;


            // ребра
            if (m_bendEdge.write(stream).IsFailure())
                return hresult.E_FAIL;

            // сгибы
            if (m_bends.write(stream).IsFailure())
                return hresult.E_FAIL;

            // id внутренних переменных
            stream.PutId(m_idVarPosition);
            // The nine variable ids follow the edge and bends, in the same order read's major-4
            // branch expects.
            stream.PutId(m_idVarLength1);
            stream.PutId(m_idVarLength2);

            stream.PutId(m_idVarAngleProfile);
            stream.PutId(m_idVarDepthProfile);

            stream.PutId(m_idVarDepthOfDeflection);
            stream.PutId(m_idVarRadiusOfDeflection);

            stream.PutId(m_idVarThickness);
            stream.PutId(m_idVarAngle);

            // Closes the block opened by PutVersion. read requires ReadVersionBlockEnd to succeed.
            stream.WriteVersionBlockEnd();

            return hresult.s_Ok;
        }

        public override hresult read(McStream stream)
        {
            // An unreadable version header gives E_UNKNOWN rather than E_FAIL.
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.E_UNKNOWN;

            // Majors 2 and 3 are handed to their own readers and return from there. Only major 4
            // continues below, and any other major is rejected with E_UNKNOWN.
            switch (major)
            {
                case 2:
                    return ReadMajor2(stream);

                case 3:
                    return ReadMajor3(stream);

                case 4:
                    break;

                default:
                    return hresult.E_UNKNOWN;
            }

            if (base.read(stream).IsFailure())
                return hresult.E_FAIL;

            // Values are read into locals, not fields, so the current state can be compared with
            // the loaded one before it is overwritten. A failure partway leaves the fields
            // unchanged.
            if (!stream.GetDouble(out double depthProfile))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double angleProfile))
                return hresult.E_FAIL;


            if (!stream.GetDouble(out double thisckness))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double radiusRibConvex))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double radiusSideConcave))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double angle))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double length1))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double length2))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double depthOfDeflection))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double radiusOfDeflection))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double position))
                return hresult.E_FAIL;

            if (!stream.GetBool(out bool isReversedDirection))
                return hresult.E_FAIL;

            if (!stream.GetBool(out bool allowRibConvex))
                return hresult.E_FAIL;

            if (!stream.GetBool(out bool isAllowSideConcave))
                return hresult.E_FAIL;

            if (!stream.GetBool(out bool isAllowProfileDeflection))
                return hresult.E_FAIL;

            BelneNor.RibValues.ExtrudeSide side = default;
            if (!stream.GetEnumerable(out side))
                return hresult.E_FAIL;

            SheetSolidCreateModeRibType createMode = default;
            if (!stream.GetEnumerable(out createMode))
                return hresult.E_FAIL;


            // ребра
            var edge = new FEVContainer();
            if (edge.read(stream).IsFailure())
                return hresult.E_FAIL;

            // сгибы
            BendCollection bends = new BendCollection();
            if (bends.read(stream).IsFailure())
                return hresult.E_FAIL;


            // id внутренних переменных
            m_idVarPosition = McObjectId.Null;
            m_idVarLength1 = McObjectId.Null;
            m_idVarLength2 = McObjectId.Null;
            m_idVarAngleProfile = McObjectId.Null;
            m_idVarDepthProfile = McObjectId.Null;
            m_idVarDepthOfDeflection = McObjectId.Null;
            m_idVarRadiusOfDeflection = McObjectId.Null;
            m_idVarThickness = McObjectId.Null;
            m_idVarAngle = McObjectId.Null;

            if (major >= 4)
            {
                if (!stream.GetId(ref m_idVarPosition))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarLength1))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarLength2))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarAngleProfile))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarDepthProfile))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarDepthOfDeflection))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarRadiusOfDeflection))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarThickness))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarAngle))
                    return hresult.E_FAIL;
            }

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            // Если мы загружаемся проверяем необходимость перестроения
            // с учетом параметров
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None)
            {
                if (m_depthProfile != depthProfile ||
                    m_angleProfile != angleProfile ||
                    m_thickness != thisckness ||
                    m_radiusRibConvex != radiusRibConvex ||
                    m_radiusSideConcave != radiusSideConcave ||
                    m_angle != angle ||
                    m_length1 != length1 ||
                    m_length2 != length2 ||
                    m_depthOfDeflection != depthOfDeflection ||
                    m_radiusOfDeflection != radiusOfDeflection ||
                    m_position != position ||
                    m_isReversedDirection != isReversedDirection ||
                    m_allowRibConvex != allowRibConvex ||
                    m_isAllowSideConcave != isAllowSideConcave ||
                    m_isAllowProfileDeflection != isAllowProfileDeflection ||
                    m_side != side ||
                    m_createMode != createMode ||
                    !m_bendEdge.Equals(edge) ||
                    !m_bends.Equals(bends))
                {
                    // Параметры ребра жесткости изменились, нужно перестроить тело
                    GeomChanged = true;
                }
            }

            m_depthProfile = depthProfile;
            m_angleProfile = angleProfile;

            m_thickness = thisckness;
            m_radiusRibConvex = radiusRibConvex;
            m_radiusSideConcave = radiusSideConcave;

            m_angle = angle;
            m_length1 = length1;
            m_length2 = length2;
            m_depthOfDeflection = depthOfDeflection;
            m_radiusOfDeflection = radiusOfDeflection;
            m_position = position;
            m_isReversedDirection = isReversedDirection;
            m_allowRibConvex = allowRibConvex;
            m_isAllowSideConcave = isAllowSideConcave;
            m_isAllowProfileDeflection = isAllowProfileDeflection;

            m_side = side;
            m_createMode = createMode;

            // Swaps the new container into the geometry collection registered in OnCreate before
            // the field is reassigned, so the collection does not keep the old one.
            ReplaceGeometryContainerInCollection(m_bendEdge, edge);

            m_bendEdge = edge;
            m_bends = bends;

            // Every successful path of read ends in EndRead.
            return EndRead();
        }

        #endregion

        #region Построение тела ребра жесткости

        /// <summary>
        /// Построение ребра жесткости
        /// </summary>
        /// <param name="currentSolid">Входной солид</param>
        /// <param name="createdSolid">Построенный солид</param>

        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            //этот метод гарантированно запустит расчет fev графа

            QueryFevGeometryDependsOn();

            // Both out values are set before the width check, because that check can return early.
            BendsData = null;
            NeedToUniteCreateSolid = false;
            // A rib narrower than the sheet cannot be built. For example, width 1.5 on 2 mm sheet
            // shows a notification and returns rt_ParameterError.
            if (Width < MetalThickness)
            {
                McContext.ShowNotification(Strings.notify_notPossibleBuild);
                return MbResultType.rt_ParameterError;
            }

            // Создаем разгибательные полки по краям ребра, 
            // толщина которых больше на толщину заготовки
            var param1 = m_allowRibConvex ? m_radiusRibConvex + MetalThickness : 0.0d;
            var param2 = m_isAllowSideConcave ? m_radiusSideConcave + MetalThickness : 0.0d;

            // Значения ребра жесткости
            SheetRibValues RibValues = new SheetRibValues(m_thickness / 2,
                                                          m_thickness / 2,
                                                          Util.A2R(m_angle / 2),
                                                          Util.A2R(m_angle / 2),
                                                          (int)m_side,
                                                          param1,
                                                          param2);

            // Получаем плейсмент и контур для ребра жесткости
            MbPlacement3D placment = new MbPlacement3D();
            // GetContour fills the placement and returns the contour in the placement's plane.
            MbContour longProfile = GetContour(ref placment);

            // Если контур построить не удалось
            if (longProfile == null)
                return MbResultType.rt_ParameterError;

            /// Идентификатор ребра, по которому строится ребро жесткости
            uint edgeId = 0;

            // Параметры ребра жесткости
            MbSheetRibSolidParams parameters = new MbSheetRibSolidParams(placment,
                                                                         longProfile,
                                                                         edgeId,
                                                                         RibValues,
                                                                         new MbSNameMaker());

            // Построение ребра жесткости
            return ActionSheet.SheetRibSolid(currentSolid, MbeCopyMode.cm_Copy, parameters, ref createdSolid);
        }

        /// <summary>
        /// Возвращает контур ребра жесткости
        /// </summary>
        private MbContour GetContour(ref MbPlacement3D placement)
        {
            // Takes the first bend face adjacent to the rib's edge. It is null if the edge cannot
            // be converted or has no adjacent bend face.
            var face = m_bendEdge.ConvertToC3D<MbCurveEdge>()?.FindAdjacentBendFaces().FirstOrDefault();
            if (face == null)
            {
                return null;
            }

            // Looks up the bend through the face's id. A missing bend throws, and the exception
            // leaves BuildSolid without a result code.
            var bend = FindBendByFaceIdOrNull(face.GetId(ID));
            if (bend == null)
            {
                throw new Exception("Не удалось получить сгиб.");
            }

            // The bend angle is passed to each contour builder.
            double angle = bend.Angle;

            var longProfile = new MbContour();

            double deflectionHeight = 0;
            // With the deflection cut disabled, depth and radius are both 0.
            var depth = m_isAllowProfileDeflection ? m_depthOfDeflection : 0;
            var radius = m_isAllowProfileDeflection ? m_radiusOfDeflection : 0;

            MbCurveEdge ribEdge = m_bendEdge.ConvertToC3D<MbCurveEdge>();
            bool resultBuild = false;
            // The mode picks the builder and its inputs. Length uses both lengths. LengthAndAngle
            // uses Length1 and the profile angle in radians. HeightAndAngle uses the profile depth
            // and the profile angle. Any other value builds nothing and leaves resultBuild false.
            switch (m_createMode)
            {
                case SheetSolidCreateModeRibType.Length:
                    resultBuild = ActionSheet.MakeSheetRiContourByTwoSides(ribEdge, angle,
                                                        m_length1, m_length2,
                                                        depth, radius,
                                                        m_isReversedDirection, m_position,
                                                        placement, longProfile, ref deflectionHeight);
                    break;
                case SheetSolidCreateModeRibType.LengthAndAngle:
                    resultBuild = ActionSheet.MakeSheetRiContourBySideAndAngle(ribEdge, angle, m_length1,
                                                            Util.A2R(m_angleProfile),
                                                            depth, radius, m_isReversedDirection,
                                                            m_position, placement, longProfile, ref deflectionHeight);
                    break;
                case SheetSolidCreateModeRibType.HeightAndAngle:
                    resultBuild = ActionSheet.MakeSheetRiContourByDepthAndAngle(ribEdge, angle,
                                                             m_depthProfile, Util.A2R(m_angleProfile), depth,
                                                             radius, m_isReversedDirection, m_position,
                                                             placement, longProfile, ref deflectionHeight);
                    break;
                default:
                    break;
            }
            // A failed build is only logged. The contour, possibly empty, is still returned, and
            // BuildSolid goes on with it.
            if (!resultBuild)
                Logger.LogError("Ошибка построения контура для ребра жесткости.");

            return longProfile;
        }





        #endregion

        /// <summary>
        /// Создает объект "Ребро жесткости"
        /// </summary>
        /// <param name="createObjectFlags">Флаг создания</param>
        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            // Called by both constructors. Sets the display name and creates the empty edge
            // container and bend collection.
            Name = Strings.SmRib;

            m_bends = new BendCollection();
            m_bendEdge = new FEVContainer();
            // Registers the container so the read paths can later swap it with
            // ReplaceGeometryContainerInCollection.
            AddToGeometryContainerCollection(m_bendEdge);
        }

        #region Версия 2

        /// <summary>
        /// Reads the major-2 layout. It uses OldRead instead of base.read and reads straight into
        /// the fields. A failure midway leaves the fields read so far already changed. This path
        /// also reads no variable ids and does no rebuild check.
        /// </summary>
        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_depthProfile))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_angleProfile))
                return hresult.E_FAIL;



            // Major 2 stores the width as two values. They are summed after the block end, for
            // example 6 + 6 gives 12.
            if (!stream.GetDouble(out double thickness_thline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double thickness_thrline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_radiusRibConvex))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_radiusSideConcave))
                return hresult.E_FAIL;

            // The angle is stored as two values in the same way and summed the same way, for
            // example 7.5 + 7.5 gives 15.
            if (!stream.GetDouble(out double angle_thline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double angle_thrline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_length1))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_length2))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_depthOfDeflection))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_radiusOfDeflection))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_position))
                return hresult.E_FAIL;


            if (!stream.GetBool(out m_isReversedDirection))
                return hresult.E_FAIL;

            if (!stream.GetBool(out m_allowRibConvex))
                return hresult.E_FAIL;

            if (!stream.GetBool(out m_isAllowSideConcave))
                return hresult.E_FAIL;

            if (!stream.GetBool(out m_isAllowProfileDeflection))
                return hresult.E_FAIL;


            if (!stream.GetEnumerable(out m_side))
                return hresult.E_FAIL;

            if (!stream.GetEnumerable(out m_createMode))
                return hresult.E_FAIL;


            // ребра
            if (m_bendEdge.read(stream).IsFailure())
                return hresult.E_FAIL;

            // сгибы
            if (m_bends.read(stream).IsFailure())
                return hresult.E_FAIL;


            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;



            // Set only after the block end has been read, which fills the whole-value fields used
            // by write's version 4.
            m_angle = angle_thline + angle_thrline;
            m_thickness = thickness_thline + thickness_thrline;
            return EndRead();
        }
        #endregion

        #region Версия 3

        /// <summary>
        /// Чтение версии 3 старт
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <returns>Код выполнения</returns>
        public hresult ReadMajor3(McStream stream)
        {
            // Reads the major-3 layout. It starts with base.read and reads into locals, as major 4
            // does, so fields change only after the whole block has been read. It reads no
            // variable ids and does no rebuild check.
            if (base.read(stream).IsFailure())
                return hresult.E_FAIL;



            if (!stream.GetDouble(out double depthProfile))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double angleProfile))
                return hresult.E_FAIL;


            // Width and angle again come as pairs and are summed below. Everything else follows
            // the major-4 order.
            if (!stream.GetDouble(out double thickness_thline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double thickness_thrline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double radiusRibConvex))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double radiusSideConcave))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double angle_thline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double angle_thrline))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double length1))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double length2))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double depthOfDeflection))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double radiusOfDeflection))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out double position))
                return hresult.E_FAIL;


            if (!stream.GetBool(out bool isReversedDirection))
                return hresult.E_FAIL;

            if (!stream.GetBool(out bool allowRibConvex))
                return hresult.E_FAIL;

            if (!stream.GetBool(out bool isAllowSideConcave))
                return hresult.E_FAIL;

            if (!stream.GetBool(out bool isAllowProfileDeflection))
                return hresult.E_FAIL;


            BelneNor.RibValues.ExtrudeSide side = default;
            if (!stream.GetEnumerable(out side))
                return hresult.E_FAIL;

            SheetSolidCreateModeRibType createMode = default;
            if (!stream.GetEnumerable(out createMode))
                return hresult.E_FAIL;


            // ребра
            var edge = new FEVContainer();
            if (edge.read(stream).IsFailure())
                return hresult.E_FAIL;

            // сгибы
            BendCollection bends = new BendCollection();
            if (bends.read(stream).IsFailure())
                return hresult.E_FAIL;

            // Block end is checked before any field is assigned, so a failed read here leaves the
            // object as it was.
            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;


            m_depthProfile = depthProfile;
            m_angleProfile = angleProfile;

            m_thickness = thickness_thline + thickness_thrline;
            m_radiusRibConvex = radiusRibConvex;
            m_radiusSideConcave = radiusSideConcave;

            m_angle = angle_thline + angle_thrline;
            m_length1 = length1;
            m_length2 = length2;
            m_depthOfDeflection = depthOfDeflection;
            m_radiusOfDeflection = radiusOfDeflection;
            m_position = position;
            m_isReversedDirection = isReversedDirection;
            m_allowRibConvex = allowRibConvex;
            m_isAllowSideConcave = isAllowSideConcave;
            m_isAllowProfileDeflection = isAllowProfileDeflection;

            m_side = side;
            m_createMode = createMode;

            // The same container swap as in read, needed because a fresh FEVContainer was read.
            ReplaceGeometryContainerInCollection(m_bendEdge, edge);

            m_bendEdge = edge;
            m_bends = bends;

            return EndRead();
        }

        #endregion

        #region Ключи привязки переменных

        /// <summary>
        /// Алгоритм, отвечающий за ключи привязки
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid,
                                                SmC3dBendsData BendsData)
        {
            // Without an edge that converts to a curve edge, no reference-key algorithm is created
            // and null is returned.
            var edge = m_bendEdge.ConvertToC3D<MbCurveEdge>();
            if (edge == null)
                return null;

            // Uses the newly built solid and the rib's edge. The parent solid and bends data are
            // not used.
            return new RefKeyAlgorithm.RibRKAlgorithm(createdSolid, edge);
        }

        /// <summary>
        /// Возвращает ID параметров, от которых зависит объект
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            // Starts from the base dependencies, then adds each linked variable id when
            // NeedAddVarsToDependsOnList allows it for the given rigid-geometry flag.
            List<McObjectId> res = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarPosition.IsNull) res.Add(m_idVarPosition);
                if (!m_idVarLength1.IsNull) res.Add(m_idVarLength1);
                if (!m_idVarLength2.IsNull) res.Add(m_idVarLength2);

                if (!m_idVarAngleProfile.IsNull) res.Add(m_idVarAngleProfile);
                if (!m_idVarDepthProfile.IsNull) res.Add(m_idVarDepthProfile);
                if (!m_idVarDepthOfDeflection.IsNull) res.Add(m_idVarDepthOfDeflection);
                if (!m_idVarRadiusOfDeflection.IsNull) res.Add(m_idVarRadiusOfDeflection);

                if (!m_idVarThickness.IsNull) res.Add(m_idVarThickness);
                if (!m_idVarAngle.IsNull) res.Add(m_idVarAngle);

            }
            return res;
        }

        /// <summary>
        /// Возвращает список объектов, на которые реагирует обработчик OnReactor
        /// </summary>
        /// <param name="idsFrom">Список объектов, на которые реагирует обработчик</param>
        /// <returns>Следует ли ставить реактор на используемые объекты</returns>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The caller's list is replaced, not appended to. It receives the same nine ids, in
            // the same null-skipping way as GetDependsOn.
            idsFrom.Clear();

            if (!m_idVarPosition.IsNull) idsFrom.Add(m_idVarPosition);
            if (!m_idVarLength1.IsNull) idsFrom.Add(m_idVarLength1);
            if (!m_idVarLength2.IsNull) idsFrom.Add(m_idVarLength2);

            if (!m_idVarAngleProfile.IsNull) idsFrom.Add(m_idVarAngleProfile);
            if (!m_idVarDepthProfile.IsNull) idsFrom.Add(m_idVarDepthProfile);
            if (!m_idVarDepthOfDeflection.IsNull) idsFrom.Add(m_idVarDepthOfDeflection);
            if (!m_idVarRadiusOfDeflection.IsNull) idsFrom.Add(m_idVarRadiusOfDeflection);

            if (!m_idVarThickness.IsNull) idsFrom.Add(m_idVarThickness);
            if (!m_idVarAngle.IsNull) idsFrom.Add(m_idVarAngle);

            // объект может сам перестраиваться, если реактор вызвал его объект параметр
            return false;
        }

        /// <summary>
        /// Реактор
        /// </summary>
        /// <param name="ObjFrom">Объект, вызвавший реакцию</param>
        /// <param name="EventType">Данные реакции</param>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            // The base handler runs first. Without a host document or variables manager, the
            // parameters are left unchanged.
            base.OnReactor(ObjFrom, EventType);

            McDocument doc = ID.IdHostDoc.GetObjectOfType<McDocument>();
            DocumentVariablesManager docVarMger;
            double value;
            if ((docVarMger = doc?.GetDocumentVariablesManager()) == null)
                return;

            // Each block passes the current value and a range to ProcessReactorForVariable. Only
            // when it returns true is the result stored back into its field.
            value = m_position;
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarPosition, ref value, 0, 100))
                m_position = value / 100;

            value = m_length1;
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarLength1, ref value, 0, MaxLength))
                m_length1 = value;

            value = m_length2;
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarLength2, ref value, 0, MaxLength))
                m_length2 = value;

            value = m_angleProfile;
            // The profile angle is limited to 0–180, the same range UpdateVariables declares for
            // it.
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarAngleProfile, ref value, 0, 180))
                m_angleProfile = value;

            value = m_depthProfile;
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarDepthProfile, ref value, 0, MaxLength))
                m_depthProfile = value;

            value = m_depthOfDeflection;
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarDepthOfDeflection, ref value, 0, 100))
                m_depthOfDeflection = value / 100;

            value = m_radiusOfDeflection;
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarRadiusOfDeflection, ref value, 0, MaxLength))
                m_radiusOfDeflection = value;

            value = m_thickness;
            // The lower bound 0.0001 keeps the width positive, the same bound used when the
            // variable is created.
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarThickness, ref value, 0.0001, MaxLength))
                m_thickness = value;

            value = m_angle;
            if (ProcessReactorForVariable(docVarMger, EventType, ObjFrom.ID, m_idVarAngle, ref value, 0, MaxAngle))
                m_angle = value;
        }

        /// <summary>
        /// Метод для обновления переменные докумена
        /// </summary>
        protected override void UpdateVariables()
        {
            // Creates, updates or deletes the document variables so they match the current mode
            // and flags. Deleted ids are set to Null, so GetDependsOn, OnGetReactorsToThis and
            // write stop carrying them.
            McDocument doc = ID.IdHostDoc.GetObjectOfType<McDocument>();
            DocumentVariablesManager docVarMger;
            if ((docVarMger = doc?.GetDocumentVariablesManager()) == null)
                return;

            // позиция
            docVarMger.OnUpdateVariable(ID, ref m_idVarPosition, m_position * 100, 0.0, 100.0,
                                                VariableValueType.Distance, Strings.param_offsetRibs);

            // как задавать профиль
            // длина
            if (CreateRibType == SheetSolidCreateModeRibType.LengthAndAngle ||
                CreateRibType == SheetSolidCreateModeRibType.Length)
                docVarMger.OnUpdateVariable(ID, ref m_idVarLength1, m_length1,
                                        0.0, MaxLength, VariableValueType.Distance, Strings.param_lengthOfIndentation1);
            else
            {
                docVarMger.DeleteVariable(m_idVarLength1);
                m_idVarLength1 = McObjectId.Null;
            }
            // Length2 exists only in the Length mode, which is the only mode that passes it to a
            // contour builder.
            if (CreateRibType == SheetSolidCreateModeRibType.Length)
                docVarMger.OnUpdateVariable(ID, ref m_idVarLength2, m_length2,
                                        0.0, MaxLength, VariableValueType.Distance, Strings.param_lengthOfIndentation2);
            else
            {
                docVarMger.DeleteVariable(m_idVarLength2);
                m_idVarLength2 = McObjectId.Null;
            }



            // угол
            if (CreateRibType == SheetSolidCreateModeRibType.LengthAndAngle ||
                CreateRibType == SheetSolidCreateModeRibType.HeightAndAngle)
                docVarMger.OnUpdateVariable(ID, ref m_idVarAngleProfile, m_angleProfile,
                                        0.0, 180.0, VariableValueType.Angular, Strings.param_angleProfile);
            else
            {
                docVarMger.DeleteVariable(m_idVarAngleProfile);
                m_idVarAngleProfile = McObjectId.Null;
            }
            // высота
            if (CreateRibType == SheetSolidCreateModeRibType.HeightAndAngle)
                docVarMger.OnUpdateVariable(ID, ref m_idVarDepthProfile, m_depthProfile,
                                         0.0, MaxLength, VariableValueType.Distance, Strings.param_depthProfile);
            else
            {
                docVarMger.DeleteVariable(m_idVarDepthProfile);
                m_idVarDepthProfile = McObjectId.Null;
            }

            // Глубина и радиус выреза
            if (IsAllowProfileDeflection)
            {
                // Depth is exported ×100 (0.4 shows as 40). The radius is exported unscaled, as a
                // Radius-type variable.
                docVarMger.OnUpdateVariable(ID, ref m_idVarDepthOfDeflection, m_depthOfDeflection * 100,
                                        0.0, 100.0, VariableValueType.Distance, Strings.param_depthOfDeflection);
                docVarMger.OnUpdateVariable(ID, ref m_idVarRadiusOfDeflection, m_radiusOfDeflection,
                                        0.0, MaxLength, VariableValueType.Radius, Strings.param_radiusOfDeflection);
            }
            else
            {
                docVarMger.DeleteVariable(m_idVarDepthOfDeflection);
                m_idVarDepthOfDeflection = McObjectId.Null;
                docVarMger.DeleteVariable(m_idVarRadiusOfDeflection);
                m_idVarRadiusOfDeflection = McObjectId.Null;
            }

            // Толщина и угол
            docVarMger.OnUpdateVariable(ID, ref m_idVarThickness, m_thickness,
                                    0.0001, MaxLength, VariableValueType.Distance, Strings.param_Width);
            docVarMger.OnUpdateVariable(ID, ref m_idVarAngle, m_angle,
                                    0.0, MaxAngle, VariableValueType.Angular, Strings.param_Angle);
        }



        /// <summary>
        /// Read-only access to the linked variable ids. Each one is Null while its variable is not
        /// linked.
        /// </summary>
        public McObjectId AngleVarID => m_idVarAngle;

        public McObjectId ThicknessVarID => m_idVarThickness;

        public McObjectId RadiusOfDeflectionVarID => m_idVarRadiusOfDeflection;

        public McObjectId DepthOfDeflectionVarID => m_idVarDepthOfDeflection;

        public McObjectId DepthProfileVarID => m_idVarDepthProfile;

        public McObjectId AngleProfileVarID => m_idVarAngleProfile;

        public McObjectId Length2VarID => m_idVarLength2;

        public McObjectId Length1VarID => m_idVarLength1;

        public McObjectId PositionVarID => m_idVarPosition;

        #endregion
    }
}
