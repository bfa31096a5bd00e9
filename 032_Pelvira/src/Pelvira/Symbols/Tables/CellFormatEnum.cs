/*
 * Number is set to 1, so String becomes 2 and Number_Scientific 3.
 */
namespace Pelvira.Symbols.Tables
{
    /// <summary>
    /// ячейка
    /// </summary>
    public enum CellFormatEnum
    {
#pragma warning disable CS1591
        Auto = 0,
        Number = 1,
        String,
        Number_Scientific
#pragma warning restore CS1591
    }
}
