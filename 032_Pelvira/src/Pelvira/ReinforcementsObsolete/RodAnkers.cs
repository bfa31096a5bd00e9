/*
 * A angles take values 1 to 4 and AM angles 5 to 8, so each AM value equals its A value plus 4.
 */
namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>
    /// типы завершения стрежня
    /// </summary>
    public enum RodAnkers
    {
#pragma warning disable CS1591
        None = 0,
        A45 = 1, A90 = 2, A135 = 3, A180 = 4,
        AM45 = 5, AM90 = 6, AM135 = 7, AM180 = 8,
#pragma warning restore CS1591
    }

}
