using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.PropertyData;
using Pelvira.NativeLineTypes;
using System;
using System.Collections.Generic;
using McConnection.Properties;

namespace McConnection
{
    /// <summary>
    /// Drives interactive drawing of a trace through a CustomJig. Mouse moves bind the start or end
    /// to equipment, connectors or other traces. Clicks fix the start and then append vertices.
    /// FinalizePlaceObject then drops duplicate vertices and attaches the bound ends to their
    /// objects.
    /// </summary>
    public class McTraceCustomPlacer : IDisposable
    {
        /// <summary>
        /// The trace whose Trace polyline the jig edits; both mouse handlers return early when it
        /// is null.
        /// </summary>
        public McTraceObj2 m_object; // Объект в процессе создания
        public Point3d m_ptStart;            // Начало
        public Point3d m_ptEnd;              // Конец
        public Vector3d m_vStart;            // Направление в начале
        public Vector3d m_vEnd;              // и против направления в конце.
        /// <summary>
        /// A non-null ID means the start is bound to an object; the first click is accepted only in
        /// that state, and FinalizePlaceObject attaches to it.
        /// </summary>
        public McGeomParam m_paramStart;     // Параметры сплайна в начальной точке, для привязки
        public McGeomParam m_paramEnd;       // Параметры сплайна в конечной точке


        /// <summary>
        /// Raises the mouse events handled below; setting its StopJig from a click ends the
        /// placement.
        /// </summary>
        public Pelvira.NativeLineTypes.CustomJig m_jig;
        /// <summary>
        /// Stays true until a click fixes the start; OnJigMouseMove chooses its branch from the
        /// trace's point count, not from this flag.
        /// </summary>
        protected bool m_bFirstClick;

        public McTraceCustomPlacer(McTraceObj2 obj)
        {
            m_object = obj;
            m_vStart = new Vector3d(0, 0, 0);
            m_vEnd = new Vector3d(0, 0, 0);
            m_ptStart = new Point3d(0, 0, 0);
            m_ptEnd = new Point3d(0, 0, 0);
            m_paramStart = new McGeomParam();
            m_paramEnd = new McGeomParam();
            // Настраиваем джиг
            m_jig = new CustomJig();
            // Both handlers share the fields above, so their order of events defines the placement
            // state.
            m_jig.MouseMove += new EventHandler<InputEventArgs>(OnJigMouseMove);
            m_jig.MouseClick += new EventHandler<InputEventArgs>(OnJigMouseClick);

            // Типы объектов, к которым возможно смещение узла       
            m_jig.OffsetTypes = new List<Guid>();
            // The offset list holds five type IDs: other traces, polylines, area, contour and long
            // objects.
            m_jig.OffsetTypes.Add(McTraceObj2.TypeID);
            m_jig.OffsetTypes.Add(ObjectTypes.McPolyline);
            m_jig.OffsetTypes.Add(ObjectTypes.McAreaEntity);
            m_jig.OffsetTypes.Add(ObjectTypes.McContourEntity);
            m_jig.OffsetTypes.Add(ObjectTypes.McNativeLongObject);
            // Выводим приглашение при задаче следующей точки
            m_jig.OffsetPrompt = Resources.IDS_TRACE_OFFSET_PROMPT;

            // Настраиваем Property инспектор
            InputJig.PropertyInpector.SetSource(m_object);
            // The inspector shows the trace being placed while the jig runs.
            InputJig.PropertyInpector.UpdateProperties();

            m_jig.For3d = true;  // Ввод из 3d пространства
            // The next click with a bound start fixes the start of the trace.
            m_bFirstClick = true;
        }

        public void Dispose()
        {
            // DocPainter is shared through Main; the mouse handler checks it for null before
            // drawing hints.
            Main.DocPainter = null;
            m_jig.Dispose();
            m_jig = null;
        }

