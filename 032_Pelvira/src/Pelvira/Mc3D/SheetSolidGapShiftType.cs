/*
 * gsAngle through gsSegmentRatio are 0 to 3, and ByGap, ByWidth and Extremum are 4 to 6.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidGapShiftType
	{
		gsAngle,
		gsLength,
		gsRatio,
		gsSegmentRatio
	    , ByGap, ByWidth, Extremum // names 012 uses
	}
}
