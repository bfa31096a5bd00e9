namespace Pelvira.Geometry
{
	/// <summary>
	/// Перечисление свойств типа шаблона
	/// </summary>
	public enum GradientPatternType
	{
		/// <summary>
		/// Предопределенный шаблон
		/// </summary>
		PreDefinedGradient,
		/// <summary>
		/// Пользовательский шаблон
		/// </summary>
		UserDefinedGradient
	}
}
