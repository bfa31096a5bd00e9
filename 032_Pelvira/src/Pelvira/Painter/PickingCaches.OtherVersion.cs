/*
 * Undefined is 0 and the default, and Component through Detailed are 1 to 3.
 */
namespace Pelvira.Painter
{
	public enum PickingCaches
	{
		Undefined = 0,
		Component,
		L21,
		Detailed
	}
}
