namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Типы выносок
	/// </summary>
	public enum DistributionNoteTypes
	{
		/// <summary>
		/// Простая линия
		/// </summary>
		Simple = 0,
		/// <summary>
		/// Пучок
		/// </summary>
		Comb = 1,
		/// <summary>
		/// Цепочка
		/// </summary>
		Chain = 2
	}
}
