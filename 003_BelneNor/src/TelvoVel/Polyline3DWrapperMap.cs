/*
 * Maps native polyline addresses to their MbPolyline3D wrappers for MbPolyline3D_RPArray, so each
 * address keeps one wrapper. Adding an existing key is ignored, and removal only forgets entries.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace TelvoVel
{
    using IntPtr = System.IntPtr;
	using BelneNor;
	class Polyline3DWrapperMap {
		/// <summary>
		/// The copy has its own Dictionary holding the same key and wrapper references; adding to
		/// or removing from one map leaves the other unchanged.
		/// </summary>
		public Polyline3DWrapperMap(Polyline3DWrapperMap other){
			Entries = new Dictionary<IntPtr, MbPolyline3D>(other.Entries);
	    } 
	    /// <summary>
	    /// Size is only the starting capacity of the Dictionary; a negative value makes the
	    /// Dictionary constructor throw ArgumentOutOfRangeException.
	    /// </summary>
	    public Polyline3DWrapperMap(int size){ 
			Entries = new Dictionary<IntPtr, MbPolyline3D>(size);
	    }
        public readonly System.Collections.Generic.Dictionary<IntPtr, MbPolyline3D> Entries = new System.Collections.Generic.Dictionary<IntPtr, MbPolyline3D>();

        public Polyline3DWrapperMap() { }
        /// <summary>
        /// For a duplicate key the first wrapper wins and mObj is discarded without an error.
        /// </summary>
        public void Add(IntPtr key, MbPolyline3D mObj)
        {
            if (Entries.ContainsKey(key))
                return;
            Entries.Add(key, mObj);
        }
        public Dictionary<IntPtr, MbPolyline3D>.KeyCollection GetKeys()
        {
            return Entries.Keys;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ContainsKey(IntPtr key)
        {
            return Entries.ContainsKey(key);
        }
        public MbPolyline3D this[IntPtr key] {
			// An absent key throws KeyNotFoundException; call ContainsKey first.
			get{ return Entries[key]; }
		}
        public void Detach(IntPtr key)
        {
            // Removing a key that is not present does nothing.
            Entries.Remove(key);
        }
        public void DetachAll() 
        {
            Entries.Clear();
        }
    }
}
