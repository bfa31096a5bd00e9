/*
 * Encodes the parts of a rod axis as bits, where each anchor value includes its extension bit.
 */
namespace Pelvira.ReinforcementsObsolete
{
    using System.Runtime.CompilerServices;

    using Pelvira.Base;

    public enum AxisFlags
    {
#pragma warning disable CS1591
        Body = 0x0,
        StartExtension = 0x01,
        /// <summary>
        /// StartAnker = 0x02 | 0x01 = 3 and EndAnker = 0x08 | 0x04 = 12, so Full = 3 | 12 = 15.
        /// </summary>
        StartAnker = 0x02 | StartExtension,
        EndExtension = 0x04,
        EndAnker = 0x08 | EndExtension,
        Full = StartAnker | EndAnker
#pragma warning restore CS1591
    }
}
