/*
 * Three update levels, numbered 0 to 2 in declaration order.
 */
namespace Pelvira.CustomObjectBase
{
    public enum UpdateLevel
    {
        kNormal,
        kSimpleGrouping,
        kComplexGrouping
    }
}
