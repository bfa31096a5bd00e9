using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Pelvira.CustomJig;
using Pelvira.Geometry;
using Pelvira.Runtime;

namespace Pelvira.DatabaseServices.Constraints
{
	/// <summary>
	/// Менеджер зависимостей на плоскости.
	/// </summary>
	public sealed partial class Constraints2D : IDisposable
	{
		/// <summary>
		/// Native manager interface held by this wrapper and released through afer on dispose.
		/// </summary>
		private unsafe IMcs2dConstraintsManager* _pNativeCM;

		private void DisposeManaged()
		{
			afer();
		}

		/// <summary>
		/// Добавить зависимость на плоскости между двумя объектами.
		/// </summary>
		/// <param name="constraintInfo">Свойства добавляемой зависимости.</param>
		/// <param name="fApply">Вычислить с применить новую зависимость.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddConstraint(ConstraintInfo constraintInfo, [MarshalAs(UnmanagedType.U1)] bool fApply)
		{
			// The third argument is always true in every shorthand overload in this class.
			return AddConstraint(constraintInfo, fApply, true);
		}

		/// <summary>
		/// Добавить зависимость на плоскости между двумя объектами.
		/// </summary>
		/// <param name="constraintInfo">Свойства добавляемой зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddConstraint(ConstraintInfo constraintInfo)
		{
			return AddConstraint(constraintInfo, true, true);
		}

		/// <summary>
		/// Вычислить и применить зависимости на плоскости.
		/// </summary>
		/// <param name="forceRecalculate">Принудительно пересчитать все зависимости, включая зависимости определённые в эскизе. При положителном значении этого аргумента макрозависимости считаются при каждом применении зависимостей.</param>
		/// <returns>Если зависимости вычислены успешно - <c>true</c>; в противном случае - <c>false</c>.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ApplyAllConstraints([MarshalAs(UnmanagedType.U1)] bool forceRecalculate)
		{
			// The first argument selects the scope: false for this manager, true for the active
			// document's constraints.
			return ApplyAllConstraints(false, forceRecalculate);
		}

		/// <summary>
		/// Вычислить и применить зависимости на плоскости.
		/// </summary>
		/// <returns>Если зависимости вычислены успешно - <c>true</c>; в противном случае - <c>false</c>.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ApplyAllConstraints()
		{
			return ApplyAllConstraints(false, false);
		}

		/// <summary>
		/// Вычислить и применить зависимости на плоскости для активного чертежа.
		/// </summary>
		/// <param name="forceRecalculate">Принудительно пересчитать все зависимости, включая зависимости определённые в эскизе. При положителном значении этого аргумента макрозависимости считаются при каждом применении зависимостей.</param>
		/// <returns>Если зависимости вычислены успешно - <c>true</c>; в противном случае - <c>false</c>.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ApplyAllDocumentConstraints([MarshalAs(UnmanagedType.U1)] bool forceRecalculate)
		{
			return ApplyAllConstraints(true, forceRecalculate);
		}

