namespace Pelvira.Mc3D
{
	/// <summary>
	/// Implicit values: betClosed is 0 and betChopped is 1.
	/// </summary>
	public enum SheetSolidBeadEndType
	{
		betClosed,    // Закрытый конец
		betChopped    // Обрезанный конец
	    , End, Gap, Open // names 012 uses
	}
}
