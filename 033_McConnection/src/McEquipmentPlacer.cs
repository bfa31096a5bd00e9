using System;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;

#if _MC_V20_

using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Symbols;

#else
#endif

namespace McConnection
{
    /// <summary>
    /// Вспомогательный класс для размещения оборудования (для использования из команды).
    /// </summary>
    public class McEquipmentPlacer
    {
        private enum Steps { getStartPoint, getDirection };

        /// <summary>
        /// Идентификатор команды вызова редактирования объекта
        /// </summary>
        private const int OutletCommandId = 100;

        private McEquipmentObj2 m_object;
        private Steps m_step;

        /// <summary>
        /// Указатель драга
        /// </summary>
        private InputJig m_jig;

        /// <summary>
        /// Флаг фиксации направления
        /// </summary>
        private bool m_dirOk;

        /// <summary>
        /// Описывает остановку создания драга командой через параметры
        /// </summary>
        private bool m_bStopByCommand;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="obj">Объект оборудования</param>
        public McEquipmentPlacer(McEquipmentObj2 obj)
        {
            m_object = obj;
            m_step = Steps.getStartPoint;
            m_jig = null;
            m_dirOk = false;
            m_bStopByCommand = false;
        }

        /// <summary>
        /// Событие драга определяет положение и ориентацию объекта
        /// в текущей точке 3D-пространства
        /// </summary>
        /// <param name="sender">Объект отсылающий событие драга</param>
        /// <param name="args">аргументы события перемещения курсора мыши в драге</param>
        private void OnJigMouseMove(object sender, InputEventArgs args)
        {
            // определяем объект под курсором для визуализации его габаритов
            McObjectId objId;
            objId = args.ObjectId;
            if (objId.IsNull)
            {
                if (!args.SnapedObjectId.IsNull)
                    objId = args.SnapedObjectId;
            }

            if (Steps.getStartPoint == m_step)
            {
                //Если параметр поменялся
                if (m_object.Param.ID != objId)
                {
                    Main.HighlightObject(m_object.Param.ID, false);
                    m_object.Param.Purge();
                }

                m_object.TryModify();

                // Обновляем позицию точки вставки оборудования
                m_object.ucsOrigin = args.Point;

                // Установка видимости объекта
                if (0 == m_object.DbEntity.Visibility)
                    m_object.DbEntity.Visibility = 1;

                McTraceObj2 traceFind = null;
                Polyline3d pl3d = null;
                bool findTracePoint = true;
                if (!objId.IsNull)
                {
                    McDbEntity pEnt = Main.Id2DbEnity(objId);
                    if (null != pEnt)
                    {
                        m_object.Param.Purge();

                        if (!m_object.Param.ID.IsNull)
                            pEnt.Highlight(true, Main.ColorHL);

                        if (pEnt.Entity is McTraceObj2)
                        {
                            traceFind = pEnt.Entity as McTraceObj2;
                            pl3d = traceFind.Trace;

                            if (McDynPropObject2.IsEnableConnectionTo(m_object, traceFind))
                            {
                                findTracePoint = true;
                                McGeomParam pPnt = traceFind.OnGetParamAtPoint(pl3d.ClosestPointTo(m_object.ucsOrigin));
                                if (null != pPnt)
                                {
                                    m_object.Param = pPnt;
                                }
                            }
                        }
                    }
                }

                m_dirOk = false;

                // Присваиваем Data == 1 что соответствует DirOnLine_X
                m_object.Param.Data = 1;

                // получим текущую оболочку
                if (!m_object.Param.ID.IsNull || ((!objId.IsNull) && null != args.Geometry))
                {
                    EntityGeometry pGeom = m_object.Param.GetGeometry();

                    // можно определить направление
                    if (null == pGeom || EntityGeomType.Geometry_Null == pGeom.GeometryType)
                    {
                        pGeom = args.Geometry;
                        m_dirOk = true;
                    }

                    Vector3d dir = Main.GetGeomParamDirection(pGeom, m_object.ucsOrigin, (Main.GeomDirectionModes)m_object.Param.Data);

                    Vector3d norm = Vector3d.Identity;

                    // определяем нормаль
                    if (null != pl3d)
                    {
                        Point3d pnt = pl3d.ClosestPointTo(args.RawPoint);
                        norm = args.RawPoint - new Line3d(pnt, dir).ClosestPointTo(args.RawPoint);
                    }
                    else
                    {
                        norm = args.RawPoint - new Line3d(args.Point, dir).ClosestPointTo(args.RawPoint);
                    }

                    if ((!dir.IsZeroLength(Main.tol)) && (!norm.IsZeroLength(Main.tol)))
                    {
                        Vector3d normN = norm.GetNormal();
                        Vector3d dirN = dir.GetNormal();

                        Vector3d cross = dirN.CrossProduct(normN);

                        // учитываем разность поворотов объекта (относительно глобальной ПСК) и координатных осей
                        double angOYtoNorm = m_object.ucsY.GetAngleTo(normN, cross);
                        double angOXtoDir = m_object.ucsX.GetAngleTo(dirN, cross);

                        double fAngle = Math.Abs(angOYtoNorm - angOXtoDir);
                        if (Pelvira.Util.FEQ(fAngle, Math.PI, 0.0001))
                        {
                            m_object.Param.Data = 2;
                            dirN = -dirN;
                        }

                        // переопределяем оси вычисленной ПДСК
                        m_object.ucsX = dirN;
                        m_object.ucsY = normN;

                        if (findTracePoint)
                        {
                            m_object.UpdateAttachTracePosition(traceFind);
                        }
                    }
                }
            }
            else if (Steps.getDirection == m_step)
            {
                Vector3d dir = (args.Point - m_object.ucsOrigin).GetNormal();
                if (!dir.IsZeroLength(Main.tol))
                {
                    m_object.TryModify();

                    Vector3d normWrkPlane = m_object.ucsX.CrossProduct(m_object.ucsY);

                    m_object.ucsX = dir.GetNormal();
                    m_object.ucsY = m_object.ucsX.RotateBy(Pelvira.Util.A2R(90.0), normWrkPlane);
                }
            }

            m_object.DbEntity.Update();
        }

