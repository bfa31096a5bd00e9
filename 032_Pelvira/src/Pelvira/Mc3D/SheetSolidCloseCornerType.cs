namespace Pelvira.Mc3D
{
	/// <summary>
	/// Implicit values 0 to 2; reordering changes the stored meaning.
	/// </summary>
	public enum SheetSolidCloseCornerType
	{
		ccRip,      // Отрыв
		ccOverlap,  // С перекрытием
		ccTight     // Впритык
		, Join, Cut, Open, LoopIn, LoopOut, Ellips, WeldOverlay, SheetSolidSingleCorner // 012's names (3 on)
	}
}
