/*
 * Every member has an explicit value from 0 to 5, so reordering members leaves each number
 * unchanged.
 */
namespace Pelvira.Mc3D
{
	public enum LoftCondition
	{
		Free = 0,
		Tangent = 1,
		Smooth = 2,
		SharpPoint = 3,
		TangentToPlane = 4,
		Direction = 5
	}
}
