namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// spec leader head type
    /// </summary>
    public enum SpecLeaderHeadType
    {
#pragma warning disable CS1591
        /// <summary>
        /// NONE is 0, so an unset value means no head.
        /// </summary>
        SL_HEAD_NONE = 0,
        SL_HEAD_LINE = 1,
        SL_HEAD_CIRCLE = 2,
        SL_HEAD_GB = 3
#pragma warning restore CS1591
    }
}
