/*
 * Each PrecisionN has the value N (Precision3 is 3), Integer is 0 and Auto is -1.
 */
namespace Pelvira.Symbols.Tables
{
    /// <summary>
    /// ячейка
    /// </summary>
    public enum CellPrecisionEnum
    {
#pragma warning disable CS1591
        Auto = -1,

        Integer = 0,
        Precision1,
        Precision2,
        Precision3,
        Precision4,
        Precision5,
        Precision6,
        Precision7,
        Precision8,
        Precision9
#pragma warning restore CS1591
    }
}
