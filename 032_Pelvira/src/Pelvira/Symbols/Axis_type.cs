/*
 * Numbers axis types 0 to 3, with Axis_type_unknown at 0.
 */
namespace Pelvira.Symbols
{
    public enum Axis_type
    {
#pragma warning disable CS1591
        Axis_type_unknown = 0,
        Axis_type_linear = 1,
        Axis_type_arc = 2,
        Axis_type_circ = 3
#pragma warning restore CS1591
    }
}
