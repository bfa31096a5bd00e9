namespace Pelvira.Mc3D
{
	/// <summary>
	/// Full is 0; the first two names and values match SheetSolidOpenStampHeightType.
	/// </summary>
	public enum SheetSolidHeightType
	{
		Full, //полная высота
		Outside, //внешняя
		Inside //внутренняя
	    , Open, Undefined // names 012 uses
	}
}
