/*
 * Places a connector object interactively with an input jig, in a start-point stage followed, when
 * needed, by a direction stage. PlaceObject prepares the jig, subscribes OnJigMouseMove and
 * OnJigCommand, adds a new connector to the document hidden, and runs point-input loops that open
 * the object's edit on the edit command or hotkey and then ask again. During the start-point stage
 * each mouse move drags the connector, binds it to an equipment or trace parameter under the
 * cursor, and aligns its axes with that geometry. The fields m_step, m_Direction and
 * m_bStopByCommand carry state between the handlers and PlaceObject. Once input ends, a bound
 * connector is re-parented under equipment, and a reactor for it is added to the bound entity.
 */
using System;
using System.Linq;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.CustomObjectBase;

namespace McConnection
{
	/// <summary>
	/// Wraps one connector and the state that PlaceObject shares with its jig event handlers.
	/// </summary>
	public class McConnectorPlacer
	{
		/// <summary>
		/// Шаги установки соединителя
		/// </summary>
		enum Steps 
		{ 
			/// <summary>
			/// Stage in which mouse moves drag the connector and bind it to geometry under the
			/// cursor.
			/// </summary>
			getStartPoint = 0,
			/// <summary>
			/// Stage entered only when the first stage left no direction; mouse moves then only
			/// rotate the axes toward the cursor.
			/// </summary>
			getDirection  = 1,
		}
		/// <summary>
		/// Идентификатор команды редактирования
		/// </summary>
		private const int					EditCommandId = 100;
		/// <summary>
		/// Соединитель
		/// </summary>
		private McConnectorObj2				m_object;
		/// <summary>
		/// Текущий шаг установки соединителя
		/// </summary>
		private Steps						m_step;
		/// <summary>
		/// Направление заданное пользователем
		/// </summary>
		private Vector3d					m_Direction;
		/// <summary>
		/// Жиг ввода геометрии
		/// </summary>
		private InputJig					m_jig;
		/// <summary>
		/// = true если разрешена установка направления соединителя
		/// </summary>
		private bool						m_bEnableDirection;
		/// <summary>
		/// = true, если нажата команда
		/// </summary>
		private bool						m_bStopByCommand;
		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="obj">Установленный 2d объект на плане</param>
		public McConnectorPlacer(McConnectorObj2 obj)
		{
			m_object			= obj;
			m_step				= Steps.getStartPoint;
			// A zero vector: if no mouse move in the first stage replaces it, PlaceObject treats
			// the direction as still unset.
			m_Direction			= Point3d.Origin.GetAsVector();
			m_jig				= null;
			// PlaceObject recomputes this from the object's HasDirection before input starts.
			m_bEnableDirection	= true;
			m_bStopByCommand	= false;
		}
		/// <summary>
		/// Положительное направление к сечению предка 3D объекта
		/// </summary>
		/// <param name="args">Аргументы события</param>
		/// <param name="vSide">Направление в сторону сечения</param>
		/// <returns>Возвращает true, если вычислено направление</returns>
		private bool GetSideVector(InputEventArgs args, out Vector3d vSide)
		{
			// Every failure path leaves this value; the caller ignores the returned bool and tests
			// this vector's length instead.
			vSide = Vector3d.Identity;

			if (null == args) { return false; }

			Vector3d vZ = (args.ViewPlane as PlaneEnt3d).Normal;
			if (vZ.IsZeroLength(Main.tol)) { return false; }

			Curve3d ptGeom = args.Geometry.AsCurve();
			if (null == ptGeom) { return false; }

			Point3d ptStart = new Point3d();
			if(!ptGeom.HasStartPoint(ref ptStart)) { return false; }

			// Projecting the curve along the view normal onto a plane through its start point
			// flattens depth, so the nearest-point test compares curve and cursor as seen in the
			// view.
			Plane3d plGeom = new Plane3d(ptStart, vZ);
			GeEntity3d geProject = ptGeom.Project(plGeom, vZ, Main.tol);
			if (null == geProject) { return false; }
			if (!geProject.IsKindOf(GeEntityId.Curve3d)) { return false; }

			Curve3d projectCurve = geProject as Curve3d;
			if (null == projectCurve) { return false; }

			Point3d projectRawPt = args.RawPoint.Project(plGeom, vZ);
			Point3d projectClosestPt = projectCurve.ClosestPointTo(projectRawPt);

			// Points from the curve toward the cursor's side; e.g. a curve along X and a raw point
			// (3,5,0) give closest point (3,0,0) and side (0,1,0).
			vSide = (projectRawPt - projectClosestPt).GetNormal();
			return true;
		}
		/// <summary>
		/// Обработчик событий перемещения мыши
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="args">Аргументы события</param>
		private void OnJigMouseMove(object sender, InputEventArgs args)
		{
			// Prefers the entity directly under the cursor and falls back to the snapped one.
			McObjectId idObj = args.ObjectId;
			if (idObj.IsNull)
			{
				if (!args.SnapedObjectId.IsNull)
				{
					idObj = args.SnapedObjectId;
				}
			}

			if (Steps.getStartPoint == m_step)
			{
				// The cursor has left the bound object, so its highlight and the binding are
				// cleared before the binding is rebuilt from the current hover.
				if (m_object.Param.ID != idObj)
				{
					Main.HighlightObject(m_object.Param.ID, false);
					m_object.Param.Purge();
				}

				m_object.TryModify();
				m_object.ucsOrigin = args.Point;
				// PlaceObject adds a new connector with visibility 0, so the first move reveals it
				// at the cursor.
				if (0 == m_object.DbEntity.Visibility)
				{
					m_object.DbEntity.Visibility = 1.0;
				}

				bool bInTrace = false;
				McTraceObj2 traceRef = null;
				Polyline3d pl = null;
				if (!idObj.IsNull)
				{
					McDbEntity e = null;
					McObject obj = idObj.GetObject();
					if (null != obj)
					{
						e = obj.Cast<McDbEntity>();
					}

					if (null != e)
					{
						McGeomParam par = e.GetParamAtPoint(m_object.ucsOrigin);
						// Only equipment parameters are kept here; any other entity clears the
						// binding, though a trace below may set it again.
						if ((null != par) && (e.Entity as McEquipmentObj2 != null))
						{
							m_object.Param = par;
						}
						else
						{
							m_object.Param.Purge();
						}

						if (!m_object.Param.ID.IsNull)
						{
							e.Highlight(true, Main.ColorHL);
						}

						if (e.Entity as McTraceObj2 != null)
						{
							traceRef = e.Entity as McTraceObj2;
							pl = traceRef.Trace;

							// On a trace that allows the connection, the binding uses the
							// parameter at the trace point nearest the connector origin.
							if (McDynPropObject2.IsEnableConnectionTo(m_object, traceRef))
							{
								bInTrace = true;

								McGeomParam par2 = traceRef.OnGetParamAtPoint(pl.ClosestPointTo(m_object.ucsOrigin));
								if (null != par2)
								{
									m_object.Param = par2;
								}
							}
						}
					}
				}

				// Tangent mode is reset on every move; the branches below may switch it to an
				// inverted or normal mode before it is read back.
				m_object.Param.Data = (long)Main.GeomDirectionModes.ATTACH_TANGENT;

				if (m_object.Param.ID.IsNull)
				{
					m_object.HasDirection = false;
				}

				if (!m_object.Param.ID.IsNull ||
					(!idObj.IsNull && (null != args.Geometry)))
				{
					EntityGeometry geom = m_object.Param.GetGeometry();
					// Point geometry gives no tangent, so the cursor's own snapped geometry is
					// used instead.
					if ((null == geom) || (EntityGeomType.Point == geom.GeometryType))
					{
						geom = args.Geometry;
					}
					Vector3d vDirect = Main.GetGeomParamDirection(geom, m_object.ucsOrigin,
													   (Main.GeomDirectionModes)m_object.Param.Data);

					if (!bInTrace && !vDirect.IsZeroLength(Main.tol))
					{
						Vector3d vSide;
						GetSideVector(args, out vSide);

						// The tangent is reversed when it points more than 90 degrees away from
						// the cursor's side; e.g. an angle of 120 degrees flips X and records
						// ATTACH_TANGENT_INV.
						if (!vSide.IsZeroLength(Main.tol) &&
							(vSide.GetAngleTo(vDirect) > (Math.PI * 0.5)))
						{
							m_object.Param.Data = (long)Main.GeomDirectionModes.ATTACH_TANGENT_INV;
							vDirect = -vDirect;
						}

						if (m_bEnableDirection)
						{
							m_object.HasDirection = true;
						}
						// The old Z is taken before X changes, so Y is rebuilt as the new X turned
						// 90 degrees about the same normal.
						Vector3d vZ = m_object.ucsX.CrossProduct(m_object.ucsY);
						m_object.ucsX = vDirect.GetNormal();
						m_object.ucsY = m_object.ucsX.RotateBy(Util.A2R(90.0), vZ);
					}

					// On a trace, X follows the geometry's normal direction and Y points from the
					// line through the nearest trace point toward the cursor.
					if (bInTrace)
					{
						m_object.Param.Data = (long)Main.GeomDirectionModes.ATTACH_NORMAL;
						vDirect = Main.GetGeomParamDirection(geom, m_object.ucsOrigin,
														(Main.GeomDirectionModes)m_object.Param.Data);
						Point3d ptTrace = pl.ClosestPointTo(args.RawPoint);
						Line3d straight = new Line3d(ptTrace, vDirect);

						Vector3d vMouse = args.RawPoint - straight.ClosestPointTo(args.RawPoint);
						// A zero normal or a cursor lying on that line gives no usable axis, and
						// the previous orientation stays.
						if (!vDirect.IsZeroLength(Main.tol) && !vMouse.IsZeroLength(Main.tol))
						{
							Vector3d vX = vMouse.GetNormal();
							Vector3d vY = vDirect.GetNormal();
							Vector3d vZ = vY.CrossProduct(vX);
							double dAngley = m_object.ucsY.GetAngleTo(vX, vZ);
							double dAnglex = m_object.ucsX.GetAngleTo(vY, vZ);
							// When the two axis turn angles differ by pi within 0.0001, the normal
							// is reversed and ATTACH_NORMAL_INV is recorded.
							if (Util.FEQ(Math.Abs(dAngley - dAnglex), Math.PI, 0.0001))
							{
								m_object.Param.Data = (long)Main.GeomDirectionModes.ATTACH_NORMAL_INV;
								vY = -vY;
							}

							if (m_bEnableDirection)
							{
								m_object.HasDirection = true;
							}
							m_object.ucsX = vY;
							m_object.ucsY = vX;

							m_object.UpdateAttachTracePosition(traceRef);
						}
					}
				}

				// PlaceObject asks for a direction in the second stage only if this is still zero.
				m_Direction = m_object.Direction;
			}
			else if (Steps.getDirection == m_step)
			{
				// Second stage: X aims from the placed origin at the cursor; a cursor on the
				// origin gives a zero vector, and the axes stay unchanged.
				Vector3d vZ = (args.Point - m_object.ucsOrigin).GetNormal();
				if (!vZ.IsZeroLength(Main.tol))
				{
					m_object.TryModify();
					if (m_bEnableDirection)
					{
						m_object.HasDirection = true;
					}
					Vector3d vDrect = m_object.ucsX.CrossProduct(m_object.ucsY);
					m_object.ucsX = vZ.GetNormal();
					m_object.ucsY = m_object.ucsX.RotateBy(Util.A2R(90.0), vDrect);
				}
			}
			// The connector is redrawn after every move in either stage.
			m_object.DbEntity.Update();
		}

