/*
 * Each member is a single bit, for example Body is 256, so combining with OR gives Axis | Body =
 * 257.
 */
namespace Pelvira.ReinforcementsObsolete
{
	public enum ExtParamFlags
	{
		Axis = (1 << 0),
		Side = (1 << 1),
		BaseSegments = (1 << 4),
		IntermediateSegments = (1 << 5),
		Body = (1 << 8),
		Ankers = (1 << 9),
		FailIfOutside = (1 << 12)
	}
}
