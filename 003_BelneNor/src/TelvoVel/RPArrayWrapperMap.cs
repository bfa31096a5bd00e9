using System;
using System.Collections.Generic;

namespace TelvoVel
{
    /// <summary>
    /// Maps native sub-array addresses to their managed array wrappers; Add ignores keys already
    /// present.
    /// </summary>
    class RPArrayWrapperMap
    {
        public readonly Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend_RPArray> wrappersByKey;

        public NetMELROZO.MbSheetMetalBend_RPArray this[IntPtr key]
        {
            get
            {
                return wrappersByKey[key];
            }
        }

        public RPArrayWrapperMap(int size)
        {
            wrappersByKey = new Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend_RPArray>(size);
        }

        public void Add(IntPtr key, NetMELROZO.MbSheetMetalBend_RPArray mObj)
        {
            // An existing key keeps its first wrapper and the new one is ignored.
            if(!wrappersByKey.ContainsKey(key))
            {
                wrappersByKey.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, NetMELROZO.MbSheetMetalBend_RPArray>.KeyCollection GetKeys()
        {
            return wrappersByKey.Keys;
        }

        public bool ContainsKey(IntPtr key)
        {
            return wrappersByKey.ContainsKey(key);
        }

        /// <summary>
        /// Returns the dictionary's struct enumerator boxed as ValueType, so a caller has to cast
        /// it before enumerating.
        /// </summary>
        public ValueType GetEnumerator()
        {
            return wrappersByKey.GetEnumerator();
        }
    }
}
