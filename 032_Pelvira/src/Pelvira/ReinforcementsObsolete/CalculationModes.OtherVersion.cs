namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Тип расчета РНС и РС
	/// </summary>
	public enum CalculationModes
	{
		/// <summary>
		/// На основной секции
		/// </summary>
		byItems = 0,
		/// <summary>
		/// По погонному метрару
		/// </summary>
		byRunningMeters = 1,
		/// <summary>
		/// По длине армирования
		/// </summary>
		byLength = 2
	}
}
