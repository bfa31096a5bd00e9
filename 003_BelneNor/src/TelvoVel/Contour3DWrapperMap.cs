/*
 * Maps element pointers to MbContour3D wrappers in a Dictionary, so the same pointer can be
 * answered with the same wrapper. Add keeps the first wrapper stored for a key and ignores later
 * ones. Detach and DetachAll remove entries. The copy constructor builds a new dictionary holding
 * the other map's pairs, so both maps refer to the same wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TelvoVel
{
    internal class Contour3DWrapperMap
    {
        public readonly Dictionary<IntPtr, BelneNor.MbContour3D> entries = new Dictionary<IntPtr, BelneNor.MbContour3D>();

        public Contour3DWrapperMap(Contour3DWrapperMap other)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbContour3D>(other.entries);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a key that is not held, so ContainsKey should be checked
        /// first.
        /// </summary>
        public BelneNor.MbContour3D this[IntPtr key]
        {
            get
            {
                return entries[key];
            }
        }

        public void Add(IntPtr key, BelneNor.MbContour3D mObj)
        {
            if(!entries.ContainsKey(key))
                entries.Add(key, mObj);
        }

        public Dictionary<IntPtr, BelneNor.MbContour3D>.KeyCollection GetKeys()
        {
            return entries.Keys;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ContainsKey(IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// Removing a key that is not held leaves the map unchanged.
        /// </summary>
        public void Detach(IntPtr key)
        {
            entries.Remove(key);
        }

        public void DetachAll()
        {
            entries.Clear();
        }

        /// <summary>
        /// size is only the initial capacity; a negative value throws ArgumentOutOfRangeException.
        /// </summary>
        public Contour3DWrapperMap(int size)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbContour3D>(size);
        }

        public Contour3DWrapperMap()
        {
        }
    }
}
