/*
 * Defines a point-like connector entity: a small hatched circle with an optional direction arrow,
 * placed in space by its own coordinate system (origin plus X and Y axes) and a drawing scale.
 * OnDraw builds the default picture once and caches it in m_arrGraphics, GetECS maps that local
 * picture onto the stored coordinate system, and the grip, osnap and transform handlers edit the
 * origin and axes that GetECS reads. When the connector is bound through m_geomParam to another
 * object, OnPersistentReactor re-projects the origin onto that object and re-aims the axes when it
 * changes. State is saved through OnMcSerialization and OnMcDeserialization, and the same path
 * backs the versioned text exchanged by getDataString and setDataString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using McConnection.Properties;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Objects;
using Pelvira.Runtime;
using System.Linq;
using X = Pelvira.Constants.ObjectOverlays.OverlayModeEnum;
using XA = Pelvira.Geometry.Arrows;
using XC = Pelvira.Constants.Colors;
using XLT = Pelvira.Constants.LineTypes;
using XLW = Pelvira.Constants.LineWeights;
using XR = McConnection.Properties.Resources;
using Q = System.Windows.Forms.DialogResult;

namespace McConnection
{
    /// <summary>
    /// Объект "Соединитель" новый механизм расширения свойств
    /// </summary>
    [CustomEntity(
        625,
        "27B6929F-070C-4A90-AE48-4698239D81E9",
        "McConnector2",
        "McConnection.Properties.Resources.resources/IDS_CONNECTOR"
        )]
    public class McConnectorObj2 : McDynPropObject2, IWizSymbol, IPointEntity
    {
        /// <summary>
        /// Format version written by OnMcSerialization; OnMcDeserialization turns a larger stored
        /// major into a proxy and reads fields only when the stored major is 2.
        /// </summary>
        private const int _MajorVer = 2;
        private const int _MinorVer = 1;
        #region Свойства дополнительных объектов
        /// <summary>
        /// Координаты начала СК исполнительного чертежа
        /// </summary>
        protected Point3d m_ucsOrigin;
        /// <summary>
        /// Ось X СК исполнительного чертежа (в единицах чертежа)
        /// </summary>
        protected Vector3d m_ucsX;
        /// <summary>
        /// Ось Y СК исполнительного чертежа (в единицах чертежа)
        /// </summary>
        protected Vector3d m_ucsY;

        /// <summary>
        /// Точка вставки для объекта "Элемент систем" (управляется из палитры)
        /// </summary>
        protected Point3d m_ptInsert;

        /// <summary>
        /// Геометрические параметры привязки объекта (кроме вставки...) (управляются из палитры)
        /// </summary>
        protected McGeomParam m_geomParam;
        /// <summary>
        /// Дополнительные параметры совместимости Ассоциативной вставки (инструмент вставки) и объекта-Коннектора
        /// </summary>
        protected double m_AssocFreeXAngle;
        /// <summary>
        /// Дополнительные параметры совместимости Ассоциативной вставки (инструмент вставки) и объекта-Коннектора
        /// </summary>
        protected double m_AssocFreeNormalAngle;
        /// <summary>
        /// Имя шаблона трассы
        /// </summary>
        protected string m_sTraceTemplateName;
        /// <summary>
        /// Идентификатор шаблона трассы
        /// </summary>
        protected long m_uidTraceTemplate;
        #endregion

        #region Свойства
        /// <summary>
        /// Cached drawing primitives. An empty list makes OnDraw rebuild the default circle. A
        /// first element with GSMarker 0 marks graphics that OnDraw generated itself; those are
        /// cleared on direction changes, and only they get direction arrows and osnap points.
        /// </summary>
        private List<EntityGeometry> m_arrGraphics = new List<EntityGeometry>();
        public static Guid TypeID => McCustomBase.GetTypeID(typeof(McConnectorObj2));
        /// <summary>
        /// Направлен ли коннектор
        /// </summary>
        public bool HasDirection
        {
            get
            {
                // Without a "HasDirection" dynamic property the connector counts as directed.
                if (!(GetProperty("HasDirection") is McDynPropertyImpl2 prop))
                    return true;

                return (bool)prop.Value;
            }
            set
            {
                if (!(GetProperty("HasDirection") is McDynPropertyImpl2 prop))
                    return;

                // Writing the same value is a no-op, so the object is not marked modified.
                if (value == (bool)prop.Value)
                    return;

                if (!TryModify()) return;
                prop.Value = value;

                // Only self-generated graphics (GSMarker 0) are dropped, forcing OnDraw to rebuild
                // them; graphics from a template keep their own marker and are left alone.
                if (m_arrGraphics.Count > 0 && m_arrGraphics[0].GSMarker == 0)
                {
                    m_arrGraphics.Clear();
                }
                // Sets the 32 flag in m_ObjectNetState, the same flag every geometry-changing
                // setter and OnTransform set.
                m_ObjectNetState |= 32u;
            }
        }
        /// <summary>
        /// Направление коннектора (вектор нормализован)
        /// </summary>
        [Browsable(false)]
        public Vector3d Direction
        {
            get
            {
                // An undirected connector reports a zero vector rather than its X axis.
                if (!HasDirection)
                    return Point3d.Origin.GetAsVector();

                // Returns the stored axis itself, unscaled; OnGetOsnapPoints multiplies it by
                // length and DbEntity.Scale itself.
                return m_ucsX;
            }
        }
        /// <summary>
        /// Координаты начала СК исполнительного чертежа
        /// </summary>
        [Browsable(false)]
        public Point3d ucsOrigin
        {
            get { return m_ucsOrigin; }
            set
            {
                // A change within Main.tol is ignored, so tiny numeric drift neither dirties the
                // object nor sets the net state flag; ucsX and ucsY follow the same rule.
                if (m_ucsOrigin.IsEqualTo(value, Main.tol))
                    return;
                if (!TryModify())
                    return;

                m_ucsOrigin = value;
                m_ObjectNetState |= 32u;
            }
        }

        /// <summary>
        /// Ось X СК исполнительного чертежа (в единицах чертежа)
        /// </summary>
        [Browsable(false)]
        public Vector3d ucsX
        {
            get { return m_ucsX; }
            set
            {
                if (m_ucsX.IsEqualTo(value, Main.tol))
                    return;
                if (!TryModify())
                    return;

                m_ucsX = value;
                m_ObjectNetState |= 32u;
            }
        }
        /// <summary>
        /// Ось Y СК исполнительного чертежа (в единицах чертежа)
        /// </summary>
        [Browsable(false)]
        public Vector3d ucsY
        {
            get { return m_ucsY; }
            set
            {
                if (m_ucsY.IsEqualTo(value, Main.tol))
                    return;
                if (!TryModify())
                    return;

                m_ucsY = value;
                m_ObjectNetState |= 32u;
            }
        }

        /// <summary>
        /// Точка вставки для объекта "Элемент систем" (управляется из палитры)
        /// </summary>
        [Browsable(false)]
        public Point3d InsertPoint
        {
            get { return m_ptInsert; }
            set
            {
                if (m_ptInsert.IsEqualTo(value, Main.tol))
                    return;
                if (!TryModify())
                    return;

                // Unlike the coordinate system setters, this leaves m_ObjectNetState untouched.
                m_ptInsert = value;
            }
        }

        /// <summary>
        /// Геометрическое описание объекта (для программного доступа)
        /// </summary>
        [Browsable(false)]
        public List<EntityGeometry> TemplateGraphics
        {
            get { return m_arrGraphics; }
            set
            {
                if (!TryModify())
                    return;

                // The list reference is stored as given, and OnDraw replays it on the next redraw.
                m_arrGraphics = value;
                m_ObjectNetState |= 32u;
            }
        }

        /// <summary>
        /// Геометрические параметры привязки объекта (кроме вставки...) (управляются из палитры)
        /// </summary>
        [Browsable(false)]
        public McGeomParam Param
        {
            get => m_geomParam;
            set
            {
                if (!TryModify())
                    return;

                m_geomParam = value;
            }
        }
        /// <summary>
        /// Дополнительные параметры совместимости Ассоциативной вставки (инструмент вставки) и объекта-Коннектора
        /// </summary>
        [Browsable(false)]
        public double AssocFreeXAngle
        {
            get { return m_AssocFreeXAngle; }
            set
            {
                if (!TryModify())
                    return;

                m_AssocFreeXAngle = value;
            }
        }
        /// <summary>
        /// Дополнительные параметры совместимости Ассоциативной вставки (инструмент вставки) и объекта-Коннектора
        /// </summary>
        [Browsable(false)]
        public double AssocFreeNormalAngle
        {
            get { return m_AssocFreeNormalAngle; }
            set
            {
                if (!TryModify())
                    return;

                m_AssocFreeNormalAngle = value;
            }
        }

        [Browsable(false)]
        public string TraceTemplateName
        {
            get { return m_sTraceTemplateName; }
            set
            {
                // Compares through the getter, so assigning the current name does nothing.
                if (TraceTemplateName == value)
                    return;
                if (!TryModify())
                    return;

                m_sTraceTemplateName = value;
            }
        }

        [Browsable(false)]
        public long TraceTemplateUId
        {
            get { return m_uidTraceTemplate; }
            set
            {
                if (m_uidTraceTemplate == value)
                    return;
                if (!TryModify())
                    return;

                m_uidTraceTemplate = value;
                // A trace template change sets the 64 flag, not the 32 flag the geometry setters
                // use.
                m_ObjectNetState |= 64u;
            }
        }

        public Point3d GetEntityPoint()
        {
            // The entity's point is the coordinate system origin, which GetECS makes the world
            // position of the insert point.
            return m_ucsOrigin;
        }
        #endregion

        #region Конструкторы и клонирование
        public McConnectorObj2()
            : base(X.Swopped)
        {
            onCreate(CreateObjectFlags.None);
        }

        public McConnectorObj2(CreateObjectFlags flags)
            : base(X.Swopped)
        {
            onCreate(flags);
        }

        /// <summary>
        /// Shared by both constructors: sets defaults for every stored field, so deserialization or
        /// the palette can overwrite them afterwards.
        /// </summary>
        private void onCreate(CreateObjectFlags flags)
        {
            InitNetCommonProperties();

            // Places the connector one step above the Main.z_Z5000 drawing order.
            ZOrder = Main.z_Z5000 + 1;

            m_ucsOrigin = Point3d.Origin;
            m_ucsX = Vector3d.XAxis;
            m_ucsY = Vector3d.YAxis;
            m_ptInsert = Point3d.Origin;
            m_geomParam = new McGeomParam();
            m_AssocFreeXAngle = 0;
            m_AssocFreeNormalAngle = 0;

            m_uidTraceTemplate = 0;
            m_sTraceTemplateName = string.Empty;

            // The style scale and layer are applied only when the OPENING flag is clear; with it
            // set the stored values are kept.
            if ((flags & CreateObjectFlags.OPENING) == 0)
            {
                DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
                DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;
                DbEntity.Layer = string.Empty; // текущий слой для создаваемого объекта
            }
        }
        #endregion

        #region Сохранение и восстановление
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            // The base class data goes first under its own key; OnMcDeserialization reads the same
            // keys, so names and content must stay in step between the two methods.
            info.Add("DynPropObject", this, typeof(McConnectorObj2).BaseType);
            info.Add("Major", _MajorVer);
            info.Add("Minor", _MinorVer);
            info.Add("ucsO", m_ucsOrigin);
            info.Add("ucsX", m_ucsX);
            info.Add("ucsY", m_ucsY);
            info.Add("Insert", m_ptInsert);
            info.Add("param", m_geomParam);
            info.Add("AssocXAngle", m_AssocFreeXAngle);
            info.Add("AssocNAngle", m_AssocFreeNormalAngle);

            info.Add("uidTT", m_uidTraceTemplate);
            info.Add("sTTName", m_sTraceTemplateName);

            // Graphics are stored as a count followed by keys geom0, geom1 and so on, which the
            // reader walks back by index.
            info.Add("GCount", m_arrGraphics.Count);
            for (int i = 0; i < m_arrGraphics.Count; i++)
            {
                info.Add($"geom{i}", m_arrGraphics[i]);
            }

            return hresult.s_Ok;
        }

        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            // Restores the base class part before checking versions, mirroring the write order.
            info.GetObject("DynPropObject", this, typeof(McConnectorObj2).BaseType);
            int sMajorVer = -1, sMinVer = -1;
            if (!info.GetValue("Major", out sMajorVer))
                return hresult.e_Fail;

            if (!info.GetValue("Minor", out sMinVer))
                return hresult.e_Fail;


            // Data from a newer major format becomes a proxy instead of failing. For example,
            // stored major 3 gives e_MakeMeProxy, major 2 is read in full, and major 1 falls
            // through to e_Fail. The minor number is read but not compared.
            if (sMajorVer > _MajorVer)
                return hresult.e_MakeMeProxy;

            if (sMajorVer == 2)
            {
                // Any missing key aborts with e_Fail; fields read before it keep their new values.
                if (!info.GetValue("ucsO", ref m_ucsOrigin))
                    return hresult.e_Fail;

                if (!info.GetValue("ucsX", ref m_ucsX))
                    return hresult.e_Fail;

                if (!info.GetValue("ucsY", ref m_ucsY))
                    return hresult.e_Fail;

                if (!info.GetValue("Insert", ref m_ptInsert))
                    return hresult.e_Fail;

                if (!info.GetObject("param", m_geomParam))
                    return hresult.e_Fail;

                if (!info.GetValue("AssocXAngle", ref m_AssocFreeXAngle))
                    return hresult.e_Fail;

                if (!info.GetValue("AssocNAngle", ref m_AssocFreeNormalAngle))
                    return hresult.e_Fail;

                if (!info.GetValue("uidTT", ref m_uidTraceTemplate))
                    return hresult.e_Fail;

                if (!info.GetValue("sTTName", ref m_sTraceTemplateName))
                    return hresult.e_Fail;

                // Drops the cached graphics before refilling them, so a reload never appends to
                // the previous list.
                m_arrGraphics.Clear();
                int count = 0;
                if (!info.GetValue("GCount", out count))
                    return hresult.e_Fail;

                for (int i = 0; i < count; i++)
                {
                    EntityGeometry geom = new EntityGeometry();
                    if (!info.GetObject($"geom{i}", geom))
                        return hresult.e_Fail;
                    m_arrGraphics.Add(geom);
                }
                return hresult.s_Ok;
            }
            return hresult.e_Fail;
        }
        #endregion

        /// <summary>
        /// Circle radius in local units; GetECS scales the whole picture by DbEntity.Scale.
        /// </summary>
        public double GetRadius()
        {
            return 0.5;
        }

        /// <summary>
        /// Distance from the centre to the arrow tip in local units; osnap uses it times
        /// DbEntity.Scale for the Node point.
        /// </summary>
        public double GetLength()
        {
            return 10;
        }

        /// <summary>
        /// Arrow head size passed to DrawArrow.
        /// </summary>
        public double GetArrowSize()
        {
            return 2;
        }

        /// <summary>
        /// Вызывается после установки нового значения
        /// </summary>
        public override void OnSetNewPropertyValue(McDynPropertyImpl2 propSeted)
        {
            // The base handler runs first, so the property already holds the new value when the
            // cases below read it.
            base.OnSetNewPropertyValue(propSeted);

            if (propSeted.Name == "HasDirection")
            {
                // Same rule as the HasDirection setter, for changes made through the property
                // grid.
                if (m_arrGraphics.Count > 0 && m_arrGraphics[0].GSMarker == 0)
                {
                    // невозможно изменить шаблон если элемент создавался из шаблонного файла
                    m_arrGraphics.Clear();
                }
            }
            else if (propSeted.Name == "TemplateTrace")
            {
                DbTypeTemplates dbTTempl;
                // The template name is located by position in ListTemplateNames; ListTemplateUIDs
                // and ListConnectTypes are read at the same index, so the three lists are treated
                // as parallel.
                if (Main.mapDbTemplates.TryGetValue(DynPropTypes.DYNPROP_TRACE, out dbTTempl))
                {
                    int iTemplate = dbTTempl.ListTemplateNames.IndexOf((string)propSeted.Value);
                    if (iTemplate > -1)
                    {
                        TraceTemplateName = dbTTempl.ListTemplateNames[iTemplate];
                        TraceTemplateUId = dbTTempl.ListTemplateUIDs[iTemplate];
                        // A template with uid 0 leaves the name empty, so the connector keeps no
                        // named template.
                        if (TraceTemplateUId == 0)
                            TraceTemplateName = string.Empty;

                        // костыль для UI. Заполняем тип соединения
                        if (GetProperty("ConnectType") is McDynPropertyImpl2 propConnType)
                        {
                            string sConnectType = dbTTempl.ListConnectTypes[iTemplate];
                            propConnType.Value = sConnectType;
                            // The connection type becomes read-only only when the template
                            // supplies a non-empty type and has a real uid; otherwise the user may
                            // still edit it.
                            propConnType.SetReadOnly(sConnectType != string.Empty && TraceTemplateUId != 0);
                        }
                    }
                }
            }
            else if (propSeted.Name == "AttachToTrace")
            {
                if (GetProperty(propSeted.Name) is McDynPropertyImpl2 prop)
                {
                    // A string value is converted to the property's own type with the invariant
                    // culture, so text from templates or scripts is parsed the same way on any
                    // locale; values of other types are left alone.
                    if (prop.Converter != null && propSeted.Value is string s)
                    {
                        if (prop.Converter.CanConvertFrom(typeof(string)))
                        {
                            prop.Value = prop.Converter.ConvertFrom(null, CultureInfo.InvariantCulture, propSeted.Value); ;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The connector class filter, also the only entry of GetClassFilterList.
        /// </summary>
        public override int GetDefaultClassFilter()
        {
            return DynPropTypes.DYNPROP_CONNECTOR;
        }

        public override List<int> GetClassFilterList()
        {
            return new List<int> { GetDefaultClassFilter() };
        }

        #region Методы класса
        /// <summary>
        /// All events are accepted without action.
        /// </summary>
        public override hresult OnEvent(McEntity.Events ev, object param)
        {
            return hresult.s_Ok;
        }

        /// <summary>
        /// Calls the base TryModify(0u) and reports true unconditionally, so setters that test the
        /// result go on to write.
        /// </summary>
        public bool TryModify()
        {
            TryModify(0u);
            return true;
        }

        /// <summary>
        /// Draws in local units around the origin; GetECS later moves, turns and scales the result
        /// into place.
        /// </summary>
        public override void OnDraw(GeometryBuilder Builder)
        {
            // Overlay index increments per primitive. With default graphics the hatch gets 1, the
            // outline 2 and the arrow 3; with stored graphics the arrow gets 1.
            int overlay = 1;

            Builder.Clear();
            // Clears the base class contour list together with the builder before every rebuild.
            Contours.Clear();
            Builder.Is3d = true;
            Builder.Color = XC.ByObject;
            Builder.LineType = XLT.ByObject;
            Builder.LineWidth = XLW.ByObject;

            double radius = GetRadius();
            double length = GetLength();
            double arrow = GetArrowSize();

            // строим по параметрам
            if (m_arrGraphics.Count == 0)
            {
                Builder.PointNotPrinted(Point3d.Origin, 0);

                // Изображаем круг
                Polyline3d pline;
                pline = new Polyline3d();
                // The circle is built from two half arcs, each running through a quarter point:
                // (-r,0)→(0,-r)→(r,0) and back through (0,r). With r = 0.5 this is a closed circle
                // of diameter 1.
                pline.AddGeometry(new CircArc3d(
                    Point3d.Origin - Vector3d.XAxis * radius,
                    Point3d.Origin - Vector3d.YAxis * radius,
                    Point3d.Origin + Vector3d.XAxis * radius)); // добавляем 1-ю половину
                pline.AddGeometry(new CircArc3d(
                    Point3d.Origin + Vector3d.XAxis * radius,
                    Point3d.Origin + Vector3d.YAxis * radius,
                    Point3d.Origin - Vector3d.XAxis * radius)); // добавляем 2-ю половину
                pline.SetClosed(true);
                // Hatch first and outline second, so the outline is drawn over the fill.
                Builder.Hatch(pline, 0, 0, false, overlay++);
                Builder.DrawPolyline(pline, overlay++);

                // Captures what the builder holds so later draws replay it and serialization can
                // store it; the arrow is drawn after this step and is not cached.
                m_arrGraphics.AddRange(Builder.GetContainer());

                // The default picture is centred on the local origin, so the insert point is reset
                // to match it.
                m_ptInsert = Point3d.Origin;
            }
            else
            {
                for (int i = 0; i < m_arrGraphics.Count; i++)
                {
                    EntityGeometry geometry = m_arrGraphics[i];
                    // Each stored primitive brings its own color, line type and weight, overriding
                    // the ByObject defaults set above.
                    Builder.Color = geometry.Color;
                    Builder.LineType = geometry.LineType;
                    Builder.LineWidth = geometry.Weight;
                    Builder.DrawGeometry(geometry, geometry.GSMarker);
                }
            }

            // Arrows are added only to self-generated graphics. With radius 0.5 and length 10 the
            // shaft runs from (0.5,0,0) to (10,0,0), and the head sits at the tip pointing back
            // along -X.
            if (HasDirection && m_arrGraphics[0].GSMarker == 0)
            {
                Point3d end = Point3d.Origin + length * Vector3d.XAxis;
                Builder.DrawLine(Point3d.Origin + radius * Vector3d.XAxis, end);
                Builder.DrawArrow(end, -Vector3d.XAxis, XA.Solid, arrow, overlay++);
            }
        }

        /// <summary>
        /// Builds a frame that maps the local frame at m_ptInsert to the connector's frame, then
        /// applies scaling about the origin. Example: m_ptInsert at origin, ucsOrigin (100,50,0),
        /// ucsX along world Y, scale 2. Local (10,0,0) goes first to (100,60,0), then to
        /// (100,70,0).
        /// </summary>
        public override bool GetECS(out Matrix3d tfm)
        {
            // вычисляем матрицу для иземенения UCS0
            tfm = Matrix3d.AlignCoordinateSystem(m_ptInsert, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
                        m_ucsOrigin, m_ucsX, m_ucsY, m_ucsX.CrossProduct(m_ucsY));
            // масштабируем
            Matrix3d tfmScale = Matrix3d.Scaling(DbEntity.Scale, m_ucsOrigin);
            // Scaling comes after alignment, with m_ucsOrigin as the fixed point, so the insert
            // point stays on the origin.
            tfm = tfm.PreMultiplyBy(tfmScale);
            return true;
        }

        public override void OnTransform(Matrix3d tfm)
        {
            if (!TryModify())
                return;

            // Only origin and axes are transformed; the axes are renormalized, so a scaling
            // transform changes position but not axis length. m_ptInsert stays in local units.
            m_ucsOrigin = m_ucsOrigin.TransformBy(tfm);
            m_ucsX = m_ucsX.TransformBy(tfm).GetNormal();
            m_ucsY = m_ucsY.TransformBy(tfm).GetNormal();

            m_ObjectNetState |= 32u;
        }

        public override List<Point3d> OnGetGripPoints()
        {
            List<Point3d> pnts = new List<Point3d>();

            Matrix3d ecsToWcs;
            // The single grip is the insert point taken to world coordinates, which lands on
            // m_ucsOrigin.
            GetECS(out ecsToWcs);

            // добавляем точку вставки
            pnts.Add(m_ptInsert.TransformBy(ecsToWcs));

            return pnts;
        }
        public override void OnMoveGripPoints(List<int> indexes, Vector3d offset, bool isStretch)
        {
            // Stretching leaves the connector as it is; only a plain move of grip 0 shifts the
            // origin.
            if (isStretch)
                return;

            if (!TryModify())
                return;

            if (indexes.Count == 1)
                if (indexes[0] == 0)    // точка вставки
                    m_ucsOrigin += offset;
        }

        /// <summary>
        /// Перегружаем изменения грипов
        /// </summary>
        public override bool GetGripPoints(GripPointsInfo info)
        {
            Matrix3d ecsToWcs;
            GetECS(out ecsToWcs);

            // Smart grip for the insert point, handled by the lambda below instead of
            // OnMoveGripPoints.
            McSmartGrip<McConnectorObj2> gripIns = new McSmartGrip<McConnectorObj2>(m_ptInsert.TransformBy(ecsToWcs), McBaseGrip.GripAppearance.ImageLarge,
                0, XR.IDS_INSERT_POINT, Main.ColorGripSimple) { AlignCamera = true };
            gripIns.MoveGrip = (folder, grip, offset) =>
            {
                // The lambda works on the folder argument, the object being edited.
                folder.TryModify();
                // The drag is applied as a displacement through OnTransform, so it uses the same
                // path as a normal move and sets the same state flag.
                Matrix3d tfm = Matrix3d.Displacement(offset);
                folder.OnTransform(tfm);

                // Only an object with a database ID updates its alignment parameter; the updated
                // copy is written back through Param only when UpdateAlignParamState reports a
                // change.
                if (!folder.ID.IsNull)
                {
                    McGeomParam param = folder.Param;
                    if (UpdateAlignParamState(gripIns, offset, ref param))
                        folder.Param = param;
                }
            };
            info.AppendGrip(gripIns);

            if (HasDirection)
            {
                // The turn grip sits on the X axis at a distance from GetTurnGripOffset, based on
                // the grip grid step, with a rubber line to the origin stored in AltPosition.
                double shift = GetTurnGripOffset(info.GripGridStep);
                McSmartGrip<McConnectorObj2> gripTurn = new McSmartGrip<McConnectorObj2>(
                    m_ucsOrigin + m_ucsX * shift,
                    McBaseGrip.GripAppearance.ImageLarge2, 0,
                    XR.IDS_DIRECTION_VECTOR, Main.ColorGripIntel);
                gripTurn.AltPosition = m_ucsOrigin;
                gripTurn.DrawRubber = true;
                gripTurn.AlignCamera = true;

                gripTurn.MoveGrip = (folder, anchorGrip, offset) =>
                {
                    if (!offset.IsZeroLength(Main.tol))
                    {
                        var altPnt = anchorGrip.AltPosition;
                        var pnt = anchorGrip.Position;
                        // Expands to altPnt + offset, so the new direction vector below equals the
                        // drag offset itself, measured from the origin.
                        pnt = pnt + offset + (altPnt - pnt); // выравнивание

                        Vector3d vec = pnt - altPnt;

                        // Rotates about the connector's own Z axis (X cross Y) through the origin
                        // by the angle from the current X axis to that vector. Example: X =
                        // (1,0,0) and offset (0,5,0) give a 90° turn, so X becomes (0,1,0).
                        // Rotation keeps Y perpendicular to the new X.
                        Matrix3d tfm = Matrix3d.Rotation(
                            folder.ucsX.GetAngleTo(vec, folder.ucsX.CrossProduct(folder.ucsY)),
                            folder.ucsX.CrossProduct(folder.ucsY), altPnt);

                        folder.OnTransform(tfm);
                    }
                };
                info.AppendGrip(gripTurn);
            }

            return true;
        }

        public override bool OnGetOsnapPoints(OsnapMode osnapMode, Point3d pickPoint, Point3d lastPoint, List<Point3d> osnapPoints)
        {
            // Snap points exist only for self-generated graphics; empty or template graphics
            // report none.
            if (m_arrGraphics.Count == 0)
                return false;
            if (m_arrGraphics[0].GSMarker != 0)
                return false;

            // The caller's list is cleared, so only points from this call are returned.
            osnapPoints.Clear();

            switch (osnapMode)
            {
                case OsnapMode.End:
                case OsnapMode.Cen:
                case OsnapMode.Ins:
                    osnapPoints.Add(ucsOrigin);
                    break;
                // Node also offers the arrow tip when directed. With length 10 and scale 2 the tip
                // is 20 units from the origin along X. Modes not listed leave the list empty and
                // return false.
                case OsnapMode.Node:
                    osnapPoints.Add(ucsOrigin);
                    if (HasDirection)
                    {
                        double length = GetLength();
                        var pnt = ucsOrigin + Direction * length * DbEntity.Scale;
                        osnapPoints.Add(pnt);
                    }
                    break;
            }

            return (osnapPoints.Count > 0);
        }

        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {
            // The placer drives interactive placement; a negative hresult is a failure or cancel,
            // and the half-placed entity is erased.
            OnPlaceStart();
            McConnectorPlacer cmd = new McConnectorPlacer(this);

            hresult hRes = cmd.PlaceObject(lInsertType);
            if ((int)hRes < 0)
            {
                DbEntity.Erase();
                return hRes;
            }

            // A placed connector is registered with the active physical manager and queued for
            // marker rebuild.
            Main.NetSwitcher.ActiveManager.MgrPhys.AddObject(this);
            Main.Objects4RebuildMarkers.Add(ID);

            return hresult.s_Ok;
        }

        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lInsertType)
        {
            // Editing opens the template form for this one object; a failed init or a dialog
            // closed without OK both return s_False.
            UniversalObjectTemplateForm cmdTTF = new UniversalObjectTemplateForm();
            if (!cmdTTF.InitTask(UniversalObjectTemplateForm.TaskModes.EditObjects, new McObjectId[] { ID }))
                return hresult.s_False;
            var qRes = cmdTTF.ShowDialog(McContext.MainWindow());
            if (qRes != Q.OK)
                return hresult.s_False;

            return hresult.s_Ok;
        }

        public override void OnPersistentReactor(McDbObject ent, bool Erased)
        {
            if (ent == null) return;
            // Reacts only to the object referenced by m_geomParam; other notifications, and a null
            // one, are ignored.
            if (ent.ID == m_geomParam.ID)
            {
                McDbEntity parentEntity = m_geomParam.ID.GetObject().Cast<McDbEntity>();
                if (parentEntity == null)
                    return; // интересующий нас объект в файле не найден (или мы его не смогли приделать)

                bool bParamChanged = false;     // следует учитывать, мы не обновляем состояния объекта, получаем аргумент уже обновленным
                long dParamData = m_geomParam.Data;
                // GetPointAtParam receives Data 1 so that it computes the projected point. The old
                // mode value is restored straight after, because the direction logic below reads
                // it.
                bool bNeedsRestoreParam = m_geomParam.Data != 1L;
                if (bNeedsRestoreParam) // говорим построителю надо высчитывать координаты проекции коннектора
                    m_geomParam.Data = 1;
                Point3d insPnt = parentEntity.GetPointAtParam(m_geomParam);
                if (bNeedsRestoreParam) // возвращаем как было... Чтобы переиндексация работала нормально.
                    m_geomParam.Data = dParamData;
                // A 0.001 tolerance filters out noise; writing through the ucsOrigin property
                // dirties the object and sets the net flag.
                if (!ucsOrigin.IsEqualTo(insPnt, 0.001))
                {
                    ucsOrigin = insPnt;
                    bParamChanged = true;
                }

                // The stored Data value chooses how the direction follows the parent geometry.
                Main.GeomDirectionModes mode = (Main.GeomDirectionModes)m_geomParam.Data;
                Vector3d dir = Main.GetGeomParamDirection(m_geomParam.GetGeometry(), insPnt, mode);
                if (mode == Main.GeomDirectionModes.Assoc)
                {
                    // определяем его выравнивание по предыдущему состоянию
                    if (parentEntity.Entity is McEquipmentObj2 obj)
                    {
                        // In associative mode with an equipment parent, the direction comes from
                        // that equipment's frame: its X axis turned by AssocFreeXAngle about its
                        // Z.
                        Vector3d axZ = obj.ucsX.CrossProduct(obj.ucsY);
                        Vector3d vThisObject = obj.ucsX.RotateBy(AssocFreeXAngle, axZ);
                        // A non-zero normal angle tilts that vector out of the equipment plane,
                        // rotating it about the normal of the plane through the origin, the vector
                        // and the equipment Z.
                        if (Util.FNE(0, AssocFreeNormalAngle))
                        {
                            Plane3d plane = new Plane3d(this.ucsOrigin, this.ucsOrigin + vThisObject,
                                this.ucsOrigin + axZ);
                            vThisObject = vThisObject.RotateBy(AssocFreeNormalAngle, plane.Normal);
                        }
                        dir = vThisObject;
                    }
                }

                // выравнивание по трассе
                if (parentEntity.Entity is McTraceObj2)
                {
                    // Against a trace parent only the two parallel modes act; in other modes the
                    // computed dir is not applied.
                    if (Main.GeomDirectionModes.Parallel_Forward == mode ||
                        Main.GeomDirectionModes.Parallel_Backward == mode)
                    {
                        McTraceObj2 obj = parentEntity.Entity as McTraceObj2;
                        Vector3d direction = Vector3d.Identity;
                        // X follows the trace tangent at the projected point and Y a perpendicular
                        // to it; backward mode flips both, which keeps Z as it was.
                        if (obj.Trace.GetFirstDeriv(insPnt, ref direction))
                        {
                            // ортогональный к касательной 
                            Vector3d dirOrtoh = direction.GetPerpendicularVector();

                            if (Main.GeomDirectionModes.Parallel_Backward == mode)
                            {
                                direction = -direction;
                                dirOrtoh = -dirOrtoh;
                            }

                            // позиция коннектора определяется
                            // наклоном определяем позицию оси Х коннектора
                            ucsX = direction.GetNormal();
                            ucsY = dirOrtoh.GetNormal();
                        }
                        UpdateAttachTracePosition(obj);
                        // Marked changed even when no tangent was found, since
                        // UpdateAttachTracePosition has already run.
                        bParamChanged = true;
                    }
                }
                else if (HasDirection)
                {
                    // Otherwise X is aimed along the computed direction only if it differs and is
                    // not zero. Y is rebuilt as X turned 90° about the old Z, keeping the
                    // connector's plane.
                    if (!Direction.IsEqualTo(dir, Main.tol) && !dir.IsZeroLength(Main.tol))
                    {
                        Vector3d AxisZ = ucsX.CrossProduct(ucsY);
                        ucsX = dir.GetNormal();
                        ucsY = ucsX.RotateBy(Util.A2R(90), AxisZ);
                        bParamChanged = true;
                    }
                }

                // Update is called only when origin or axes changed, so notifications that leave
                // the connector as it was cause no redraw.
                if (bParamChanged)
                    DbEntity.Update(); // объект изменить возможность может
            }
        }

        public override HashSet<string> GetUntemplatedProperties()
        {
            HashSet<string> propnamesMustVisible = new HashSet<string>();
            // The base set, possibly null, is copied and extended with the coordinate system and
            // trace attachment properties.
            var propnames = base.GetUntemplatedProperties();
            if (propnames != null)
            {
                foreach (string s in propnames)
                {
                    propnamesMustVisible.Add(s);
                }
            }

            propnamesMustVisible.Add("ucsOrigin");
            propnamesMustVisible.Add("ucsX");
            propnamesMustVisible.Add("ucsY");
            propnamesMustVisible.Add("AttachToTrace");

            return propnamesMustVisible;
        }

        /// <summary>
        /// Получить объекты взаимодействующие через объект.
        /// Эти объекты считаем зависящими друг от друга.
        /// </summary>
        /// <returns>Набор зависимых объектов.</returns>
        public override HashSet<McDynPropObject2> GetInteractObjects()
        {
            HashSet<McDynPropObject2> stDepend = base.GetInteractObjects();
            // The bound parent object is treated as dependent on this one whenever the ID resolves
            // to a dynamic property object.
            if (!m_geomParam.ID.IsNull)
            {
                McDynPropObject2 parentEntity = m_geomParam.ID.GetObject() as McDynPropObject2;
                if (parentEntity != null)
                    stDepend.Add(parentEntity);
            }
            return stDepend;
        }

        public string getDataString()
        {
            // Format is "<version>;<base64>", for example "1;" followed by the base64 serialized
            // object.
            System.Text.StringBuilder sData = new System.Text.StringBuilder();
            sData.Append(version().ToString(McContext.GetCulture()));
            sData.Append(";");
            string s = SerializeToBase64String();
            sData.Append(s);
            return sData.ToString();
        }

        public bool setDataString(string sData)
        {
            string sV = version().ToString(McContext.GetCulture()) + ";";
            // Text with a different version prefix, or text that does not deserialize to a
            // connector, is rejected with false.
            if (sData.StartsWith(sV))
            {
                if (DeserializeNewFromBase64String(sData.Substring(sV.Length)) is McConnectorObj2 obj)
                {
                    // The parsed copy's state is moved into this instance by serializing it into a
                    // fresh info and deserializing that info here, reusing the normal load path.
                    McSerializationInfo info = new McSerializationInfo(typeof(McConnectorObj2), null);
                    obj.OnMcSerialization(info);
                    OnMcDeserialization(info);
                    return true;
                }
            }

            return false;
        }

        public ICollection<Point3d> getPoints()
        {
            // Two points: the origin and one unit along X when ucsX is normalized.
            return new List<Point3d> { m_ucsOrigin, m_ucsOrigin + m_ucsX };
        }

        public bool setPoints(ICollection<Point3d> points)
        {
            if (points == null)
                return false;
            // At least two points are required, and the first two must differ by more than
            // Main.tol; more points are ignored.
            if (2 > points.Count)
                return false;

            var AxisX = points.ElementAt(1) - points.ElementAt(0);
            if (AxisX.IsZeroLength(Main.tol))
                return false;

            TryModify();
            m_ucsOrigin = points.ElementAt(0);
            // The old Z axis is captured before X is replaced, so Y can be rebuilt in the same
            // plane.
            var AxisZ = m_ucsX.CrossProduct(m_ucsY);
            
            m_ucsX = AxisX.GetNormal();
            // Example: old X (1,0,0), old Y (0,1,0), points (0,0,0) and (0,3,0). Then X becomes
            // (0,1,0) and Y, X turned 90° about Z, becomes (-1,0,0).
            m_ucsY = m_ucsX.RotateBy(Util.A2R(90), AxisZ);

            return true;
        }

        public ICollection<string> getVariables()
        {
            // The connector exposes no variables, and setVariables rejects all input.
            return new List<string>();
        }

        public bool setVariables(ICollection<string> vars)
        {
            return false;
        }
        
        /// <summary>
        /// Text format version used as the prefix by getDataString and setDataString, separate from
        /// the serialization major and minor.
        /// </summary>
        public ushort version()
        {
            return 1;
        }

        public bool checkVersion(ushort ver)
        {
            // Only version 1 is accepted.
            if (1 != ver)
                return false;

            return true;
        }
        #endregion
    }
}
