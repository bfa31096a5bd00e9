/*
 * Join is 1 and the following members count on to Inplace at 6. Concatenation is 9001, so Subtract
 * ends at 9004.
 */
namespace Pelvira.Mc3D
{
	public enum PartFeatureOperation
	{
		Unknown = 0,
		Join = 1,
		Intersect,
		Cut,
		Surface,
		NewBody,
		Inplace
	    , Concatenation = 9001, PFO_BOOLEAN, PartFeatureOperation_Shell, Subtract // names 012 uses
	}
}
