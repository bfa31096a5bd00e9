namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Режимы отображения зон влияния сизов
	/// </summary>
	public enum ViewAreaModes
	{
		/// <summary>
		/// Полный вид
		/// </summary>
		Full,
		/// <summary>
		/// Упрощенный вид
		/// </summary>
		Sketch
	}
}
