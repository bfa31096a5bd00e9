/*
 * Lists contour build methods with explicit values 0 to 9, so the members keep their numbers if
 * they are reordered.
 */
namespace Pelvira.Services
{
    public enum ContourBuildMethod
    {
#pragma warning disable CS1591
        Clean = 0,
        Full = 1,
        Rectangle = 2,
        Polyline = 3,
        Vertecies = 4,
        Magnet = 5,
        RectangleBy2Points = 6,
        RectangleBy3Points = 7,
        CircleByCenterAndRadius = 8,
        CircleBy2Points = 9
#pragma warning restore CS1591
    }

}
