/*
 * Full is 0 and Outside is 1, the same numbers those two names have in SheetSolidHeightType.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidOpenStampHeightType
	{
		Full,
		Outside
	}
}
