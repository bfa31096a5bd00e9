namespace Pelvira.Mc3D
{
	/// <summary>
	/// Implicit values 0 to 2, in the order shown.
	/// </summary>
	public enum SheetSolidBeadType
	{
		btRound,        // Круглый
		btVType,        // V-Образный
		btUType         // U-Образный
	    , Auto, Circular, Cone, Rect, Tetragonal // names 012 uses
	}
}
