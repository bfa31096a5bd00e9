/*
 * Maps each native function address to its managed wrapper, so the owning collection can reuse a
 * wrapper instead of creating another. The map is public, readonly and fixed once construction
 * finishes, but its contents can change: Add inserts only unseen addresses, Detach removes one
 * entry, and DetachAll clears all of them. Lookups through the indexer go straight to the
 * dictionary.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TelvoVel
{
    /// <summary>
    /// Holds MbFunction wrappers by native address (used in MbFunction_RPArray collection class)
    /// </summary>
    internal class FunctionWrapperMap
    {
        #region Constructors
        public FunctionWrapperMap()
        {}
        public FunctionWrapperMap( FunctionWrapperMap other) // Copy constructor
        {
            // The default initializer runs first and this body then replaces it with a dictionary
            // holding the same key-wrapper pairs, so both maps point at the same wrappers.
            Map = new Dictionary< System.IntPtr, BelneNor.MbFunction>( other.Map );
        }
        public FunctionWrapperMap( System.Int32 size )
        {
            // Sets only the starting capacity, which must not be negative.
            Map = new Dictionary< System.IntPtr, BelneNor.MbFunction>( size );
        }
        #endregion
        public readonly Dictionary< System.IntPtr, BelneNor.MbFunction > Map = new Dictionary< System.IntPtr, BelneNor.MbFunction >(); // function native adresses to wrappers
        /// <summary>
        /// Duplicate addresses are ignored, so an existing wrapper is never overwritten.
        /// </summary>
        public void Add( System.IntPtr key, BelneNor.MbFunction mObj )
        {   if ( !Map.ContainsKey( key ))
                Map.Add( key, mObj );
        }
        /// <summary>
        /// The returned KeyCollection stays linked to Map, so it reflects later additions and
        /// removals.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.IntPtr, BelneNor.MbFunction>.KeyCollection GetKeys()
        { return Map.Keys; }
        [return: MarshalAs( UnmanagedType.U1 )]
        public System.Boolean ContainsKey( System.IntPtr key ) { return Map.ContainsKey( key ); }
        public BelneNor.MbFunction this[System.IntPtr key]
        {
            // Throws KeyNotFoundException for an address that is not stored.
            get{ return Map[key]; }
        }
        /// <summary>
        /// Removing an absent address leaves the map unchanged.
        /// </summary>
        public void Detach( System.IntPtr key ) { Map.Remove( key ); }
        public void DetachAll() { Map.Clear(); }               
    }
}
