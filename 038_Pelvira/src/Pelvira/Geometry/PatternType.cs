namespace Pelvira.Geometry
{
	/// <summary>
	/// Перечисление свойств видов штриховок.
	/// </summary>
	public enum PatternType
	{
		/// <summary>
		/// Пользовательская штриховка. Определяется набором графических примитивов.
		/// </summary>
		UserDefined,

		/// <summary>
		/// Предопределенная штриховка. Использует штриховку AutoCAD. Присутствует только в DWG.
		/// </summary>
		PreDefined,

		/// <summary>
		/// Пользовательская штриховка. Использует текстовый файл с расширением .pat.
		/// </summary>
		CustomDefined,

		/// <summary>
		/// Штриховка с заполнением.
		/// </summary>
		Pattern,

		/// <summary>
		/// Штриховка из шрифтов.
		/// </summary>
		Shape,

		/// <summary>
		/// Прозрачная штриховка (используется при создании границ боковой поверхности).
		/// </summary>
		Transparent
	}
}
