namespace Pelvira.Mc3D
{
	/// <summary>
	/// Kinds of sheet-metal features; 012 passes a kind's number as its reference-key algorithm version.
	/// </summary>
	public enum SheetSolidType
	{
		OverSegmentBend = 8
	}
}
