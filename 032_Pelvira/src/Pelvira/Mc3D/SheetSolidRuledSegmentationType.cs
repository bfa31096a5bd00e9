/*
 * These four values, 0 to 3, are the ones ISmRuledBase.SegmentationMethod takes, and sm_Quantity
 * is the default.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidRuledSegmentationType
	{
		sm_Quantity,
		sm_Length,
		sm_Angle,
		sm_Height
	}
}
