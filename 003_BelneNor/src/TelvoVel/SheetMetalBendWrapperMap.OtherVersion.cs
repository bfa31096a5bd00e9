/*
 * Holds one MbSheetMetalBend wrapper per native element pointer for MbSheetMetalBend_RPArray. That
 * class looks wrappers up in its indexer, registers them in Add and Insert, and drops them in
 * RemoveInd and DetachAll.
 */
using System;
using System.Collections.Generic;

namespace TelvoVel
{
    class SheetMetalBendWrapperMap
    {
        public NetMELROZO.MbSheetMetalBend this[IntPtr key]
        {
            get
            {
                return wrappersByKey[key];
            }
        }

        public SheetMetalBendWrapperMap(SheetMetalBendWrapperMap other)
        {
            wrappersByKey = new Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend>(other.wrappersByKey);
        }

        public SheetMetalBendWrapperMap(int size)
        {
            wrappersByKey = new Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend>(size);
        }

        public readonly Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend> wrappersByKey = new Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend>();

        public SheetMetalBendWrapperMap()
        {
        }

        public void Add(IntPtr key, NetMELROZO.MbSheetMetalBend mObj)
        {
            // A key already present keeps its first wrapper, so a second Add for the same pointer
            // is silently ignored rather than throwing.
            if(!wrappersByKey.ContainsKey(key))
            {
                wrappersByKey.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend>.KeyCollection GetKeys()
        {
            return wrappersByKey.Keys;
        }

        public bool ContainsKey(IntPtr key)
        {
            return wrappersByKey.ContainsKey(key);
        }

        public void Detach(IntPtr key)
        {
            // Removing an absent key does nothing; a removed wrapper is only dropped from the map,
            // and nothing is called on it.
            wrappersByKey.Remove(key);
        }

        public void DetachAll()
        {
            wrappersByKey.Clear();
        }
    }
}
