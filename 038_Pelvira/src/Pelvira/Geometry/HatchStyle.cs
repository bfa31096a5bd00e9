namespace Pelvira.Geometry
{
	/// <summary>
	/// Перечисление свойств штриховки - обработка островов.
	/// </summary>
	public enum HatchStyle
	{
		/// <summary>
		/// Обычная обработка островов.
		/// </summary>
		Normal,

		/// <summary>
		/// Штриховка работает только с внешним контуром.
		/// </summary>
		Outer,

		/// <summary>
		/// Игнорировать границы. Штриховка появляется в одной контурной области.
		/// </summary>
		Ignore
	}
}