		/// <summary>
		/// Обработчик событий пользовательских команд мыши
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="args">Аргументы события</param>
		private void OnJigCommand(object sender, CommandEventArgs args)
		{
			if (EditCommandId == args.CommandID)
			{
				// Ending GetPoint with this flag set makes PlaceObject's loop run the edit and
				// then ask for the point again.
				m_bStopByCommand = true;
				m_jig.Terminate();
			}
		}
		/// <summary>
		/// Запускает процедуру установки объекта
		/// </summary>
		/// <param name="lInsertType">Режим расстановки</param>
		/// <returns>
		/// Возвращает результат операции:
		///		s_Ok	успешное выполнение операции
		///		e_Fail	операция прервана пользователем или возникли ошибки
		/// </returns>
		public hresult PlaceObject(McEntity.PlaceFlags lInsertType)
		{
			if (null == m_object) { return hresult.e_Fail; }
			if (null != m_jig) { m_jig = null; }
			m_jig = new InputJig();
			InputJig.PropertyInpector.SetSource(m_object);
			InputJig.PropertyInpector.UpdateProperties();
			m_jig.For3d = true;
			m_jig.MouseMove += OnJigMouseMove;
			m_jig.OnCommand += OnJigCommand;

			// Direction input is allowed only if the object already had a direction; the flag then
			// guards every place that sets HasDirection.
			m_bEnableDirection = true;
			if (!m_object.HasDirection)
			{
				m_bEnableDirection = false;
			}

			m_step = Steps.getStartPoint;
			
			m_object.TryModify();

			if (m_bEnableDirection)
			{
				m_object.HasDirection = true;
			}

			// A connector that is not yet in a document is added hidden on its profiled layer.
			if (m_object.DbEntity.DocumentID.IsNull)
			{
				m_object.DbEntity.Layer		= McParamManager.GetProfiledLayerName(m_object.DbEntity.Layer);
				m_object.DbEntity.Visibility= 0;
				m_object.DbEntity.AddToCurrentDocument();
			}

			m_jig.ExcludeObject(m_object.ID);

			//Создаем диалог с командами
			string sCommand = string.Format(McContext.GetCulture(),
				Properties.Resources.IDS_CMD_DIALOG, EditCommandId);
			string sHotKeys = "2;-1;-1" + sCommand;
			m_jig.SetCommands(sHotKeys);

			m_jig.AutoHighlight = true;
			InputResult result = null;
			do
			{
				// The flag is reset on each pass, so each command causes one edit and one fresh
				// point request.
				m_bStopByCommand = false;
				result = m_jig.GetPoint(Properties.Resources.IDS_SELECT_BASE_POINT);

				if (InputResult.ResultCode.HotKey == result.Result ||
					m_bStopByCommand)
				{
					CommandEventArgs args = m_jig.GetCommand();
					if (EditCommandId == args.CommandID)
					{
						m_object.OnEdit();
					}
				}
			} while (InputResult.ResultCode.HotKey == result.Result ||
					 m_bStopByCommand);

			// An error or a cancel during the start point aborts the placement.
			if ((InputResult.ResultCode.Error == result.Result) ||
				(InputResult.ResultCode.Cancel == result.Result))
			{
				//Пользователь прервал установку объекта
				return hresult.e_Fail;
			}

			// The chosen object's highlight is cleared, and its relation properties are copied
			// onto the connector.
			if (!m_object.Param.ID.IsNull)
			{
				Main.HighlightObject(m_object.Param.ID, false);
				m_object.UpdateRelationPropertiesFrom(m_object.Param.ID.GetObject() as McDynPropObject2);
			}

			m_jig.AutoHighlight = false;
			// The direction stage runs only after a confirmed point, with the direction still zero
			// and direction input allowed.
			if ((InputResult.ResultCode.Sccess == result.Result) &&
				(m_Direction.IsZeroLength(Main.tol)) && m_bEnableDirection)
			{
				m_step = Steps.getDirection;
				do 
				{
					result = m_jig.GetPoint(Properties.Resources.IDS_SELECT_DIRECTION, m_object.ucsOrigin);
					if (InputResult.ResultCode.HotKey == result.Result)
					{
						CommandEventArgs args = m_jig.GetCommand();
						if (EditCommandId == args.CommandID)
						{
							m_object.OnEdit();
						}
					}
				} while (InputResult.ResultCode.HotKey == result.Result);

				if (InputResult.ResultCode.Error == result.Result)
				{
					//Пользователь прервал установку объекта
					return hresult.e_Fail;
				}

				// A cancel here keeps the placement but drops the direction, while an error
				// aborts.
				if (InputResult.ResultCode.Cancel == result.Result)
				{
					m_object.HasDirection = false;
				}

			}
			//// Если есть привязка к 3D объекту
			if (!m_object.Param.ID.IsNull)
			{
				McDbEntity rEquip = Main.Id2DbEnity(m_object.Param.ID);
				if (null != rEquip)
				{
					m_object.TryModify();

					// если объект оборудование, то переписываем запись о встроенном соединителе
					if (rEquip.Entity as McEquipmentObj2 != null)
					{
						// The connector's prior state is cloned into Main before it is removed and
						// re-added with the equipment as its parent.
						Main.m_dbBuiltInConnectorBefore = m_object.DbEntity.Clone() as McDbEntity;
						McObjectManager.RemoveFromDocument(m_object);
						m_object.DbEntity.ParentId = m_object.Param.ID;
						m_object.DbEntity.AddToCurrentDocument();
					}

					// устанавливаем изменение объекта оборудования
					rEquip.Entity.TryModify(0);
					// добавляем контроллер объекту оборудования, чтоб отследить перемещения и перестроить соединитель
					rEquip.AddReactor(m_object.ID, true);
				}
			}
			// The connector is updated once more, whether or not it was bound.
			m_object.DbEntity.Update();
			return hresult.s_Ok;
		}
	}
}
