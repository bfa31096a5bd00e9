/*
 * AllLength through RightOffset take the values 0 to 4. The members added after RightOffset carry
 * on from 5, so CenterOnThickness is 5 and SheetSolidBendRightSide is 23.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidBendLocationType
	{
		AllLength,
		Center,
		TwoIndent,
		LeftOffset,
		RightOffset
	    , CenterOnThickness, LeftInside, LeftUpByWidth, LeftUpOnThickness, Middle, OffsetFromLeftEnd, OffsetFromRightEnd, RightDownOnThickness, RightInside, RightOutside, SheetSolidBendArbitrary, SheetSolidBendCenter, SheetSolidBendLeftSide, SheetSolidBendRightSide // names 012 uses
	}
}