        // Идем за мышкой
        void OnJigMouseMove(object sender, InputEventArgs args)
        {
            // The object directly under the cursor wins; the snapped object is used only when
            // there is none.
            McObjectId objId = McObjectId.Null;
            objId = args.ObjectId;
            if (objId.IsNull)
            {
                if (!(args.SnapedObjectId.IsNull))
                {
                    objId = args.SnapedObjectId;
                }
            }
            if (m_object == null)
            {
                return;
            }
            // Отображение подсказки начала/конца разводки
            if (Main.DocPainter != null)
            {
                // Clears the previous frame's start/end markers so only the current position is
                // drawn.
                Main.DocPainter.RemoveAll();
            }
            // With zero points the start is still being chosen; with two or more the last point
            // follows the cursor; with exactly one neither branch runs.
            Polyline3d trace = m_object.Trace;
            if (trace.Points.Count == 0)
            {
                // Подсветка начала разводки
                if (m_paramStart.ID != args.ObjectId)
                {
                    // This compares against args.ObjectId, not objId. With only a snapped object
                    // under the cursor, the old binding is purged here and rebuilt below.
                    Main.HighlightObject(m_paramStart.ID, false);
                    m_paramStart.Purge();
                }
                if (!objId.IsNull)
                {
                    // Cleared for an equipment connector, so the start binds to the connector but
                    // the entity is not highlighted.
                    bool bConnect = true;
                    McEntity ent = objId.GetObject() as McEntity;
                    if (ent is McEquipmentObj2) // Узел
                    {
                        McEquipmentObj2 equip = ent as McEquipmentObj2;
                        // Prefers a connector of the equipment near the cursor; the equipment
                        // itself is used only if no connector is found and the connection is
                        // allowed.
                        McConnectorObj2 conn = equip.GetNearestConnector(args.Point, m_object);
                        if (conn != null)
                        {
                            m_ptStart = conn.ucsOrigin;
                            m_vStart = conn.Direction.GetNormal();
                            m_paramStart.ID = conn.ID;
                            bConnect = false;
                        }
                        // Подключение к узлу
                        else if (McDynPropObject2.IsEnableConnectionTo(m_object, equip))
                        {
                            m_ptStart = equip.ucsOrigin;
                            m_vStart = Vector3d.Identity;
                            m_paramStart.ID = objId;
                        }
                    }
                    else if (ent is McConnectorObj2) // Коннектор
                    {
                        // Подключение к коннектору
                        McConnectorObj2 conn = ent as McConnectorObj2;
                        if (McDynPropObject2.IsEnableConnectionTo(m_object, conn))
                        {
                            m_ptStart = conn.ucsOrigin;
                            m_vStart = conn.Direction.GetNormal();
                            m_paramStart.ID = objId;
                        }
                    }
                    else if (ent is McTraceObj2 )// Разводка
                    {
                        McTraceObj2 trace1 = ent as McTraceObj2;
                        // Проверка на совместимость с типом линии
                        if (trace1.TemplateUId != m_object.TemplateUId)
                            bConnect = false;
                        // Projects the cursor onto the other trace and binds at that parameter.
                        m_ptStart = trace1.Trace.ClosestPointTo(args.Point);
                        m_vStart = Vector3d.Identity;
                        // A null parameter or an incompatible template purges the binding, leaving
                        // the start free at the cursor below.
                        McGeomParam param = trace1.DbEntity.GetParamAtPoint(m_ptStart);
                        if (param != null && bConnect)
                        {
                            // The returned parameter object replaces m_paramStart and then gets
                            // the trace's ID.
                            m_paramStart = param;
                            m_paramStart.ID = objId;
                        }
                        else
                        {
                            m_paramStart.Purge();
                        }
                    }
                    else
                    {
                        m_paramStart.Purge();
                    }
                    // Only a bound, connectable target is highlighted.
                    if (!m_paramStart.ID.IsNull && bConnect)
                        Main.HighlightObject(ent.DbEntity, true);
                }
                // Если не на объекте, или к неподходящему объекту
                if (m_paramStart.ID.IsNull)
                {
                    // Unbound: the start follows the cursor.
                    m_ptStart = args.Point;
                    m_vStart = Vector3d.Identity;
                }
                // Обычное перемещение
                if (!m_paramStart.ID.IsNull)
                {
                    // The start marker is drawn only when the start is bound to an object.
                    Main.DrawStartPlace(Main.DocPainter, m_ptStart, m_vStart);
                }
            }
            // 2 и более точки, подведение к концу разводки
            else if (trace.Points.Count >= 2)
            {
                // Если разводка имеет только 2 точки и минимальный угол менее 90 градусов то формируем
                // разводку перпендикулярно строительной оси
                if (trace.Points.Count == 2 && !m_vStart.IsZeroLength())
                {
                    // Example: start (0,0,0), direction (1,0,0), cursor (5,3,0). The projection is
                    // (5,0,0), so vDist is (5,0,0) and codirectional. The last point becomes
                    // (5,0,0), keeping the first leg on the connector axis.
                    Line3d l = new Line3d(m_ptStart, m_ptStart + m_vStart);
                    Vector3d vDist = l.ClosestPointTo(args.Point) - m_ptStart;

                    if (vDist.IsCodirectionalTo(m_vStart, Main.tol) &&
                        !vDist.IsZeroLength(Main.tol))
                    {
                        trace.Points[trace.Points.Count - 1] = l.ClosestPointTo(args.Point);
                    }
                    else
                    {
                        // Example: cursor (-2,3,0) gives vDist (-2,0,0), pointing backwards. The
                        // point is held one direction-length ahead of the start, at (1,0,0).
                        trace.Points[trace.Points.Count - 1] = m_ptStart + m_vStart;
                    }
                }
                else
                {
                    // Any later leg, or a zero-length start direction, lets the moving point
                    // follow the cursor freely.
                    trace.Points[trace.Points.Count - 1] = args.Point;
                }
                // Подсветка  конца разводки
                if (m_paramEnd.ID != objId)
                {
                    // The target changed, so the old end highlight and binding are dropped and the
                    // end falls back to the cursor.
                    Main.HighlightObject(m_paramEnd.ID, false);
                    m_paramEnd.Purge();
                    m_ptEnd = args.Point;
                    m_vEnd = Vector3d.Identity;
                }
                // Если относится к объекту
                if (!objId.IsNull)
                {
                    bool bConnect = true;
                    McEntity ent = objId.GetObject() as McEntity;
                    if (ent is McEquipmentObj2) // Узел
                    {
                        McEquipmentObj2 equip = ent as McEquipmentObj2;
                        McConnectorObj2 conn = equip.GetNearestConnector(args.Point, m_object);
                        if (conn != null)
                        {
                            m_ptEnd = conn.ucsOrigin;
                            // Negated so m_vEnd points against the connector; the marker below
                            // negates it again to show the connector's own direction.
                            m_vEnd = -conn.Direction.GetNormal();
                            m_paramEnd.ID = conn.ID;
                            bConnect = false;
                        }
                        // Подключение к узлу
                        else if (McDynPropObject2.IsEnableConnectionTo(m_object, equip))
                        {
                            m_ptEnd = equip.ucsOrigin;
                            m_vEnd = Vector3d.Identity;
                            m_paramEnd.ID = objId;
                        }
                    }
                    else if (ent is McConnectorObj2)  // Коннектор
                    {
                        // Подключение к коннектору
                        McConnectorObj2 conn = ent as McConnectorObj2;
                        if (McDynPropObject2.IsEnableConnectionTo(m_object, conn))
                        {
                            m_ptEnd = conn.ucsOrigin;
                            m_vEnd = -conn.Direction.GetNormal();
                            m_paramEnd.ID = objId;
                        }
                    }
                    else if (ent is McTraceObj2)  // Разводка
                    {
                        McTraceObj2 trace1 = ent as McTraceObj2;
                        // Проверка на совместимость с типом линии
                        if ((ent as McTraceObj2).TemplateUId != m_object.TemplateUId)
                            bConnect = false;
                        // This projects onto trace1, and the parameter is then looked up on
                        // trace1's entity.
                        m_ptEnd = trace1.Trace.ClosestPointTo(args.Point);
                        m_vEnd = Vector3d.Identity;
                        // Unlike the start path, the ID is not set here; the returned parameter
                        // object is used as it is.
                        McGeomParam param = trace1.DbEntity.GetParamAtPoint(m_ptEnd);
                        if (param != null && bConnect)
                        {
                            m_paramEnd = param;
                        }
                        else
                        {
                            m_paramEnd.Purge();
                        }
                    }
                    // When bound and connectable, the moving vertex jumps onto the binding point
                    // instead of the cursor.
                    if (!m_paramEnd.ID.IsNull && bConnect)
                    {
                        trace.Points[trace.Points.Count - 1] = m_ptEnd;
                        Main.HighlightObject(ent.DbEntity, true);
                    }
                    if (!m_paramEnd.ID.IsNull)
                    {
                        // The end marker is drawn even when bConnect is false, e.g. for an
                        // equipment connector.
                        Main.DrawStartPlace(Main.DocPainter, m_ptEnd, -m_vEnd);
                    }
                }
                else
                {
                    // Nothing under the cursor, so the end is unbound.
                    m_paramEnd.Purge();
                }
                // The edited polyline is written back only if the object can be opened for
                // modification.
                if (m_object.TryModify())
                {
                    m_object.Trace = trace;
                    m_object.DbEntity.Update();
                }
            }
            if (Main.DocPainter != null)
            {
                // Flushes markers drawn during this move.
                Main.DocPainter.Update();
            }
        }

