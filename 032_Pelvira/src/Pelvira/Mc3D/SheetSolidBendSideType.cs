/*
 * FixedSide1, FixedSide2 and DoubleSidedBend are 0 to 2, and Center through Split continue at 3 to
 * 6.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidBendSideType
	{
		FixedSide1,
		FixedSide2,
		DoubleSidedBend
	    , Center, InnerOffset, OuterOffset, Split // names 012 uses
	}
}
