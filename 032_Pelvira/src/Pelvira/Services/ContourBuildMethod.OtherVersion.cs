/*
 * Clean is 0 and the default, and the other methods are numbered 1 to 7 in declared order.
 */
namespace Pelvira.Services
{
	public enum ContourBuildMethod
	{
		Clean = 0,
		Full,
		Rectangle,
		Polyline,
		Vertecies,
		Magnet,
		RectangleBy2Points,
		RectangleBy3Points
	}
}
