/*
 * The sign carries the direction: Cooriented is 1, Opposite is -1, and Closest is the default of
 * 0.
 */
namespace Pelvira.Mc3D
{
	public enum TangCtr3dAlignment
	{
		Tan3dCtrAlignmentClosest = 0,
		Tan3dCtrAlignmentCooriented = 1,
		Tan3dCtrAlignmentOpposite = -1
	}
}
