/*
 * The eleven members are numbered 0 to 10 in declared order, and Front is the default.
 */
namespace Pelvira.Mc3D
{
	public enum ViewDirection
	{
		Front,
		Current,
		Top,
		Bottom,
		Left,
		Right,
		Back,
		IsoTopRight,
		IsoTopLeft,
		IsoBottomRight,
		IsoBottomLeft
	}
}
