/*
 * Maps native pointers to MbSpaceItem wrappers and acts as the wrapper cache of
 * MbSpaceItem_RPArray. Each pointer gets one entry, and entries can be removed one at a time or
 * all at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelneNor;

namespace TelvoVel
{
    internal class MbSpaceItemWrapperMap
    {
        public readonly Dictionary<IntPtr, BelneNor.MbSpaceItem> entries = new Dictionary<IntPtr, BelneNor.MbSpaceItem>();

        /// <summary>
        /// Copies the pairs into a new dictionary. The two maps then hold the same wrapper objects,
        /// but each one's later changes stay separate.
        /// </summary>
        public MbSpaceItemWrapperMap(MbSpaceItemWrapperMap other)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbSpaceItem>(other.entries);
        }

        public MbSpaceItemWrapperMap(int size)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbSpaceItem>(size);
        }

        public MbSpaceItemWrapperMap()
        {
        }

        /// <summary>
        /// A duplicate key is ignored, so the wrapper stored first stays.
        /// </summary>
        public void Add(IntPtr key, BelneNor.MbSpaceItem mObj)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, mObj);
            }
        }

        public Dictionary<IntPtr, BelneNor.MbSpaceItem>.KeyCollection GetKeys()
        {
            return entries.Keys;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ContainsKey(IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException; check ContainsKey beforehand.
        /// </summary>
        public BelneNor.MbSpaceItem this[IntPtr key] => entries[key];

        public void Detach(IntPtr key)
        {
            // Removing an absent key leaves the map unchanged.
            entries.Remove(key);
        }

        public void DetachAll()
        {
            entries.Clear();
        }
    }
}
