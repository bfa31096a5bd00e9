/*
 * Declares a feature with a settable profile and five read-only variable IDs: height, angle and
 * three radii. It also has two height-type settings and three flags for reversed direction, open
 * state and inside wall.
 */
namespace Pelvira.Mc3D
{
	public interface ISmStamp : ISmFeature
	{
		McObjectId ProfileID { get; set; }
		McObjectId HeightVarID { get; }
		McObjectId AngleVarID { get; }
		McObjectId RadiusSketchVarID { get; }
		McObjectId RadiusBaseVarID { get; }
		McObjectId RadiusBottomVarID { get; }
		SheetSolidOpenStampHeightType OpenStampHeightType { get; set; }
		SheetSolidHeightType HeightType { get; set; }
		bool IsReversedDirection { get; set; }
		bool IsOpen { get; set; }
		bool IsWallInside { get; set; }
	}
}
