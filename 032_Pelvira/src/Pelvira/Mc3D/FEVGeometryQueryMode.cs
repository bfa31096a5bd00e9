using System;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    /// <summary>
    /// Режим запроса геометрии
    /// </summary>
    [Flags]
    public enum FEVGeometryQueryMode
    {
        /// <summary>
        /// IdMatch values share the low nibble and are not separate bits: 3 equals 1 | 2. Compare
        /// (mode &amp; IdMatchMask) to a value; HasFlag(IdMatchExact) is also true for AnyPossible.
        /// </summary>
        IdMatchExact = 0x0001,
        IdMatchExactAndModified = 0x0002,
        IdMatchAnyPossible = 0x0003,
        IdMatchMask = 0x000F,

        /// <summary>
        /// Cache values work the same way in the 0x00F0 nibble. CacheIgnore (0x30) equals CacheAuto
        /// | CacheForce, so test with CacheMask.
        /// </summary>
        CacheAuto = 0x0010,
        CacheForce = 0x0020,
        CacheIgnore = 0x0030,
        CacheMask = 0x00F0,


        /// <summary>
        /// EnvelopeExact and CacheLock are real single bits and can be tested on their own.
        /// </summary>
        EnvelopeExact = 0x0100,

        /// <summary> flag that lock cache - cache value will be as they are in lock-time </summary>
        CacheLock = 0x0200,

        /// <summary>
        /// AnyPossible is 0x0013 and ExactGeometry is 0x0111.
        /// </summary>
        AnyPossible = IdMatchAnyPossible | CacheAuto,
        ExactGeometry = IdMatchExact | CacheAuto | EnvelopeExact,
        Outer = 0x0400,
    }

}
