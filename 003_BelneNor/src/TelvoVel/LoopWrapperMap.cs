/*
 * Maps native loop addresses to managed MbLoop wrappers so one native loop resolves to one stored
 * wrapper. Add keeps the first wrapper for an address, the indexer and ContainsKey look up by
 * address, and Detach or DetachAll remove one entry or all of them.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace TelvoVel
{
    internal class LoopWrapperMap
    {
        #region Constructors
        public LoopWrapperMap()
        {}
        public LoopWrapperMap( LoopWrapperMap other ) // Copy constructor
        {
            // The body swaps the initializer's empty dictionary for one holding the same entries;
            // the wrapper objects themselves are shared between the two maps.
            Map = new Dictionary< System.IntPtr, BelneNor.MbLoop>( other.Map );
        }
        public LoopWrapperMap( System.Int32 size )
        {
            // Starting capacity; Dictionary rejects a negative value with
            // ArgumentOutOfRangeException.
            Map = new Dictionary< System.IntPtr, BelneNor.MbLoop>( size );
        }
        #endregion
        public readonly Dictionary< System.IntPtr, BelneNor.MbLoop > Map = new Dictionary< System.IntPtr, BelneNor.MbLoop >(); // loop native adresses to wrappers
        /// <summary>
        /// If the address is already present, the call does nothing and the earlier wrapper
        /// remains.
        /// </summary>
        public void Add( System.IntPtr key, BelneNor.MbLoop mObj )
        {   if ( !Map.ContainsKey( key ))
                Map.Add( key, mObj );
        }
        /// <summary>
        /// A live view of the keys: modifying the map while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.IntPtr, BelneNor.MbLoop>.KeyCollection GetKeys()
        { return Map.Keys; }
        [return: MarshalAs( UnmanagedType.U1 )]
        public System.Boolean ContainsKey( System.IntPtr key ) { return Map.ContainsKey( key ); }
        public BelneNor.MbLoop this[System.IntPtr key]
        { 
            // A missing address raises KeyNotFoundException, so ContainsKey should be tested
            // first.
            get{ return Map[key]; }
        }
        public void Detach( System.IntPtr key ) { Map.Remove( key ); }
        public void DetachAll() { Map.Clear(); }               

    }
}
