/*
 * Numbers the two Arabic numeration styles, WithPoint at 0 and Simple at 1.
 */
namespace Pelvira.Symbols
{
    public enum ArabicNumerationType
    {
#pragma warning disable CS1591
        WithPoint = 0,
        Simple = 1
#pragma warning restore CS1591
    };
}
