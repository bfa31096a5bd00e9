namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Стороны проецирования арматуры
	/// </summary>
	public enum SourceProjectionSides
	{
		/// <summary>
		/// Левая
		/// </summary>
		Left = 0,
		/// <summary>
		/// Средняя
		/// </summary>
		Middle = 1,
		/// <summary>
		/// Правая
		/// </summary>
		Right = 2,
		/// <summary>
		/// Центр координат
		/// </summary>
		Origin = 3
	}
}
