namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// define the spec type
    /// </summary>
    public enum SpecType
    {
#pragma warning disable CS1591
        /// <summary>
        /// Undefined is -1, so a zero value means tSpcSimple.
        /// </summary>
        tSpcUndefined = -1,
        tSpcSimple = 0,
        tSpcTypeA = 1,
        tSpcTypeB = 2,
        tSpcLeader = 3,
        tSpcWiring = 4
#pragma warning restore CS1591
    }
}
