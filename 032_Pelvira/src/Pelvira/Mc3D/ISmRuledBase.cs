/*
 * Declares the members that ISmRuledLine and ISmRuledSolid both inherit on top of ISmFeature: the
 * profile, the direction and normal flags, and the segmentation settings, plus read-only thickness
 * and radius variable IDs. Gap shift type, shift value and contour length are reached through
 * Get/Set method pairs rather than properties.
 */
namespace Pelvira.Mc3D
{
	public interface ISmRuledBase : ISmFeature
	{
		McObjectId ProfileID { get; set; }
		bool IsOppositeDirection { get; set; }
		double DistanceSurface { get; set; }
		McObjectId ThicknessVarID { get; }
		McObjectId RadiusVarID { get; }
		bool IsGuideByNorm { get; set; }
		bool IsGenerByNorm { get; set; }
		SheetSolidGapShiftType GetGapShiftType();
		void SetGapShiftType(SheetSolidGapShiftType enumElement);
		double GetShiftValue();
		void SetShiftValue(double value);
		double GetContourLength();
		void SetContourLength(double value);
		bool IsCylindricBends { get; set; }
		bool IsJoinByVertm { get; set; }
		double SegmentValue { get; set; }
		SheetSolidRuledSegmentationType SegmentationMethod { get; set; }
		double Coefficient { get; set; }
		bool IsAllowSegmentation { get; set; }
		bool ChangeDirection { get; set; }
	}
}
