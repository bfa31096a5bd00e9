namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Each anchor value also holds its extension bit: StartAnker is 3, EndAnker is 12, Full is 15.
	/// </summary>
	public enum AxisFlags
	{
		Body = 0x0,
		StartExtension = 0x1,	// Удлинение стартового анкера
		StartAnker = 0x2 | StartExtension,	// Стартовый анкер    
		EndExtension = 0x4,	// Удлинение завершающего анкера
		EndAnker = 0x8 | EndExtension,	// Завершающий анкер
		Full = StartAnker | EndAnker,	// Вся арматура    
	};
}
