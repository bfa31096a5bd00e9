namespace Pelvira.Geometry
{
	/// <summary>
	/// Типы сегментов полилинии.
	/// </summary>
	public enum SegPlType
	{
		/// <summary>
		/// Линейный.
		/// </summary>
		sgLine,

		/// <summary>
		/// Сегмент дуги, входит в круговую дугу.
		/// </summary>
		sgArc,

		/// <summary>
		/// Сегмент эллипса, входит в эллиптическую дугу.
		/// </summary>
		sgEllipse,

		/// <summary>
		/// Часть сплайна, сегмент сплайна.
		/// </summary>
		sgNurb,

		/// <summary>
		/// В точке совпадают излом кривой и тангенциальная часть.
		/// </summary>
		sgCoincident,

		/// <summary>
		/// Пустой, неизвестный объект.
		/// </summary>
		sgEmpty
,
LineSeg = sgLine,
CircArc = sgArc,
eArc = sgArc,
LineBulge = 100,
PolyEx = 101
}
}
