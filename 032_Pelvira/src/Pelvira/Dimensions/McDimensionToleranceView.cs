/*
 * Tolerance display modes 0–5; All is 0 and None is 5.
 */
namespace Pelvira.Dimensions
{
    public enum McDimensionToleranceView
    {
        All = 0,
        ValuesOnly = 1,
        FitInLine = 2,
        FitIn2Lines = 3,
        FieldOnly = 4,
        None = 5
    }
}
