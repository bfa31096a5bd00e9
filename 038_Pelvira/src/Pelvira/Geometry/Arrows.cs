namespace Pelvira.Geometry
{
	/// <summary>
	/// Enum класс указателя стрелок.
	/// </summary>
	public enum Arrows
	{
		/// <summary>
		/// Неизвестный указатель.
		/// </summary>
		Unknown = -1,
		/// <summary>
		/// Ни каких указателей.
		/// </summary>
		None,
		/// <summary>
		/// Стрелка.
		/// </summary>
		Arrow,
		/// <summary>
		/// Закрытая оболочка.
		/// </summary>
		ClosedFilled = 1,
		/// <summary>
		/// Небольшая точка.
		/// </summary>
		Dotsmall,
		/// <summary>
		/// Под углом.
		/// </summary>
		Oblique,
		/// <summary>
		/// Размерные наполнители.
		/// </summary>
		DatumFilled,
		/// <summary>
		/// Открытая.
		/// </summary>
		Open,
		/// <summary>
		/// Наполовину.
		/// </summary>
		Half,
		/// <summary>
		/// Открыта на 90 градусов.
		/// </summary>
		Open90 = 8,
		/// <summary>
		/// Инверсия половинчатости.
		/// </summary>
		InverseHalf,
		/// <summary>
		/// Закрытая пустота.
		/// </summary>
		ClosedBlank,
		/// <summary>
		/// Размерная заливка.
		/// </summary>
		DatumBlank,
		/// <summary>
		/// Пустая точка.
		/// </summary>
		DotBlank,
		/// <summary>
		/// Широкая линия.
		/// </summary>
		ThickLine,
		/// <summary>
		/// Точка.
		/// </summary>
		Dot,
		/// <summary>
		/// Начало координат.
		/// </summary>
		Origin,
		/// <summary>
		/// Начало координат 2.
		/// </summary>
		Origin2,
		/// <summary>
		/// Открыт на 30 градусов.
		/// </summary>
		Open30,
		/// <summary>
		/// Закрытый.
		/// </summary>
		Closed,
		/// <summary>
		/// Маленький.
		/// </summary>
		Small,
		/// <summary>
		/// Закрашенная рамка.
		/// </summary>
		BoxFilled,
		/// <summary>
		/// Незакрашенная рамка.
		/// </summary>
		BoxBlank,
		/// <summary>
		/// Интегральный.
		/// </summary>
		Integral,
		/// <summary>
		/// Арочная галочка.
		/// </summary>
		ArchTick,
		/// <summary>
		/// Трехмерная стрелка.
		/// </summary>
		Arrow3d = 1000
,
Solid = ClosedFilled
}
}
