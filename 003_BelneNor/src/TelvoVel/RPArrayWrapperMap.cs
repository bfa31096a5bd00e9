/*
 * Keeps one MbSheetMetalBend_RPArray wrapper per native array pointer in a dictionary; Add keeps
 * the first wrapper for a key, and nothing here removes entries.
 */
using System;
using System.Collections.Generic;

namespace TelvoVel
{
    class RPArrayWrapperMap
    {
        public readonly Dictionary<IntPtr, BelneNor.MbSheetMetalBend_RPArray> wrappersByKey;

        public BelneNor.MbSheetMetalBend_RPArray this[IntPtr key]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown pointer, so callers test ContainsKey
                // first.
                return wrappersByKey[key];
            }
        }

        public RPArrayWrapperMap(int size)
        {
            wrappersByKey = new Dictionary<IntPtr, BelneNor.MbSheetMetalBend_RPArray>(size);
        }

        public void Add(IntPtr key, BelneNor.MbSheetMetalBend_RPArray mObj)
        {
            if(!wrappersByKey.ContainsKey(key))
            {
                wrappersByKey.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, BelneNor.MbSheetMetalBend_RPArray>.KeyCollection GetKeys()
        {
            return wrappersByKey.Keys;
        }

        public bool ContainsKey(IntPtr key)
        {
            return wrappersByKey.ContainsKey(key);
        }

        /// <summary>
        /// Returns the Dictionary's struct enumerator boxed as ValueType; callers must cast it back
        /// to enumerate.
        /// </summary>
        public ValueType GetEnumerator()
        {
            return wrappersByKey.GetEnumerator();
        }
    }
}
