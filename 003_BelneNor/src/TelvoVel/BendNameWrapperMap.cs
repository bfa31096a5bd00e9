/*
 * Maps native sub-array addresses to their managed MbSMBendNames_RPArray wrappers, with the
 * dictionary capacity fixed at construction. Add keeps the first wrapper stored for a key and
 * silently ignores later ones.
 */
using System;
using System.Collections.Generic;
using BelneNor;

namespace TelvoVel
{
    internal class BendNameWrapperMap
    {
        public readonly Dictionary<IntPtr, MbSMBendNames_RPArray> Entries;

        /// <summary>
        /// Throws KeyNotFoundException for a missing key, so callers check ContainsKey first.
        /// </summary>
        public MbSMBendNames_RPArray this[IntPtr key] => Entries[key];

        public BendNameWrapperMap(System.Int32 size)
        {
            Entries = new Dictionary<IntPtr, MbSMBendNames_RPArray>(size);
        }

        public void Add(IntPtr key, BelneNor.MbSMBendNames_RPArray mObj)
        {
            if (!Entries.ContainsKey(key))
            {
                Entries.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, MbSMBendNames_RPArray>.KeyCollection GetKeys()
        {
            return Entries.Keys;
        }

        public bool ContainsKey(IntPtr key)
        {
            return Entries.ContainsKey(key);
        }

        public ValueType GetEnumerator()
        {
            return Entries.GetEnumerator();
        }

    }
}
