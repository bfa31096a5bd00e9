namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// spec standard partitions
    /// </summary>
    public enum SpecStandartPartitions
    {
#pragma warning disable CS1591
        ptnDocumentation = 0,
        /// <summary>
        /// Implicit values run 1 to 7; user partitions start at 100.
        /// </summary>
        ptnComplexes,
        ptnUnits,
        ptnDetails,
        ptnStandart,
        ptnOther,
        ptnMaterials,
        ptnPackages,
        ptnUserPartition = 100,

        // The names 008/024 (McSpec) give the partitions; PbInvalid asks for a new record id.
        Documentation = ptnDocumentation, Complexes = ptnComplexes, AssemblyUnits = ptnUnits, AssemblyParts = ptnDetails,
        StandardProducts = ptnStandart, OtherProducts = ptnOther, Materials = ptnMaterials, SetsOfProducts = ptnPackages,
        PbDocumentation = ptnDocumentation, PbInvalid = -1
#pragma warning restore CS1591
    }
}
