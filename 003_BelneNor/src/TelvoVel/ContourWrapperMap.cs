/*
 * Keeps one MbContour wrapper per element pointer in a Dictionary. Add is first-wins: a later
 * wrapper for a key already present is dropped. Detach removes one key, DetachAll empties the map,
 * and the copy constructor copies the other map's pairs into a new dictionary that shares their
 * wrappers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TelvoVel
{
    internal class ContourWrapperMap
    {
        public readonly Dictionary<IntPtr, BelneNor.MbContour> entries = new Dictionary<IntPtr, BelneNor.MbContour>();

        public ContourWrapperMap(ContourWrapperMap other)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbContour>(other.entries);
        }

        /// <summary>
        /// An absent key throws KeyNotFoundException, which is why lookups pair this indexer with
        /// ContainsKey.
        /// </summary>
        public BelneNor.MbContour this[IntPtr key]
        {
            get
            {
                return entries[key];
            }
        }

        public void Add(IntPtr key, BelneNor.MbContour mObj)
        {
            if(!entries.ContainsKey(key))
                entries.Add(key, mObj);
        }

        /// <summary>
        /// Returns a live view of the keys, so later Add and Detach calls show up in it, and
        /// changing the map while the view is being enumerated throws InvalidOperationException.
        /// </summary>
        public Dictionary<IntPtr, BelneNor.MbContour>.KeyCollection GetKeys()
        {
            return entries.Keys;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ContainsKey(IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        public void Detach(IntPtr key)
        {
            entries.Remove(key);
        }

        public void DetachAll()
        {
            entries.Clear();
        }

        public ContourWrapperMap(int size)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbContour>(size);
        }

        /// <summary>
        /// The field initializer supplies the empty dictionary in this case.
        /// </summary>
        public ContourWrapperMap()
        {
        }
    }
}
