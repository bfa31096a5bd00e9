/*
 * Left is 0, which makes it the default, and Right is 1.
 */
namespace Pelvira.NativeLineTypes
{
	public enum LinetypeActiveSides
	{
		Left,
		Right
	}
}
