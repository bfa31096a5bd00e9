/*
 * Shares member names with DistributionMarkTypes but not values: NoteDiameterClass is 2 here and 5
 * there.
 */
namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>
    /// типы разметки
    /// </summary>
    public enum RodMarkTypes
    {
#pragma warning disable CS1591
        None = 0,
        NotePosition,
        NoteDiameterClass,
        NoteDiameterClassLength
#pragma warning restore CS1591
    }

}
