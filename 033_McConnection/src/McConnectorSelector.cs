using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace McConnection
{
	/// <summary>
	/// Lets the user pick connectors or equipment one by one, highlighting the hovered object and
	/// drawing its start point. Dispose must be called to release the jig and clear the painter.
	/// </summary>
	public class McConnectorSelector : IDisposable
	{
		/// <summary>
		/// Жиг для выбора объекта
		/// </summary>
		private InputJig m_jig;
		/// <summary>
		/// Текущий объект над которым двигается курсор мыши
		/// </summary>
		private McObjectId m_idSelected;
		/// <summary>
		/// Точка начала
		/// </summary>
		private Point3d m_ptStart;
		/// <summary>
		/// Вектор начала
		/// </summary>
		private Vector3d m_vStart;

		/// <summary>
		/// Конструктор класса
		/// </summary>
		public McConnectorSelector()
		{
			m_jig = new InputJig();
			m_jig.MouseMove += OnJigMouseMove;
			m_jig.For3d = true;
			m_idSelected = McObjectId.Null;
			m_vStart = Vector3d.Identity;
			m_ptStart = Point3d.Origin;
		}
		/// <summary>
		/// Уничтожает объект
		/// </summary>
		public void Dispose()
		{
			Main.DocPainter = null;
			m_jig.Dispose();
			m_jig = null;
		}
		/// <summary>
		/// Подсвечивает/отменяет подсветку выбранного в данный момент объекта
		/// </summary>
		/// <param name="bHighlight">true - подсветить, false - отменить подсветку</param>
		/// <returns>Возвращает true, если операция выполнена успешно</returns>
		private bool HighlightSelectedObject(bool bHighlight)
		{
			if (m_idSelected.IsNull)
			{
				return false;
			}
			Main.HighlightObject(m_idSelected, bHighlight);
			// Markers belonging to the object are highlighted along with it.
			McDynPropObject2 dobj	= m_idSelected.GetObject() as McDynPropObject2;
			if (null != dobj)
			{
				foreach(McObjectId id in dobj.Markers.Values)
				{
					Main.HighlightObject(id, bHighlight);
				}
			}

			return true;
		}
		/// <summary>
		/// Запускает процедуру выделения оборудования в плане
		/// </summary>
		/// <returns>Возвращает список объектов</returns>
		public List<McObjectId> GetObjects()
		{
			List<McObjectId> lstId = new List<McObjectId>();
			if (null != m_jig)
			{
				InputResult result = null;
				// Each successful pick adds the hovered object once; any other result, such as
				// cancel, ends the selection.
				do
				{
					result = m_jig.GetPoint(Properties.Resources.IDS_SELECT_CONNECTOR);
					if ((InputResult.ResultCode.Sccess == result.Result) &&
						(!m_idSelected.IsNull) &&
						(!lstId.Contains(m_idSelected)))
					{
						lstId.Add(m_idSelected);
					}
				} while (InputResult.ResultCode.Sccess == result.Result);
			}

			// Clears the highlight and the start marker left by the last mouse move.
			HighlightSelectedObject(false);
			Main.DocPainter = null;
			return lstId;
		}
		/// <summary>
		/// Обработчик события передвижения мыши
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="args">Аргументы события</param>
		private void OnJigMouseMove(object sender, InputEventArgs args)
		{
			McObjectId idObj = args.ObjectId;
			if (idObj.IsNull)
			{
				if (!args.SnapedObjectId.IsNull)
				{
					idObj = args.SnapedObjectId;
				}
			}

			if (null != Main.DocPainter)
			{
				// The start marker is drawn again on every move, so old drawings are cleared
				// first.
				Main.DocPainter.RemoveAll();
			}

			if (m_idSelected != idObj)
			{
				HighlightSelectedObject(false);
				m_idSelected = McObjectId.Null;
			}

			if (!idObj.IsNull)
			{
				McEntity e = idObj.GetObject() as McEntity;
				if (e as McEquipmentObj2 != null)
				{
					McEquipmentObj2 obj		= e as McEquipmentObj2;
					// Hovering over equipment selects its nearest connector; equipment without
					// connectors is selected itself, with its X axis as the start direction.
					McConnectorObj2 rConnR	= obj.GetNearestConnector(args.Point, null);
					if (null != rConnR)
					{
						m_idSelected	= rConnR.ID;
						m_ptStart		= rConnR.ucsOrigin;
						m_vStart		= rConnR.Direction.GetNormal();
					}
					else if (null != obj)
					{
						m_idSelected	= idObj;
						m_ptStart		= obj.ucsOrigin;
						m_vStart		= obj.ucsX.GetNormal();
					}
				}
				else if (e as McConnectorObj2 != null)
				{
					McConnectorObj2 obj	= e as McConnectorObj2;
					m_idSelected		= idObj;
					m_ptStart			= obj.ucsOrigin;
					m_vStart			= obj.Direction.GetNormal();
				}

				if (!m_idSelected.IsNull)
				{
					HighlightSelectedObject(true);
					Main.DrawStartPlace(Main.DocPainter, m_ptStart, m_vStart);
				}
			}

			if (null != Main.DocPainter)
			{
				Main.DocPainter.Update();
			}
			
		}
	}
}
