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
        tSpcWiring = 4,

        // The document types 008/024 (McSpec) name.
        BOM = 5, PDM = 6, EDM = 7, SpecTypeStamp = 8, SpecTypeExplication = 9, SpecTypePartMarksFormat = 10
#pragma warning restore CS1591
    }
}
