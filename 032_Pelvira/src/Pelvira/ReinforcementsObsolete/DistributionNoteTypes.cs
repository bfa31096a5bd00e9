/*
 * Numbers distribution note types 0 to 2, from Simple at 0.
 */
namespace Pelvira.ReinforcementsObsolete
{
    public enum DistributionNoteTypes
    {
#pragma warning disable CS1591
        Simple = 0,
        Comb,
        Chain
#pragma warning restore CS1591
    }
}
