namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Отображения для РС
	/// </summary>
	public enum DistributionViews
	{
		/// <summary>
		/// Полное
		/// </summary>
		Full = 0,
		/// <summary>
		/// Краевое
		/// </summary>
		Edges = 1,
		/// <summary>
		/// Эскизное
		/// </summary>
		Sketch = 2,
		/// <summary>
		/// Редактируемое
		/// </summary>
		Editing = 3
	}
}