        private void OnJigMouseClick(object sender, InputEventArgs args)
        {
            // Same pick rule as the move handler: direct object first, snapped object second.
            McObjectId objId = McObjectId.Null;
            objId = args.ObjectId;
            if (objId.IsNull)
            {
                if (!(args.SnapedObjectId.IsNull))
                {
                    objId = args.SnapedObjectId;
                }
            }
            if (m_object == null)
            {
                return;
            }
            // A click with no object under the cursor does nothing, so both the start and each
            // further vertex must be picked on an object.
            if (!objId.IsNull)
            {
                // Первая точка, указать начало
                if (!m_paramStart.ID.IsNull && m_bFirstClick)
                {
                    // Если основан на типе линии, то копируем дин. настройки
                    m_object.UpdateRelationPropertiesFrom(m_paramStart.ID.GetObject() as McDynPropObject2);

                    // Cleared before writing the trace, so later clicks go to the end branch even
                    // if TryModify fails.
                    m_bFirstClick = false;
                    if (m_object.TryModify())
                    {
                        // Two equal vertices: the first is the fixed start, the second is the
                        // moving point that OnJigMouseMove rewrites.
                        Polyline3d trace = new Polyline3d();
                        trace.Vertices.AddVertex(m_ptStart);
                        trace.Vertices.AddVertex(m_ptStart);
                        m_object.Trace = trace;
                        m_object.DbEntity.Update();
                    }
                    Main.HighlightObject(m_paramStart.ID, false);
                    // Returns so the same click is not also handled as an end pick.
                    return;
                }
            }
            // Указать конец
            if (!objId.IsNull)
            {
                // An end click counts only when the move handler bound the end to an object.
                if (!m_paramEnd.ID.IsNull)
                {
                    // Если основан на типе линии, то копируем дин. настройки
                    McDynPropObject2 from = m_paramEnd.ID.GetObject() as McDynPropObject2;
                    if (from != null)
                    {
                        // из объекта на который указываем, в создаваемый объект
                        m_object.UpdateRelationPropertiesFrom(from);
                    }
                    // Duplicating the last point freezes the current end as a vertex and appends a
                    // new moving point.
                    Polyline3d m_trace = m_object.Trace;
                    if (m_object.TryModify())
                    {
                        // Добавляем вершину
                        m_trace.Vertices.AddVertex(m_trace.Points[m_trace.Points.Count - 1]);
                        m_object.Trace = m_trace;
                        m_object.DbEntity.Update();
                    }
                    // проверка на совместимость с типом линии
                    McTraceObj2 m_trace1 = objId.GetObject() as McTraceObj2;
                    if (m_trace1 != null)
                    {
                        // On a trace, the jig stops only when the templates match; any other bound
                        // object stops it. The duplicate vertex just added is removed in
                        // FinalizePlaceObject.
                        m_jig.StopJig = (m_object.TemplateUId == m_trace1.TemplateUId);
                    }
                    else
                    {
                        m_jig.StopJig = true;
                    }
                }
            }
        }

