/*
 * None is 9 and Unknown is 11, so the default of 0 is BendLineInside rather than either of them.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidDisplacementType
	{
		BendLineInside,
		BendLineOutside,
		ByProjection,
		AlongFoldLine
	    , Center, ExtConcaveSide, ExtConvexSide, Inner, KCoefficient, None, Outer, Unknown // names 012 uses
	}
}
