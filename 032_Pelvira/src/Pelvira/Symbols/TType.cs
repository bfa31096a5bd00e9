/*
 * Numbers the four text types 0 to 3 with explicit values.
 */
namespace Pelvira.Symbols
{
    public enum TType
    {
#pragma warning disable CS1591
        TehReq = 0,
        TehDescr = 1,
        TT = 2,
        TD = 3
#pragma warning restore CS1591
    }
}
