/*
 * No member is 0 or 1: Distance is 2 and Surface is 3, while Bend is 9001 and ParallelPlanes is
 * 9002.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidRuledExtrusionType
	{
		Distance = 2,
		Surface
	    , Bend = 9001, ParallelPlanes // names 012 uses
	}
}
