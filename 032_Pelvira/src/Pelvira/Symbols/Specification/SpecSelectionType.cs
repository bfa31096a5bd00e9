/*
 * Numbers object selection types 0 to 4, with tSelectAll at 0 and explicit values throughout.
 */
namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// selection objects type
    /// </summary>
    public enum SpecSelectionType
    {
#pragma warning disable CS1591
        tSelectAll = 0,
        tSelectPartition = 1,
        tSelectWithPositions = 2,
        tSelectPositionPerformances = 3,
        tSelectRecordsUnitedInPerformace = 4
#pragma warning restore CS1591
    }
}
