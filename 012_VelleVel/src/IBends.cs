/*
 * Contract for objects that expose a sequence of SheetMetalBend items.
 */
using System.Collections.Generic;

namespace VelleVel
{
    public interface IBends
    {
        IEnumerable<SheetMetalBend> Bends { get; }
    }
}