		/// <summary>
		/// Вычислить и применить зависимости на плоскости для активного чертежа.
		/// </summary>
		/// <returns>Если зависимости вычислены успешно - <c>true</c>; в противном случае - <c>false</c>.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ApplyAllDocumentConstraints()
		{
			return ApplyAllConstraints(true, false);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Совпадение" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <param name="firstObjectPoint">Точка первого объекта, используемая для построения зависимости.</param>
		/// <param name="secondObjectPoint">Точка второго объекта, используемая для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomCoincident(McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint, Point3d secondObjectPoint)
		{
			// The ConstraintInfo created here is never disposed, so its native block is released
			// only when it is finalized.
			ConstraintInfo coinsinfo = new ConstraintInfo(ConstraintType.GeomCoincident, firstObjectId, secondObjectId, firstObjectPoint, secondObjectPoint);
			return AddConstraint(coinsinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Совпадение" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <param name="firstObjectPoint">Точка первого объекта, используемая для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomCoincident(McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint)
		{
			ConstraintInfo coinsinfo = new ConstraintInfo(ConstraintType.GeomCoincident, firstObjectId, secondObjectId, firstObjectPoint);
			return AddConstraint(coinsinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Коллинеарность" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый линейный объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй линейный объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomCollinear(McObjectId firstObjectId, McObjectId secondObjectId)
		{
			ConstraintInfo collinsinfo = new ConstraintInfo(ConstraintType.GeomCollinear, firstObjectId, secondObjectId);
			return AddConstraint(collinsinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Концентричность" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый  объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй  объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomConcentric(McObjectId firstObjectId, McObjectId secondObjectId)
		{
			ConstraintInfo concsinfo = new ConstraintInfo(ConstraintType.GeomConcentric, firstObjectId, secondObjectId);
			return AddConstraint(concsinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Фиксация" для объекта.
		/// </summary>
		/// <param name="objectId">Объект для построения зависимости.</param>
		/// <param name="objectPoint">Точка объекта, используемая для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomFix(McObjectId objectId, Point3d objectPoint)
		{
			ConstraintInfo fixinfo = new ConstraintInfo(ConstraintType.GeomFix, objectId, objectPoint);
			return AddConstraint(fixinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Фиксация" для объекта.
		/// </summary>
		/// <param name="objectId">Объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomFix(McObjectId objectId)
		{
			ConstraintInfo fixinfo = new ConstraintInfo(ConstraintType.GeomFix, objectId);
			return AddConstraint(fixinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Параллельность" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый линейный объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй линейный объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomParallel(McObjectId firstObjectId, McObjectId secondObjectId)
		{
			ConstraintInfo parsinfo = new ConstraintInfo(ConstraintType.GeomParallel, firstObjectId, secondObjectId);
			return AddConstraint(parsinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Перпендикулярность" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый линейный объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй линейный объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomPerpendicular(McObjectId firstObjectId, McObjectId secondObjectId)
		{
			ConstraintInfo pinfo = new ConstraintInfo(ConstraintType.GeomPerpendicular, firstObjectId, secondObjectId);
			return AddConstraint(pinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Горизонтальность" для линейного объекта.
		/// </summary>
		/// <param name="objectId">Линейный объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomHorizontal(McObjectId objectId)
		{
			ConstraintInfo hinfo = new ConstraintInfo(ConstraintType.GeomHorizontal, objectId);
			return AddConstraint(hinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Вертикальность" для линейного объекта.
		/// </summary>
		/// <param name="objectId">Линейный объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomVertical(McObjectId objectId)
		{
			ConstraintInfo vinfo = new ConstraintInfo(ConstraintType.GeomVertical, objectId);
			return AddConstraint(vinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Касательная" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый линейный или нелинейный объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй линейный или нелинейный объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomTangent(McObjectId firstObjectId, McObjectId secondObjectId)
		{
			ConstraintInfo tinfo = new ConstraintInfo(ConstraintType.GeomTangent, firstObjectId, secondObjectId);
			return AddConstraint(tinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Гладкость" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый нелинейный объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй нелинейный объект для построения зависимости.</param>
		/// <param name="firstObjectPoint">Точка первого объекта, используемая для построения зависимости.</param>
		/// <param name="secondObjectPoint">Точка второго объекта, используемая для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomSmooth(McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint, Point3d secondObjectPoint)
		{
			ConstraintInfo sinfo = new ConstraintInfo(ConstraintType.GeomSmooth, firstObjectId, secondObjectId, firstObjectPoint, secondObjectPoint);
			return AddConstraint(sinfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Симметричность".
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <param name="symmetryLineId">Ось симметрии.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomSymmetric(McObjectId firstObjectId, McObjectId secondObjectId, McObjectId symmetryLineId)
		{
			// Symmetry takes three sources; the axis goes into the third slot, after the two
			// objects.
			ConstraintInfo syminfo = new ConstraintInfo(ConstraintType.GeomSymmetric, firstObjectId, secondObjectId);
			syminfo.ThirdObject.ObjectId = symmetryLineId;
			return AddConstraint(syminfo, true, true);
		}

		/// <summary>
		/// Добавить геометрическую зависимость на плоскости "Равенство" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddGeomEqual(McObjectId firstObjectId, McObjectId secondObjectId)
		{
			ConstraintInfo equinfo = new ConstraintInfo(ConstraintType.GeomEqual, firstObjectId, secondObjectId);
			return AddConstraint(equinfo, true, true);
		}

		/// <summary>
		/// Добавить размерную зависимость на плоскости "Горизонтальный размер" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <param name="firstObjectPoint">Точка первого объекта, используемая для построения зависимости.</param>
		/// <param name="secondObjectPoint">Точка второго объекта, используемая для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddDimHorizontal(McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint, Point3d secondObjectPoint)
		{
			ConstraintInfo dhinfo = new ConstraintInfo(ConstraintType.DimHorizontal, firstObjectId, secondObjectId, firstObjectPoint, secondObjectPoint);
			return AddConstraint(dhinfo, true, true);
		}

		/// <summary>
		/// Добавить размерную зависимость на плоскости "Вертикальный размер" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <param name="firstObjectPoint">Точка первого объекта, используемая для построения зависимости.</param>
		/// <param name="secondObjectPoint">Точка второго объекта, используемая для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddDimVertical(McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint, Point3d secondObjectPoint)
		{
			ConstraintInfo dvinfo = new ConstraintInfo(ConstraintType.DimVertical, firstObjectId, secondObjectId, firstObjectPoint, secondObjectPoint);
			return AddConstraint(dvinfo, true, true);
		}

		/// <summary>
		/// Добавить размерную зависимость на плоскости "Размер между точками" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <param name="firstObjectPoint">Точка первого объекта, используемая для построения зависимости.</param>
		/// <param name="secondObjectPoint">Точка второго объекта, используемая для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddDimAligned(McObjectId firstObjectId, McObjectId secondObjectId, Point3d firstObjectPoint, Point3d secondObjectPoint)
		{
			ConstraintInfo dainfo = new ConstraintInfo(ConstraintType.DimAligned, firstObjectId, secondObjectId, firstObjectPoint, secondObjectPoint);
			return AddConstraint(dainfo, true, true);
		}

		/// <summary>
		/// Добавить размерную зависимость на плоскости "Радиальный размер" для окружности или дуги.
		/// </summary>
		/// <param name="objectId">Окружность или дуга для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddDimRadial(McObjectId objectId)
		{
			ConstraintInfo drsinfo = new ConstraintInfo(ConstraintType.DimRadial, objectId);
			return AddConstraint(drsinfo, true, true);
		}

		/// <summary>
		/// Добавить размерную зависимость на плоскости "Диаметральный размер" для окружности или дуги.
		/// </summary>
		/// <param name="objectId">Окружность или дуга для построения зависимости.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddDimDiametrical(McObjectId objectId)
		{
			ConstraintInfo drsinfo = new ConstraintInfo(ConstraintType.DimDiametrical, objectId);
			return AddConstraint(drsinfo, true, true);
		}

		/// <summary>
		/// Добавить размерную зависимость на плоскости "Угловой размер" между двумя объектами.
		/// </summary>
		/// <param name="firstObjectId">Первый объект для построения зависимости.</param>
		/// <param name="secondObjectId">Второй объект для построения зависимости.</param>
		/// <param name="dimPositionPoint">Точка, определяющая положение углового размера.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddDimAngular(McObjectId firstObjectId, McObjectId secondObjectId, Point3d dimPositionPoint)
		{
			ConstraintInfo dainfo = new ConstraintInfo(ConstraintType.DimAngular, firstObjectId, secondObjectId);
			// The angular dimension position is stored apart from the source points and must be
			// set before AddConstraint.
			dainfo.PointDimPosition = dimPositionPoint;
			return AddConstraint(dainfo, true, true);
		}

		/// <summary>
		/// Добавить размерную зависимость на плоскости "Угловой размер" для двух пересекающихся объектов.
		/// </summary>
		/// <param name="objectId">Пересекающиеся объекты для построения зависимости.</param>
		/// <param name="dimPositionPoint">Точка, определяющая положение углового размера.</param>
		/// <returns>Идентификатор зависимости на плоскости. В случае ошибки возвращается нулевой идентификатор.</returns>
		public McObjectId AddDimAngular(McObjectId objectId, Point3d dimPositionPoint)
		{
			// The single-object form leaves the second source unset, and the native side works out
			// the intersecting pair.
			ConstraintInfo drsinfo = new ConstraintInfo(ConstraintType.DimAngular, objectId);
			drsinfo.PointDimPosition = dimPositionPoint;
			return AddConstraint(drsinfo, true, true);
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
				return;
			}
			// The finalizer path takes the same release as Dispose, so afer must tolerate being
			// called once from either path.
			afer();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool ConvertHresultToBool(int result)
		{
			// Treats only an HRESULT of exactly 0 (S_OK) as success; any other value, including
			// positive success codes such as 1, becomes false.
			return (result == 0 ? true : false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

}
