using System;

namespace Pelvira.Mc3D
{
	/// <summary>
	/// Closed is pinned to 0 and the rest follow in order, up to CenteredContour at 6.
	/// </summary>
	public enum SheetSolidCurlingType
	{
		Closed = 0,         // Закрытая гибка
		Opened,             // Открытая гибка
		SType,              // S-образная гибка
		Double,             // Двойная гибка
		OpenLoop,           // Открытая петля
		ClosedLoop,         // Закрытая петля
		CenteredContour     // Гибка по центральному контору.
	    , Centered = 9001, DoubleShelf, Loop, None, Radius, Shelf, Straight, VariableRadiusCurl, VariableRadiusLoop, VariableRadiusWrap // names 012 uses
	}
}