        /// <summary>
        /// Call after the jig ends. The flags choose which bound ends get reactors and attach
        /// parameters, and every shown path returns s_Ok.
        /// </summary>
        public hresult FinalizePlaceObject(bool bEnableAttachStart, bool bEnableAttachEnd = true)
        {
            // Сброс подсвечивания
            if (!m_paramEnd.ID.IsNull)
            {
                // Undoes the end highlight drawn during the last move.
                Main.HighlightObject(m_paramEnd.ID, false);
            }

            // Если была подсветка - проверка . Убираем слишком короткие сегменты
            Polyline3d trace = m_object.Trace;
            // The vertex list is read once, before any removal.
            var list = trace.Vertices.GetVertices();
            int oldCount = trace.Vertices.Count;
            
            // Iterates backwards so a removal never shifts vertices not yet checked. Example:
            // A,B,B,C — at i=2, B equals B and is removed, leaving A,B,C.
            for (int i = oldCount - 1; i > 0; i--)
            {
                if (list[i].Point.IsEqualTo(list[i - 1].Point, Main.tol))
                    trace.Vertices.RemoveVertexAt((uint)i);
            }
            int newCount = trace.Vertices.Count;
            // The trace is written back only when vertices were removed.
            if (oldCount != newCount)
            {
                m_object.Trace = trace;
            }

            // Привязываем к объектам
            if (bEnableAttachStart)
            {
                // Назначаем параметры привязки в начале разводки
                if (!m_paramStart.ID.IsNull)
                {
                    McEntity objAttach = m_paramStart.ID.GetObject() as McEntity;
                    if (objAttach != null)
                    {
                        // Opens the attached object before the reactor is added to its entity.
                        objAttach.TryModify();
                        // Потомок устанавливается на родителя
                        objAttach.DbEntity.AddReactor(m_object.ID, true);
                        // Устанавливаем параметр подключения
                        m_object.ParamStart = m_paramStart;

                        // -1 is the sentinel for "not computed". Math.Sign of zero is 0, so a
                        // computed distance or angle of zero is still stored.
                        double attDist = -1, attAngle = -1;
                        // Adds distance and angle only when attaching to another trace.
                        if (CalcSpecialAttachParametersToTrace(objAttach, m_paramStart, true, ref attDist, ref attAngle))
                        {
                            if (Math.Sign(attDist) > -1)
                                m_object.AttachDistanceStart = attDist;
                            if (Math.Sign(attAngle) > -1)
                                m_object.AttachAngleStart = attAngle;
                        }
                    }
                }
            }
            if (bEnableAttachEnd)
            {
                // Назначаем параметры привязки в конце разводки
                if (!m_paramEnd.ID.IsNull)
                {
                    // Same steps as for the start, using the end binding and the end attach
                    // properties.
                    McEntity objAttach = m_paramEnd.ID.GetObject() as McEntity;
                    if (objAttach != null)
                    {
                        // Opens the end object before the reactor is added.
                        objAttach.TryModify();
                        // Потомок устанавливается на родителя
                        objAttach.DbEntity.AddReactor(m_object.ID, true);
                        // Устанавливаем параметр подключения
                        m_object.ParamEnd = m_paramEnd;

                        double attDist = -1, attAngle = -1;
                        // The false flag makes the calculation use the end of this trace.
                        if (CalcSpecialAttachParametersToTrace(objAttach, m_paramEnd, false, ref attDist, ref attAngle))
                        {
                            if (Math.Sign(attDist) > -1)
                                m_object.AttachDistanceEnd = attDist;
                            if (Math.Sign(attAngle) > -1)
                                m_object.AttachAngleEnd = attAngle;
                        }
                    }
                }
            }
            // Refreshes objects after reactors and attach parameters change.
            McObjectManager.UpdateAll();
            return hresult.s_Ok;
        }

