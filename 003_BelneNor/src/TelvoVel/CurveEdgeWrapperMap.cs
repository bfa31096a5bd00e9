/*
 * Maps native pointers to MbCurveEdge wrappers in the public Wrappers dictionary, holding at most
 * one wrapper per pointer; Add, ContainsKey, Detach and the indexer all act on that dictionary.
 */
using System;
using System.Collections.Generic;
using global::System.Security;
using global::System.Runtime.InteropServices;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.ExceptionServices;
#pragma warning disable 1591
namespace TelvoVel
{
    // Help class; supports mapping from unmanaged pointers to wrapper object
    // references:
    internal class CurveEdgeWrapperMap
    {
        public global::BelneNor.MbCurveEdge this[IntPtr key]
        {
            get
            {
                // A pointer not in the map raises KeyNotFoundException, so callers should test
                // ContainsKey first.
                return Wrappers[key];
            }
        }
        public CurveEdgeWrapperMap(CurveEdgeWrapperMap other)
        {
            // Copies key/value pairs: both maps refer to the same wrappers, while later Add or
            // Detach calls change only the map they are made on.
            Wrappers = new Dictionary<IntPtr, global::BelneNor.MbCurveEdge>(other.Wrappers);
        }
        public CurveEdgeWrapperMap(int size)
        {
            // Sets initial capacity only; the map is empty.
            Wrappers = new Dictionary<IntPtr, global::BelneNor.MbCurveEdge>(size);
        }
        /// <summary>
        /// Initialized before any constructor body runs; the copy and sized constructors then
        /// assign a dictionary of their own.
        /// </summary>
        public readonly Dictionary<IntPtr, global::BelneNor.MbCurveEdge> Wrappers = 
            new Dictionary<IntPtr, global::BelneNor.MbCurveEdge>();
        public CurveEdgeWrapperMap()
        {
        }
        public void Add(IntPtr key, global::BelneNor.MbCurveEdge mObj)
        {
            // If the pointer is already present the call is ignored, keeping the wrapper stored
            // first.
            if (!Wrappers.ContainsKey(key)) Wrappers.Add(key, mObj);
        }
        public Dictionary<IntPtr, global::BelneNor.MbCurveEdge>.KeyCollection GetKeys()
        {
            // Returns the dictionary's live key view, which reflects later additions and removals.
            return Wrappers.Keys;
        }
        public bool ContainsKey(IntPtr key)
        {
            return Wrappers.ContainsKey(key);
        }
        public void Detach(IntPtr key)
        {
            // Has no effect when the key is absent.
            Wrappers.Remove(key);
        }
        public void DetachAll()
        {
            Wrappers.Clear();
        }
    }
}
