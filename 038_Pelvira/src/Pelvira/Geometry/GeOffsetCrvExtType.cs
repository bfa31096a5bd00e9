namespace Pelvira.Geometry
{
	/// <summary>
	/// Способы соединения сегментов эквидистантной кривой.
	/// </summary>
	public enum GeOffsetCrvExtType
	{
		/// <summary>
		/// Values are fixed explicitly, so reordering members does not change them.
		/// </summary>
		Fillet = 0,
		Chamfer = 1,
		Extend = 2,
	    Arc = 9001 // names 012 uses
	}
}
