/*
 * Final through FullBothEdges are 0 to 4, so Final is the default. Arc through tlSeparateAndExtend
 * continue at 5 to 11.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidJumpingType
	{
		Final, //до конечного ребра
		Symmetric,
		FullInitialEdge,
		FullFinalEdge,
		FullBothEdges
	    , Arc, Straight, tlIntervalAndExtend, tlIntervalAndSeparate, tlIntervalAndSeparateFirstEdge, tlIntervalFirstEdge, tlSeparateAndExtend // names 012 uses
	}
}
