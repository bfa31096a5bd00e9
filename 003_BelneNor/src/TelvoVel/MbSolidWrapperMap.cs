/*
 * Maps native pointers to MbSolid wrappers and serves as the wrapper cache of MbSolid_RPArray. A
 * pointer is stored at most once, and entries are removed singly or all together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelneNor;

namespace TelvoVel
{
    internal class MbSolidWrapperMap
    {
        public readonly Dictionary<IntPtr, BelneNor.MbSolid> entries = new Dictionary<IntPtr, BelneNor.MbSolid>();

        /// <summary>
        /// Copies the pairs into a new dictionary. Both maps then share the same wrapper objects,
        /// but later adds and removes stay separate.
        /// </summary>
        public MbSolidWrapperMap(MbSolidWrapperMap other)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbSolid>(other.entries);
        }

        public MbSolidWrapperMap(int size)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbSolid>(size);
        }

        public MbSolidWrapperMap()
        {
        }

        /// <summary>
        /// A pointer already present keeps its first wrapper; the new one is dropped without error.
        /// </summary>
        public void Add(IntPtr key, BelneNor.MbSolid mObj)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, BelneNor.MbSolid>.KeyCollection GetKeys()
        {
            return entries.Keys;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ContainsKey(IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key, so callers test ContainsKey first.
        /// </summary>
        public BelneNor.MbSolid this[IntPtr key] => entries[key];

        public void Detach(IntPtr key)
        {
            // Removing an absent key does nothing.
            entries.Remove(key);
        }

        public void DetachAll()
        {
            entries.Clear();
        }
    }
}