        /// <summary>
        /// Returns false unless objAttach is a trace, the derivative of this trace is found and the
        /// segment exists. The distance is filled once a segment is found, the angle only for
        /// perpendicular legs, and paramAttach.Param may be changed.
        /// </summary>
        public bool CalcSpecialAttachParametersToTrace(McEntity objAttach, McGeomParam paramAttach, bool bStartAttach, ref double rAttachDistance, ref double rAttachAngle)
        {
            // Other object types get no special parameters, and the caller keeps its -1 sentinels.
            McTraceObj2 objTraceAttachTo = objAttach as McTraceObj2;
            if (objTraceAttachTo == null)
                return false;



            // задаем смещение для обсчета звена
            double offset = 0.0001;
            
            // задаем длину трассы
            Polyline3d trace = m_object.Trace;
            // The offset keeps the sample just inside the trace. Example: length 10 gives 0.0001
            // for the start and 9.9999 for the end.
            double totalLen = trace.Length;

            // определяем координату подключаемого параметра
            double position = bStartAttach ? offset : totalLen - offset;

            // вычисляем вектор производной (направление) 
            var vecStart = new Vector3d();
            // The tangent direction of this trace near the attached end, compared below with the
            // target segment.
            if (!trace.GetFirstDeriv(position, ref vecStart))
                return false;

            // Запросим сегмент
            Polyline3d trace1 = objTraceAttachTo.Trace;
            // The integer part selects the segment and the fraction is the position inside it.
            // Example: Param 2.25 gives segment 2 and fraction 0.25.
            int iter = (int)paramAttach.Param;
            double param = paramAttach.Param - iter;

            bool bEqualSign = true;

            // изменения для коннекторов
            while (true)
            {
                // A missing segment for the index aborts with false.
                var segment = trace1.Segments.GetSegAt((uint) iter, true);

                // На всякий случай, не должно быть
                if (null == segment)
                {
                    return false;
                }

                // Длина до участка до параметра
                var interval = segment.GetInterval();
                double start = 0;
                double end = 0;
                interval.GetBounds(ref start, ref end);
                double fullSegmentLen = segment.Length(start, end);

                // Example: an 8-unit segment with fraction 0.25 gives an attach distance of 2.
                rAttachDistance = fullSegmentLen * param;

                // в конечной точке касательная
                var attVector = new List<Vector3d>();
                // Converts the distance back to a segment parameter and evaluates there; the first
                // returned vector is compared with this trace's direction.
                double paramAtDist = segment.ParamAtLength(0, rAttachDistance, true);
                segment.EvalPoint(paramAtDist, 1, ref attVector);

                // определяем производную сегмента, по параметру
                if (attVector.Count < 1)
                    break;

                // Only the first vector returned by EvalPoint is used.
                Vector3d attSegment = attVector[0];

                // Перпендикулярность вектора
                if (attSegment.IsPerpendicularTo(vecStart, Main.tol))
                {
                    // The signed angle is measured about the cross product of both vectors.
                    rAttachAngle = attSegment.GetAngleTo(vecStart, attSegment.CrossProduct(vecStart));
                    // Still on the original segment, so the parameter is kept. After a step back,
                    // the parameter is moved to iter + LargeRelativeParam on the previous segment.
                    if (bEqualSign)
                        break;
                    // на ребро узла мы нарвались бы
                    paramAttach.Param = iter + McTraceObj2.LargeRelativeParam;
                    break;
                }
                // определяем коллинеарность, если так, то меняем параметр подключения, ближе к началу
                if (!attSegment.IsParallelTo(vecStart, Main.tol))
                    break;

                // На то же звено, надо выбрать знак
                if (Util.FEQ(param, 0, 0.0001) && iter > 0 && bEqualSign)
                {
                    // A parallel attach at a segment's start (fraction near 0) retries once at the
                    // end of the previous segment; the cleared flag prevents a second step.
                    bEqualSign = false;
                    iter--;
                    param = 1;
                    continue;
                }
                // Parallel but no step back is possible, so the current distance is kept.
                break;
            }
            
            // Reached with the distance set from the last segment examined.
            return true;
        }
    }
}
