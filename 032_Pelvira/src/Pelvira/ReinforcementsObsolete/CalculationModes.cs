/*
 * Numbers calculation modes 0 to 2 with explicit values.
 */
namespace Pelvira.ReinforcementsObsolete
{
    public enum CalculationModes
    {
#pragma warning disable CS1591
        byItems = 0,
        byRunningMeters = 1,
        byLength = 2
#pragma warning restore CS1591
    }

}
