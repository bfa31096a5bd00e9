namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Типы обозначения узлов вязки РС
	/// </summary>
	public enum DistributionMarkTypes
	{
		/// <summary>
		/// Не проставлять обозначения позиций на полке выноски (дальше ставить нельзя)
		/// </summary>
		None = 0,
		/// <summary>
		/// Проставить позицию (дальше ставить нельзя)
		/// </summary>
		NotePosition = 1,
		/// <summary>
		/// Проставить позицию и количество (дальше ставить нельзя)
		/// </summary>
		NotePositionAmount = 2,
		/// <summary>
		/// Проставить позицию и шаг (дальше ставить нельзя)
		/// </summary>
		NotePositionStep = 3,
		/// <summary>
		/// Проставить позицию, количество и шаг (дальше ставить нельзя)
		/// </summary>
		NotePositionAmountStep = 4,
		/// <summary>
		/// Проставить номер, диаметр (дальше ставить нельзя)
		/// </summary>
		NoteDiameterClass = 5,
		/// <summary>
		/// Проставить номер, диаметр, класс и количество (дальше ставить нельзя)
		/// </summary>
		NoteDiameterClassAmount = 6,
		/// <summary>
		/// Проставить номер, диаметр, класс и шаг (дальше ставить нельзя)
		/// </summary>
		NoteDiameterClassStep = 7,
		/// <summary>
		/// Проставить номер, диаметр, класс, количество и шаг (дальше ставить нельзя)
		/// </summary>
		NoteDiameterClassAmountStep = 8,
		/// <summary>
		/// Проставить номер, диаметр, класс и длину (дальше ставить нельзя)
		/// </summary>
		NoteDiameterClassLength = 9,
		/// <summary>
		/// Проставить номер, диаметр, класс, длину и шаг (дальше ставить нельзя)
		/// </summary>
		NoteDiameterClassLengthStep = 10
	}
}
