/*
 * Maps native curve addresses to their managed MbCurve3D wrappers, so an element seen again
 * resolves to the wrapper first stored for it. Add keeps the first entry for an address, lookups
 * and Detach go by address, and DetachAll empties the map.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TelvoVel
{
    internal class CurveWrapperMap
    {
        #region Constructors
        public CurveWrapperMap()
        {}
        public CurveWrapperMap( CurveWrapperMap other ) // Copy constructor
        {
            // The field initializer runs before this body, so the readonly Map is then replaced by
            // a new dictionary holding the same entries; the wrapper objects are shared, not
            // duplicated.
            Map = new Dictionary< System.IntPtr, BelneNor.MbCurve3D>( other.Map );
        }
        public CurveWrapperMap( System.Int32 size )
        {
            // size is the initial capacity; a negative value makes Dictionary throw
            // ArgumentOutOfRangeException.
            Map = new Dictionary< System.IntPtr, BelneNor.MbCurve3D>( size );
        }
        #endregion
        public readonly Dictionary< System.IntPtr, BelneNor.MbCurve3D > Map = new Dictionary< System.IntPtr, BelneNor.MbCurve3D >(); // curve native adresses to wrappers
        /// <summary>
        /// A key already present is left alone, so the first wrapper stored for an address stays in
        /// place.
        /// </summary>
        public void Add( System.IntPtr key, BelneNor.MbCurve3D mObj )
        {   if ( !Map.ContainsKey( key ))
                Map.Add( key, mObj );
        }
        /// <summary>
        /// Returns a live view of the keys: later changes show through it, and changing the map
        /// while enumerating it throws InvalidOperationException.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.IntPtr, BelneNor.MbCurve3D>.KeyCollection GetKeys()
        { return Map.Keys; }
        [return: MarshalAs( UnmanagedType.U1 )]
        public System.Boolean ContainsKey( System.IntPtr key ) { return Map.ContainsKey( key ); }
        public BelneNor.MbCurve3D this[System.IntPtr key]
        { 
            // An address with no entry throws KeyNotFoundException, so callers check ContainsKey
            // first.
            get{ return Map[key]; }
        }
        public void Detach( System.IntPtr key ) { Map.Remove( key ); }
        public void DetachAll() { Map.Clear(); }               

    }
}
