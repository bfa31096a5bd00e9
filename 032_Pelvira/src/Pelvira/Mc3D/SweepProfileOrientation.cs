/*
 * NormalToPath is 0, which makes it the default, and ParallelToOriginalProfile is 1.
 */
namespace Pelvira.Mc3D
{
	public enum SweepProfileOrientation
	{
		NormalToPath,
		ParallelToOriginalProfile
	}
}
