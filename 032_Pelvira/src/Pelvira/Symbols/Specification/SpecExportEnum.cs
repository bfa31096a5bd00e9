namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// define the export template type
    /// </summary>
    public enum SpecExportEnum
    {
#pragma warning disable CS1591
        /// <summary>
        /// Undefined is -1, so the zero default means tAcad.
        /// </summary>
        tExpUndefined = -1,
        tAcad = 0,
        tExcel = 1,
        tTechnologiCS = 2,
        tDbf = 3,
        tCommon = 4,
        tProject = 5
#pragma warning restore CS1591
    }
}
