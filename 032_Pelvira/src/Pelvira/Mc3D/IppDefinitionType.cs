/*
 * Unknown through Fixed are numbered 0 to 5, while Arr_Circ is 101 and Arr_Rect is 102.
 */
namespace Pelvira.Mc3D
{
	public enum IppDefinitionType
	{
		Unknown,
		TwoEdges,
		TwoVertices,
		Concentric,
		Radial,
		Fixed,
		Arr_Circ = 100 + 1,
		Arr_Rect = 100 + 2
	}
}
