/*
 * For each angle the AM value is the A value plus 4, so A90 is 2 and AM90 is 6. None is 0.
 */
namespace Pelvira.ReinforcementsObsolete
{
	public enum RodAnkers
	{
		None = 0,
		A45 = 1,
		A90 = 2,
		A135 = 3,
		A180 = 4,
		AM45 = 5,
		AM90 = 6,
		AM135 = 7,
		AM180 = 8
	}
}
