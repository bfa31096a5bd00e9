/*
 * Lists the fixed choices used by the checking code: the kind of comparison, the numeric matching
 * modes (limits, ranges, lists, formula), the string matching modes (equality, list, regex), and
 * the class of object being checked.
 */
namespace DalmeDex.CheckIM
{
    public enum Comparator
    {
        Equality,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual,
        List,
        Regex,
        Formula
    }

    public enum NumericCompareMode
    {
        EqualsToLeftLimit,
        NotEqualsToLeftLimit,
        LessStrictly,
        LessNotStrictly,
        GreaterStrictly,
        GreaterNotStrictly,
        InRangeBothStrictly,
        InRangeBothNotStrictly,
        InRangeLeftStrictlyRightNotStrictly,
        InRangeLeftNotStrictlyRightStrictly,
        InList,
        NotInList,
        Formula
    }

    public enum StringCompareMode
    {
        Equals,
        NotEquals,
        InList,
        NotInList,
        Regex
    }

    public enum ObjectClass
    {
        Ifc,
        Flat,
        Other
    }
}
