/*
 * Declares a feature with a settable profile and five read-only variable IDs: two distances,
 * thickness and radius. It also carries a SheetSolidExtrusionType and a reversed-direction flag.
 */
namespace Pelvira.Mc3D
{
	public interface ISmSolid : ISmFeature
	{
		McObjectId ProfileID { get; set; }
		McObjectId Dist1VarID { get; }
		McObjectId Dist2VarID { get; }
		McObjectId ThicknessVarID { get; }
		McObjectId RadiusVarID { get; }
		SheetSolidExtrusionType ExtrusionType { get; set; }
		bool IsReversedDirection { get; set; }
	}
}
