namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Отображения для РНС
	/// </summary>
	public enum RodViews
	{
		/// <summary>
		/// Простой вид
		/// </summary>
		Simple = 0,
		/// <summary>
		/// Заполнение
		/// </summary>
		Filled = 1,
		/// <summary>
		/// Осевая линия
		/// </summary>
		Outline = 2,
		/// <summary>
		/// Эскизный
		/// </summary>
		Sketch = 3,
		/// <summary>
		/// Осевая линия без обобщенной длины
		/// </summary>
		OutlineWithoutAxis = 4
	}
}
