namespace Pelvira.ReinforcementsObsolete
{
	/// <summary>
	/// Способы задания зажимов
	/// </summary>
	public enum ClampClosuresTypes
	{
		/// <summary>
		/// Просто - жестко
		/// </summary>
		Open = 0,
		/// <summary>
		/// Просто - шарнирно
		/// </summary>
		Streight = 1,
		/// <summary>
		/// С заделкой тангенциально
		/// </summary>
		Tangent = 2,
		/// <summary>
		/// С заделкой биссекторно
		/// </summary>
		Bisector = 3
	}
}
