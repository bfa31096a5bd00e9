using System;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Конфигурация кривых
	/// </summary>
	[Flags]
	public enum GeomXConfig
	{
		/// <summary>
		/// Ошибка.
		/// </summary>
		Unknown = 2,
		/// <summary>
		/// Левый -> правый.
		/// </summary>
		LeftRight = 1 << 2,
		/// <summary>
		/// Правый -> левый.
		/// </summary>
		RightLeft = 1 << 3,
		/// <summary>
		/// Левый -> левый.
		/// </summary>
		LeftLeft = 1 << 4,
		/// <summary>
		/// Правый -> правый.
		/// </summary>
		RightRight = 1 << 5,
		/// <summary>
		/// Кривая -> точка-левая.
		/// </summary>
		PointLeft = 1 << 6,
		/// <summary>
		/// Кривая -> точка-правая.
		/// </summary>
		PointRight = 1 << 7,
		/// <summary>
		/// Левый -> перекрытие.
		/// </summary>
		LeftOverlap = 1 << 8,
		/// <summary>
		/// Перекрытие -> левый.
		/// </summary>
		OverlapLeft = 1 << 9,
		/// <summary>
		/// Правый -> перекрытие.
		/// </summary>
		RightOverlap = 1 << 10,
		/// <summary>
		/// Перекрытие -> правый.
		/// </summary>
		OverlapRight = 1 << 11,
		/// <summary>
		/// Начало перекрытия -> перекрытие.
		/// </summary>
		OverlapStart = 1 << 12,
		/// <summary>
		/// Перекрытие -> конец перекрытия.
		/// </summary>
		OverlapEnd = 1 << 13,
		/// <summary>
		/// Перекрытие -> перекрытие.
		/// </summary>
		OverlapOverlap = 1 << 14,
	}
}
