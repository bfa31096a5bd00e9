/*
 * Declares a delegate that takes text, height and oblique and returns a double.
 */
namespace Pelvira.Text
{
#pragma warning disable CS1591
    public delegate double MeasureDelegate( string text, double height, double oblique );
#pragma warning restore CS1591
}
