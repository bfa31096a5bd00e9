/*
 * AngleBend is 0, which makes it the default, and ComplementaryAngle is 1.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidAngleType
	{
		AngleBend,
		ComplementaryAngle
	}
}
