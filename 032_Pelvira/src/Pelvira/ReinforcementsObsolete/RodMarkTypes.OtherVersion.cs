namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Типы обозначения арматуры
	/// </summary>
	public enum RodMarkTypes
	{
		/// <summary>
		/// Не проставлять обозначения позиций на полке выноски 
		/// </summary>
		None = 0,
		/// <summary>
		/// только позицию
		/// </summary>
		NotePosition = 1,
		/// <summary>       
		/// номер, диаметр, класс
		/// </summary>
		NoteDiameterClass = 2,
		/// <summary>
		/// номер, диаметр, класс, длину
		/// </summary>
		NoteDiameterClassLength = 3
	}
}