        /// <summary>
        /// Событие драга для отправки команд, заданных опциями
        /// </summary>
        /// <param name="sender">Объект отсылающий событие драга</param>
        /// <param name="args">аргументы события вызова команды в драге</param>
        private void OnJigCommand(object sender, CommandEventArgs args)
        {
            if (OutletCommandId == args.CommandID)
            {
                // stop jig and get dialog information
                m_bStopByCommand = true;
                m_jig.Terminate();
            }
        }

        /// <summary>
        /// Вызов драга для размещение объекта
        /// </summary>
        /// <param name="lInsertType">Способ размещения объекта (см. описание McEntity.PlaceFlags)</param>
        /// <returns>Результат размещения объекта</returns>
        public hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {
            if (null == m_object)
                return hresult.e_Fail;

            // удаляем драг
            if (null != m_jig)
            {
                m_jig = null;
            }

            // Запоминаем указатель драга
            m_jig = new InputJig();
            InputJig.PropertyInpector.SetSource(m_object);
            InputJig.PropertyInpector.UpdateProperties();

            // Подключаем обработчик события драга на перемещение мыши
            m_jig.MouseMove += OnJigMouseMove;

            // Подключаем обработчик события драга на внешнюю команду
            m_jig.OnCommand += OnJigCommand;

            m_step = Steps.getStartPoint;

            m_object.TryModify();

            // Add our objects
            if (m_object.DbEntity.DocumentID.IsNull)
            {
                m_object.DbEntity.Layer = McParamManager.GetProfiledLayerName(m_object.DbEntity.Layer);
                m_object.DbEntity.Visibility = 0.0;

                m_object.DbEntity.AddToCurrentDocument();
            }

            // Создаем модель (в случае генерации примитивов перед добавлением) 
            // !!! т.к. драг может завершиться ошибкой - новые примитивы уже записаны
            m_object.RebuildSubObjects();

            // Исключаем из обработки драгом свой объект
            m_jig.ExcludeObject(m_object.ID);

            // Build the opt prompt
            string strOutletPrompt = string.Format(McContext.GetCulture(),
                Properties.Resources.IDS_CMD_DIALOG, OutletCommandId);

            // Set the command line options
            string strCmdListString = "2;-1;-1" + strOutletPrompt;

            m_jig.SetCommands(strCmdListString);
            m_jig.AutoHighlight = true;

            InputResult rcode = null;
            // Base point
            do
            {
                m_bStopByCommand = false;
                rcode = m_jig.GetPoint(Properties.Resources.IDS_SELECT_BASE_POINT);
                if ((InputResult.ResultCode.KeyWord == rcode.Result) ||
                    (m_bStopByCommand == true))
                {
                    CommandEventArgs cmd = m_jig.GetCommand();
                    if (OutletCommandId == cmd.CommandID)
                    {
                        m_object.OnEdit();
                    }
                }
            } while ((InputResult.ResultCode.KeyWord == rcode.Result) ||
                (true == m_bStopByCommand));


            if (InputResult.ResultCode.Cancel == rcode.Result ||
                InputResult.ResultCode.Failed == rcode.Result)
                return hresult.e_Fail;

            // updata relation properties
            if (!m_object.Param.ID.IsNull)
            {
                Main.HighlightObject(m_object.Param.ID, false);
                m_object.UpdateRelationPropertiesFrom(m_object.Param.ID.GetObject() as McDynPropObject2);
            }

            m_jig.AutoHighlight = true;
            if (InputResult.ResultCode.Success == rcode.Result)
            {
                if (m_object.Param.ID.IsNull && !m_dirOk)
                {
                    // Set direction
                    m_step = Steps.getDirection;
                    do
                    {
                        // Если вставка не на параметре (например, для выходных/входных патрубков)
                        rcode = m_jig.GetPoint(Properties.Resources.IDS_SELECT_DIRECTION,
                            m_object.ucsOrigin);
                        if (InputResult.ResultCode.KeyWord == rcode.Result)
                        {
                            CommandEventArgs cmd = m_jig.GetCommand();
                            if (OutletCommandId == cmd.CommandID)
                            {
                                m_object.OnEdit();
                            }
                        }
                    }
                    while (InputResult.ResultCode.KeyWord == rcode.Result);

                    if (InputResult.ResultCode.Cancel == rcode.Result)
                        return hresult.e_Fail;
                }
            }

            // установить ссылку в БД на объект-параметр (если объект был вставлен на параметр)
            if (!m_object.Param.ID.IsNull)
            {
                McDbEntity pTemp = Main.Id2DbEnity(m_object.Param.ID);

                if (null != pTemp)
                {
                    pTemp.Entity.TryModify(0);
                    pTemp.AddReactor(m_object.ID, true);
                }
            }

            McObjectId[] idSub = m_object.DbEntity.ChildrenIds.ToArray();
            foreach (McObjectId id in idSub)
            {
                var pNet = id.GetObject() as McDynPropObject2;
                if (null != pNet)
                {
                    pNet.TryModify();
                    // управляющие флаги, при их ненулевом значении
                    // синхронизация по параметрам отдельно не выполняется
                    pNet.ObjNetState |= (uint)(0x20 | 0x40);

                    pNet.OnPersistentReactor(m_object.DbEntity, false);
                }
            }
            McObjectManager.UpdateAll();

            return hresult.s_Ok;
        }

    }

}
