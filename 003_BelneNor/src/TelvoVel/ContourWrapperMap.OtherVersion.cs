/*
 * Maps native pointers to MbContour wrappers through one public Dictionary, Wrappers, so each
 * pointer resolves to the single wrapper stored for it.
 */
using System;
using System.Collections.Generic;
#pragma warning disable 1591
namespace TelvoVel
{
    // Help class; supports mapping from unmanaged pointers to wrapper object
    // references:
    internal class ContourWrapperMap
    {
        public global::BelneNor.MbContour this[IntPtr key]
        {
            get
            {
                // Throws KeyNotFoundException for a pointer not in the map; the array indexers
                // call ContainsKey first.
                return Wrappers[key];
            }
        }
        public ContourWrapperMap(ContourWrapperMap other)
        {
            // Copies the entries, so both maps share the same wrapper objects, but later changes
            // to one map do not affect the other.
            Wrappers = new Dictionary<IntPtr, global::BelneNor.MbContour>(other.Wrappers);
        }
        public ContourWrapperMap(int size)
        {
            // size only presets capacity; the map still starts empty.
            Wrappers = new Dictionary<IntPtr, global::BelneNor.MbContour>(size);
        }
        public readonly Dictionary<IntPtr, global::BelneNor.MbContour> Wrappers = 
            new Dictionary<IntPtr, global::BelneNor.MbContour>();
        public ContourWrapperMap()
        {
        }
        public void Add(IntPtr key, global::BelneNor.MbContour mObj)
        {
            // A second Add for a stored pointer is ignored, so the first wrapper stays.
            if (!Wrappers.ContainsKey(key)) Wrappers.Add(key, mObj);
        }
        public Dictionary<IntPtr, global::BelneNor.MbContour>.KeyCollection GetKeys()
        {
            return Wrappers.Keys;
        }
        public bool ContainsKey(IntPtr key)
        {
            return Wrappers.ContainsKey(key);
        }
        public void Detach(IntPtr key)
        {
            // Removing a pointer that is not in the map does nothing.
            Wrappers.Remove(key);
        }
        public void DetachAll()
        {
            Wrappers.Clear();
        }
    }
}
