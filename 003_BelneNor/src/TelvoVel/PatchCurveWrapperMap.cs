/*
 * Maps native patch-curve addresses to MbPatchCurve wrappers, so the same native object maps to
 * one managed wrapper. Entries are added only for new addresses, read by address through the
 * indexer or ContainsKey, and removed singly with Detach or all together with DetachAll.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TelvoVel
{
    internal class PatchCurveWrapperMap
    {
        #region Constructors
        public PatchCurveWrapperMap()
        {}
        public PatchCurveWrapperMap( PatchCurveWrapperMap other ) // Copy constructor
        {
            // After the default initializer, this replaces Map with a new dictionary holding the
            // other map's pairs, so both refer to the same wrapper objects.
            Map = new Dictionary< System.IntPtr, BelneNor.MbPatchCurve>( other.Map );
        }
        public PatchCurveWrapperMap( System.Int32 size )
        {
            // size is only the initial capacity; a negative value throws
            // ArgumentOutOfRangeException.
            Map = new Dictionary< System.IntPtr, BelneNor.MbPatchCurve>( size );
        }
        #endregion
        public readonly Dictionary< System.IntPtr, BelneNor.MbPatchCurve > Map = new Dictionary< System.IntPtr, BelneNor.MbPatchCurve >(); // curve native adresses to wrappers
        /// <summary>
        /// Leaves an existing entry untouched, so the first wrapper registered for an address wins.
        /// </summary>
        public void Add( System.IntPtr key, BelneNor.MbPatchCurve mObj )
        {   if ( !Map.ContainsKey( key ))
                Map.Add( key, mObj );
        }
        /// <summary>
        /// The KeyCollection follows Map live, so entries added or detached later show up in it.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.IntPtr, BelneNor.MbPatchCurve>.KeyCollection GetKeys()
        { return Map.Keys; }
        [return: MarshalAs( UnmanagedType.U1 )]
        public System.Boolean ContainsKey( System.IntPtr key ) { return Map.ContainsKey( key ); }
        public BelneNor.MbPatchCurve this[System.IntPtr key]
        { 
            // Throws KeyNotFoundException when the address has no entry.
            get{ return Map[key]; }
        }
        /// <summary>
        /// An absent key is ignored, because Dictionary.Remove only returns false.
        /// </summary>
        public void Detach( System.IntPtr key ) { Map.Remove( key ); }
        public void DetachAll() { Map.Clear(); }               

    }
}
