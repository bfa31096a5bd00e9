/*
 * The values run from 0 to 3 in declared order, and Regular is the default of 0.
 */
namespace Pelvira.Mc3D
{
	public enum LoftType
	{
		Regular,
		WithRails,
		WithCenterLine,
		WithAreaGraphSections
	}
}
