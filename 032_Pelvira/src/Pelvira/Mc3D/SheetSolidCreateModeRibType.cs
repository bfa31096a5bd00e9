namespace Pelvira.Mc3D
{
	/// <summary>
	/// Each mode names the two inputs that set the prism: two sides, bend length with angle, or
	/// height with angle.
	/// </summary>
	public enum SheetSolidCreateModeRibType
	{
		ByTwoSides,    // Создать криволинейную призму по двум сторонам.
		BySideAndAngle,    // Создать криволинейную призму по длине линии сгиба и углу между сторонами.
		ByDepthAndAngle    // Создать криволинейную призму по высоте и углу между сторонами.
	    , HeightAndAngle, Length, LengthAndAngle, RibFreeProfile, RibPrismAndCylindricProfile, RibPrismProfile // names 012 uses
	}
}
