/*
 * Wraps native containers (a vector of MbSurface pointers, a pointer array of
 * MbShellsIntersectionData and an array of MbCartPoint3D) and several native bend objects in
 * managed classes. Each wrapper keeps a raw native pointer and an ownership flag, and forwards
 * every operation to a Module1 call. GC.KeepAlive(this) follows each call so the wrapper stays
 * reachable until the native call returns. The enumerators start in a reset state, in which the
 * first MoveNext stays on index 0 and each later call advances by one. The pointer array also
 * keeps its element wrappers in a WrapperCache keyed by native address, so reading the same
 * element twice returns the same wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using TelvoVel;


namespace BelneNor
{
	public sealed partial class MbSurfacePtr_StdVector : IEnumerable<MbSurface>, IDisposable
	{
		/// <summary>
		/// Native vector this wrapper forwards to; it is null if the public constructor's
		/// allocation returned null.
		/// </summary>
		private unsafe Native.LayoutRecord71* m_nv;
		/// <summary>
		/// True only when the public constructor allocated the vector, so only then does
		/// DestroyNative destroy and free it.
		/// </summary>
		private bool m_pointerOwner;

		/// <summary>
		/// Allocates 24 bytes and constructs the vector in them, so this wrapper owns the result
		/// and must be disposed to release it.
		/// </summary>
		public unsafe MbSurfacePtr_StdVector( )
		{
			Native.LayoutRecord71* memory = (Native.LayoutRecord71*)Module1.@new( 24ul );
			m_nv = null != memory ? Module1.njw( memory ) : null; // allocation and construction
			m_pointerOwner = true;
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Borrows a vector owned elsewhere; because m_pointerOwner is false, disposing this
		/// wrapper leaves the native vector alone.
		/// </summary>
		internal unsafe MbSurfacePtr_StdVector( Native.LayoutRecord71* src )
		{
			m_nv = src;
			m_pointerOwner = false;
		}

		/// <summary>
		/// NPtr and NRef both return the same stored pointer without any check, so either may be
		/// null.
		/// </summary>
		internal unsafe Native.LayoutRecord71* MbSurfacePtr_StdVectorNPtr( )
		{
			return m_nv;
		}

		internal unsafe Native.LayoutRecord71* MbSurfacePtr_StdVectorNRef( )
		{
			return m_nv;
		}

		/// <summary>
		/// Destroys and frees the 24-byte block only for an owning wrapper. Non-owning wrappers
		/// keep m_nv unchanged.
		/// </summary>
		private unsafe void DestroyNative( )
		{
			if( m_pointerOwner )
			{
				Native.LayoutRecord71* thisObj = m_nv;

				if( null != thisObj )
				{
					Module1.njv( thisObj ); // destroy manually
					Module1.delete( thisObj, 24ul ); // deallocation
				}
				// Clearing the pointer makes a second Dispose skip the native destroy and free.
				m_nv = null;
			}
			GC.KeepAlive( this );
		}

		public IEnumerator<MbSurface> GetEnumerator( )
		{
			return new Enumerator( this );
		}

		/// <summary>
		/// Returns the concrete Enumerator rather than the interface, which gives callers access to
		/// MoveTo.
		/// </summary>
		public Enumerator GetEnumeratorEx( )
		{
			return new Enumerator( this );
		}
		internal IEnumerator __GetEnumerator( )
		{
			return GetEnumerator( );
		}
		
		IEnumerator IEnumerable.GetEnumerator( )
		{
			return this.__GetEnumerator( );
		}
		
		public unsafe bool Empty
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				bool tmpRet;
				tmpRet = Module1.njl( m_nv );
				// Same pattern in every member below: read or act through the native call first,
				// then keep the wrapper alive past that call.
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe ulong Size
		{
			get
			{
				ulong tmpRet;
				tmpRet = Module1.njk( m_nv );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe ulong MaxSize
		{
			get
			{
				ulong tmpRet;
				tmpRet = Module1.njj( m_nv );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		/// <summary>
		/// Write-only; the value goes straight to the native reserve call and nothing is read back.
		/// </summary>
		public unsafe ulong Reserve
		{
			set
			{
				Module1.njr( m_nv, value );
				GC.KeepAlive( this );
			}
		}

		public unsafe ulong Capacity
		{
			get
			{
				ulong tmpRet;
				tmpRet = Module1.nji( m_nv );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe void ShrinkToFit( )
		{
			Module1.njq( m_nv );
			GC.KeepAlive( this );
		}

		public unsafe void Clear( )
		{
			Module1.njn( m_nv );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Delegates to PushBack, so collection initializers and Add share one append path.
		/// </summary>
		public void Add( MbSurface v )
		{
			
			PushBack(v);
		
		}
		
		public unsafe void PopBack( )
		{
			Module1.njp( m_nv );
			GC.KeepAlive( this );
		}

		public unsafe void Resize( ulong newSize )
		{
			Module1.njs( m_nv, newSize );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// The disposing flag is ignored; both paths only run DestroyNative.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
		{
			DestroyNative( );
		}

		/// <summary>
		/// Suppressing finalization after the native release keeps the release from running again
		/// from the finalizer queue.
		/// </summary>
		public void Dispose( )
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}		
		
		
		
		public sealed class Enumerator : IEnumerator<MbSurface>
		{
			MbSurfacePtr_StdVector m_v;
			bool m_resetState;
			ulong m_index;

			internal Enumerator( MbSurfacePtr_StdVector v )
			{
				m_v = v;
				Reset( );
			}

			/// <summary>
			/// Example with Size 3: after Reset, calls return true at index 0, then at 1 and 2,
			/// then false once the index reaches 3. Any further call returns false without moving.
			/// With Size 0 the first call returns false.
			/// </summary>
			[return: MarshalAs( UnmanagedType.U1 )]
			public bool MoveNext( )
			{
				ulong index = m_index;
				if( index >= m_v.Size )
					return false;
				if( m_resetState ) m_resetState = false;
				else ++m_index;

				return m_index < m_v.Size;
			}

			/// <summary>
			/// Throws IndexOutOfRangeException when index is at or past Size. Clearing the reset
			/// state means the next MoveNext advances to index + 1 instead of staying put.
			/// </summary>
			public void MoveTo( ulong index )
			{
				if( index >= m_v.Size )
					throw new IndexOutOfRangeException( );

				m_index = index;
				m_resetState = false;
			}

			public void Reset( )
			{
				m_resetState = true;
				m_index = 0;
			}

			/// <summary>
			/// Dereferences the element slot at m_index and passes the stored pointer to
			/// ActualTypeObjFactory.wjl, then casts the result to MbSurface. It does not check the
			/// index against Size.
			/// </summary>
			public unsafe MbSurface Current
			{
				get
				{
					MbSurface tmpRet;
					tmpRet = (MbSurface)( ActualTypeObjFactory.wjl( *Module1.njh( m_v.MbSurfacePtr_StdVectorNRef( ), m_index ) ) );
					GC.KeepAlive( this );
					return tmpRet;
				}
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			[HandleProcessCorruptedStateExceptions]
			protected void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
			{
			}

			public void Dispose( )
			{
				Dispose( true );
				GC.SuppressFinalize( this );
			}
		}
	}

	public partial class MbSMBendNames : MbBendValues
	{
	    internal unsafe MbSMBendNames(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		/// <summary>
		/// NPtr and NRef reinterpret the base class's root pointer as this derived native type.
		/// </summary>
		internal unsafe global::MbSMBendNames* NPtr
		{
			get { return (global::MbSMBendNames*)this.RootNPtr; }
		}

		internal unsafe global::MbSMBendNames* NRef
		{
			get { return (global::MbSMBendNames*)this.RootNPtr; }
		}

		public unsafe IntPtr MPtr
		{
            get {
                return new IntPtr(this.RootNPtr);
            }
			// Repoints this wrapper at the given address by passing false for both ReplaceNPtr
			// flags.
			set { ReplaceNPtr( (global::MbBendValues*)value.ToPointer( ), false, false ); }
		}

		/// <summary>
		/// Passes both native pointers and the tolerance to the native comparison. A null other
		/// throws NullReferenceException when RootNPtr is read.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		public unsafe bool IsSame( MbSMBendNames other, double accuracy )
		{
			bool tmpRet;
			global::MbSMBendNames* otherPtr = (global::MbSMBendNames*)other.RootNPtr;
			tmpRet = Module1.tnw( (global::MbSMBendNames*)this.RootNPtr, otherPtr, accuracy );
			GC.KeepAlive( this );
			return tmpRet;
		}

	}
}

namespace TelvoVel
{
	/// <summary>
	/// Maps native addresses to the managed MbShellsIntersectionData wrappers created for them, so
	/// a native element maps to at most one cached wrapper.
	/// </summary>
	class WrapperCache
	{
		public readonly Dictionary<IntPtr, BelneNor.MbShellsIntersectionData> wrappers = new Dictionary<IntPtr, BelneNor.MbShellsIntersectionData>( );

		public WrapperCache( )
		{ }

		/// <summary>
		/// Copies the entries into a new dictionary; both caches then point at the same wrapper
		/// objects.
		/// </summary>
		public WrapperCache( WrapperCache other )
		{
			wrappers = new Dictionary<IntPtr, BelneNor.MbShellsIntersectionData>( other.wrappers );
		}

		/// <summary>
		/// The size only presets the dictionary's initial capacity; the cache still starts empty.
		/// </summary>
		public WrapperCache( int size )
		{
			wrappers = new Dictionary<IntPtr, BelneNor.MbShellsIntersectionData>( size );
		}

		/// <summary>
		/// A key that is already present keeps its first wrapper, and the new one is silently
		/// dropped.
		/// </summary>
		public void Add( IntPtr key, BelneNor.MbShellsIntersectionData mObj )
		{
			if( !wrappers.ContainsKey( key ) )
				wrappers.Add( key, mObj );
		}

		public Dictionary<IntPtr, BelneNor.MbShellsIntersectionData>.KeyCollection GetKeys( )
		{
			return wrappers.Keys;
		}

		[return: MarshalAs( UnmanagedType.U1 )]
		public bool ContainsKey( IntPtr key )
		{
			return wrappers.ContainsKey( key );
		}

		/// <summary>
		/// Dictionary indexing throws KeyNotFoundException for an absent key, so callers test
		/// ContainsKey first.
		/// </summary>
		public BelneNor.MbShellsIntersectionData this[IntPtr key]
		{
			get { return wrappers[key]; }
		}

		/// <summary>
		/// Removing a missing key is a no-op, since Dictionary.Remove just returns false.
		/// </summary>
		public void Detach( IntPtr key )
		{
			wrappers.Remove( key );
		}

		public void DetachAll( )
		{
			wrappers.Clear( );
		}
	}
}

namespace BelneNor
{
	public sealed partial class MbShellsIntersectionData_RPArray : IEnumerable<MbShellsIntersectionData>, IDisposable
	{
		/// <summary>
		/// Native pointer array; m_pointerOwner records whether this wrapper was told it owns it.
		/// </summary>
		private unsafe Block40Record52* m_na;
		private bool m_pointerOwner;
		/// <summary>
		/// Holds the wrappers handed out or added, keyed by the element's native address, so
		/// repeated reads return the same object.
		/// </summary>
		private readonly WrapperCache m_holdWrappers;

		internal unsafe MbShellsIntersectionData_RPArray( Block40Record52* src, [MarshalAs( UnmanagedType.U1 )]bool pointerOwner )
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
			m_holdWrappers = new WrapperCache( );
		}

		internal unsafe Block40Record52* MbShellsIntersectionData_RPArrayNPtr( )
		{
			return m_na;
		}

		internal unsafe Block40Record52* MbShellsIntersectionData_RPArrayNRef( )
		{
			return m_na;
		}

		/// <summary>
		/// Runs AdjustHoldWrappers first, then, when asked, makes sure every current element has a
		/// cached wrapper.
		/// </summary>
		internal unsafe void Update( [MarshalAs( UnmanagedType.U1 )]bool needWrapElems )
		{
			AdjustHoldWrappers( );

			if( needWrapElems )
				for( ulong i = 0; i < Module1.nkp( m_na ); i++ )
				{
					IntPtr refTarget = new IntPtr( *Module1.nlw( m_na, i ) );
					if( !m_holdWrappers.ContainsKey( refTarget ) )
					{
						// Wrappers made here pass true as the second argument, unlike the indexer,
						// which passes false.
						MbShellsIntersectionData mObj = new MbShellsIntersectionData( *Module1.nlw( m_na, i ), true );
						m_holdWrappers.Add( new IntPtr( *Module1.nlw( m_na, i ) ), mObj );
					}
				}

			GC.KeepAlive( this );
		}

		public IEnumerator<MbShellsIntersectionData> GetEnumerator( )
		{
			return new Enumerator( this );
		}
		internal IEnumerator __GetEnumerator( )
		{
			return GetEnumerator( );
		}
		
		IEnumerator IEnumerable.GetEnumerator( )
		{
			return this.__GetEnumerator( );
		}
		
		/// <summary>
		/// Getter and setter call the one-argument and two-argument overloads of the same native
		/// function.
		/// </summary>
		public unsafe ushort Delta
		{
			get
			{
				ushort tmpRet;
				tmpRet = Module1.nkq( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
			set
			{
				Module1.nkq( m_na, value );
				GC.KeepAlive( this );
			}
		}

		public unsafe SizeT Upper
		{
			get
			{
				SizeT tmpRet;
				tmpRet = Module1.nkr( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe bool Empty
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				bool tmpRet;
				tmpRet = Module1.nko( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT tmpRet;
				tmpRet = Module1.nkn( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				var valueTmp0 = value;
				Module1.nkm( m_na, valueTmp0.Value );
				GC.KeepAlive( this );
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT tmpRet;
				tmpRet = Module1.nkl( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		/// <summary>
		/// Reads the element's address first and returns its cached wrapper if one exists.
		/// Otherwise it creates one with false and caches it, so indexing the same slot twice
		/// yields one object.
		/// </summary>
		public unsafe MbShellsIntersectionData this[SizeT i]
		{
			get
			{
				MbShellsIntersectionData tmpRet;
				var valueTmp0 = i;
				IntPtr tmpKey = new IntPtr( *Module1.nlw( m_na, valueTmp0.Value ) );

				if( m_holdWrappers.ContainsKey( tmpKey ) )
				{
					tmpRet = m_holdWrappers[tmpKey];
				}
				else
				{
					var valueTmp1 = i;
					tmpRet = new MbShellsIntersectionData( *Module1.nlw( m_na, valueTmp1.Value ), false );
					m_holdWrappers.Add( tmpKey, tmpRet );
				}

				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		/// <summary>
		/// Appends the native pointer first, then caches the caller's wrapper under that address,
		/// so later indexing returns this same object.
		/// </summary>
		public unsafe void Add( MbShellsIntersectionData obj )
		{
			Module1.nlq( m_na, obj.NPtr );
			var key = new IntPtr( obj.NPtr );
			m_holdWrappers.Add( key, obj );
			GC.KeepAlive( this );
		}
		
		public void PushBack( MbShellsIntersectionData obj )
		{
			
			Add(obj);
		
		}

		/// <summary>
		/// The wrapper is cached under its native address before the native insert runs, and the
		/// native result is returned unchanged.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		public unsafe bool Insert( SizeT index, MbShellsIntersectionData obj )
		{
			bool tmpRet;
			var key = new IntPtr( obj.NPtr );
			m_holdWrappers.Add( key, obj );
			var valueTmp1 = index;
			tmpRet = Module1.nlr( m_na, valueTmp1.Value, obj.NPtr );
			GC.KeepAlive( this );
			return tmpRet;
		}

		/// <summary>
		/// Detaches all elements natively and then empties the cache, so no wrapper stays
		/// associated with this array.
		/// </summary>
		public unsafe void DetachAll( )
		{
			Module1.nlt( m_na );
			m_holdWrappers.DetachAll( );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// The native removal returns the removed element's pointer, which is used as the key to
		/// drop its cached wrapper.
		/// </summary>
		public unsafe void RemoveInd( SizeT index )
		{
			IntPtr key;
			var valueTmp0 = index;
			key = new IntPtr( Module1.nlv( m_na, valueTmp0.Value ) );
			m_holdWrappers.Detach( key );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// After the native adjust, AdjustHoldWrappers brings the cache in line with the adjusted
		/// array.
		/// </summary>
		public unsafe void Adjust( )
		{
			Module1.nlu( m_na );
			AdjustHoldWrappers( );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// The disposing flag is ignored; both paths call xza.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
		{
			xza( );
		}

		public void Dispose( )
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}		
		
		
		
		/// <summary>
		/// Uses the same reset-then-advance MoveNext rules as the vector enumerator above, but has
		/// no MoveTo.
		/// </summary>
		public sealed class Enumerator : IEnumerator<MbShellsIntersectionData>
		{
			MbShellsIntersectionData_RPArray m_a;
			MbShellsIntersectionData m_item;
			bool m_resetState;
			ulong m_index;

			internal unsafe Enumerator( MbShellsIntersectionData_RPArray a )
			{
				m_a = a;
				// One wrapper is built up front with a zero pointer and repointed at each element,
				// rather than creating a new wrapper per element.
				m_item = new MbShellsIntersectionData( 0, false );
				Reset( );
			}

			[return: MarshalAs( UnmanagedType.U1 )]
			public bool MoveNext( )
			{
				var valueTmp0 = m_a.Size;
				ulong index = m_index;
				if( index >= valueTmp0.Value )
					return false;
				if( m_resetState ) m_resetState = false;
				else ++m_index;

				var valueTmp1 = m_a.Size;
				return m_index < valueTmp1.Value;
			}

			public void Reset( )
			{
				m_resetState = true;
				m_index = 0;
			}

			/// <summary>
			/// Returns the same m_item object every time, repointed at the element at m_index with
			/// both flags false. A caller that keeps it across MoveNext sees it change, and it
			/// bypasses the array's wrapper cache.
			/// </summary>
			public unsafe MbShellsIntersectionData Current
			{
				get
				{
					m_item.ReplaceNPtr( (global::MbShellsIntersectionData*)*Module1.nlw( m_a.MbShellsIntersectionData_RPArrayNRef( ), m_index ), false, false );
					GC.KeepAlive( this );
					return m_item;
				}
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			[HandleProcessCorruptedStateExceptions]
			protected void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
			{
			}

			public void Dispose( )
			{
				Dispose( true );
				GC.SuppressFinalize( this );
			}
		}
	}

	public partial class MbSheetMetalBend : MbBendValues
	{
	    internal unsafe MbSheetMetalBend(global::MbBendValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
		internal MbFace_RPArray m_innerFaces;
		internal MbFace_RPArray m_outerFaces;

		internal unsafe global::MbSheetMetalBend* NPtr
		{
			get { return (global::MbSheetMetalBend*)this.RootNPtr; }
		}

		internal unsafe global::MbSheetMetalBend* NRef
		{
			get { return (global::MbSheetMetalBend*)this.RootNPtr; }
		}

		public unsafe IntPtr MPtr
		{
            get {
                return new IntPtr(this.RootNPtr);
            }
			set { ReplaceNPtr( (global::MbBendValues*)value.ToPointer( ), false, false ); }
		}

		/// <summary>
		/// Passes both native pointers and the tolerance to the native comparison. A null other
		/// throws NullReferenceException when RootNPtr is read.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		public unsafe bool IsSame( MbSheetMetalBend other, double accuracy )
		{
			bool tmpRet;
			global::MbSheetMetalBend* otherPtr = (global::MbSheetMetalBend*)other.RootNPtr;
			tmpRet = Module1.tmf( (global::MbSheetMetalBend*)this.RootNPtr, otherPtr, accuracy );
			GC.KeepAlive( this );
			return tmpRet;
		}

	}
}

namespace BelneNor
{
    /// <summary>
    /// Wrapper over a native bend reached through a WrappedObject pointer. Disposal frees a 48-byte
    /// native block.
    /// </summary>
    public class MbAnyBend : WrappedObject
	{
        public MbAnyBend(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbAnyBend( IntPtr ptr )
			: base( ptr )
		{ }

		/// <summary>
		/// The getter wraps the bend's own address as a point, so the point is read in place at the
		/// start of the bend object rather than copied.
		/// </summary>
		public unsafe MbCartPoint origin
		{
			get
			{
				IntPtr self = MPtr;
				return new MbCartPoint( (global::MbCartPoint*)self.ToPointer( ) );
			}
			set
			{
				global::MbCartPoint* input;
				input = value.NPtr;
				IntPtr self = MPtr;
				// The setter hands both the bend's address, viewed as a point, and the input
				// point's pointer to the native call.
				Module1.onz( (global::MbCartPoint*)self.ToPointer( ), input );
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Releases the 48-byte block at MPtr directly, without any native destroy call.
		/// </summary>
		protected override unsafe void DestroyNativeObject( )
		{
			IntPtr self = MPtr;
			Module1.delete( self.ToPointer( ), 48ul );
			GC.KeepAlive( this );
		}

		internal unsafe global::MbAnyBend* NPtr
		{
			get { return (global::MbAnyBend*)MPtr.ToPointer( ); }
		}

		internal unsafe global::MbAnyBend* NRef
		{
			get { return (global::MbAnyBend*)MPtr.ToPointer( ); }
		}

		internal override IntPtr SysIntPtr
		{
			get
			{
				return MPtr;
			}
		}

		/// <summary>
		/// Converts the typed pointer to an IntPtr and lets the base class apply the ownership and
		/// delete flags.
		/// </summary>
		internal unsafe void ReplaceNPtr( global::MbAnyBend* ptr, [MarshalAs( UnmanagedType.U1 )]bool isPointerOwner, [MarshalAs( UnmanagedType.U1 )]bool needDeleteExistingObj )
		{
			base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
		}

		/// <summary>
		/// When disposing, the base disposal runs inside a finally block. Otherwise
		/// base.Dispose(false) is called directly.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
		{
			if( disposing )
				try
				{ }
				finally { base.Dispose( true ); }
			else
				base.Dispose( false );
		}
	}
}

namespace BelneNor
{
	public sealed partial class MbCartPoint3D_SArray : IEnumerable<MbCartPoint3D>, IDisposable
	{
		/// <summary>
		/// Native point array; the ownership flag is stored as given by the creator.
		/// </summary>
		private unsafe Block40Record85* m_na;
		private bool m_pointerOwner;

		internal unsafe MbCartPoint3D_SArray( Block40Record85* src, [MarshalAs( UnmanagedType.U1 )]bool pointerOwner )
		{
			m_na = src;
			m_pointerOwner = pointerOwner;
		}

		internal unsafe Block40Record85* MbCartPoint3D_SArrayNPtr( )
		{
			return m_na;
		}

		internal unsafe Block40Record85* MbCartPoint3D_SArrayNRef( )
		{
			return m_na;
		}

		public IEnumerator<MbCartPoint3D> GetEnumerator( )
		{
			return new Enumerator( this );
		}

		public Enumerator GetEnumeratorEx( )
		{
			return new Enumerator( this );
		}
		internal IEnumerator __GetEnumerator( )
		{
			return GetEnumerator( );
		}
		
		IEnumerator IEnumerable.GetEnumerator( )
		{
			return this.__GetEnumerator( );
		}
		
		public unsafe bool Empty
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get
			{
				bool tmpRet;
				tmpRet = Module1.npj( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe SizeT Size
		{
			get
			{
				SizeT tmpRet;
				tmpRet = Module1.nrq( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe SizeT Reserve
		{
			set
			{
				var valueTmp0 = value;
				Module1.npi( m_na, valueTmp0.Value );
				GC.KeepAlive( this );
			}
		}

		public unsafe SizeT Capacity
		{
			get
			{
				SizeT tmpRet;
				tmpRet = Module1.nph( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
		}

		public unsafe void ShrinkToFit( )
		{
			Module1.nrp( m_na );
			GC.KeepAlive( this );
		}

		public unsafe void Clear( )
		{
			Module1.nro( m_na );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// PushBack and Add are identical: both append the point's native pointer through the same
		/// call.
		/// </summary>
		public unsafe void PushBack( MbCartPoint3D v )
		{
			global::MbCartPoint3D* vPtr;
			vPtr = v.NPtr;
			Module1.nrn( m_na, vPtr );
			GC.KeepAlive( this );
		}
		
		public unsafe void Add( MbCartPoint3D v )
		{
			global::MbCartPoint3D* vPtr;
			vPtr = v.NPtr;
			Module1.nrn( m_na, vPtr );
			GC.KeepAlive( this );
		}

		public unsafe void PopBack( )
		{
			Module1.npg( m_na );
			GC.KeepAlive( this );
		}

		public unsafe SizeT Upper()
		{
			SizeT tmpRet;
			tmpRet = Module1.npl( m_na );
			GC.KeepAlive( this );
			return tmpRet;
		}

		public unsafe ushort Delta
		{
			get
			{
				ushort tmpRet;
				tmpRet = Module1.npk( m_na );
				GC.KeepAlive( this );
				return tmpRet;
			}
			set
			{
				Module1.npk( m_na, value );
				GC.KeepAlive( this );
			}
		}

		public unsafe void InsertInd( SizeT index, MbCartPoint3D v )
		{
			var valueTmp0 = v;
			global::MbCartPoint3D* vPtr;
			vPtr = valueTmp0.NPtr;
			var valueTmp1 = index;
			Module1.npx( m_na, valueTmp1.Value, vPtr );
			GC.KeepAlive( this );
		}

		public unsafe void RemoveInd( SizeT index )
		{
			var valueTmp0 = index;
			Module1.npy( m_na, valueTmp0.Value );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Passes firstIndex and then lastIndex to the native range removal.
		/// </summary>
		public unsafe void RemoveInd( SizeT firstIndex, SizeT lastIndex )
		{
			var valueTmp0 = lastIndex;
			var valueTmp1 = firstIndex;
			Module1.npy( m_na, valueTmp1.Value, valueTmp0.Value );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Arguments are passed as fillCount first, then startIndex; the native result is returned
		/// unchanged.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		public unsafe bool FillZero( SizeT fillCount, SizeT startIndex )
		{
			bool tmpRet;
			var valueTmp0 = startIndex;
			var valueTmp1 = fillCount;
			tmpRet = Module1.npz( m_na, valueTmp1.Value, valueTmp0.Value );
			GC.KeepAlive( this );
			return tmpRet;
		}

		/// <summary>
		/// The disposing flag is ignored; both paths call xzm.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
		{
			xzm( );
		}

		public void Dispose( )
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}		

		/// <summary>
		/// Same reset-then-advance rules as the other enumerators. Current repoints one reused
		/// MbCartPoint3D wrapper instead of creating a new one.
		/// </summary>
		public sealed class Enumerator : IEnumerator<MbCartPoint3D>
		{
			MbCartPoint3D_SArray m_a;
			MbCartPoint3D m_item;
			bool m_resetState;
			ulong m_index;

			internal unsafe Enumerator( MbCartPoint3D_SArray a )
			{
				m_a = a;
				m_item = new MbCartPoint3D( 0, false );
				Reset( );
			}

			[return: MarshalAs( UnmanagedType.U1 )]
			public bool MoveNext( )
			{
				var valueTmp0 = m_a.Size;
				ulong index = m_index;
				if( index >= valueTmp0.Value )
					return false;
				if( m_resetState ) m_resetState = false;
				else ++m_index;

				var valueTmp1 = m_a.Size;
				return m_index < valueTmp1.Value;
			}

			/// <summary>
			/// Throws IndexOutOfRangeException when index is at or past Size. Otherwise the next
			/// MoveNext steps to index + 1.
			/// </summary>
			public void MoveTo( SizeT index )
			{
				SizeT valueTmp0;
				SizeT valueSizeTo0 = m_a.Size;
				valueTmp0 = index;

				if( valueTmp0.Value >= valueSizeTo0.Value )
					throw new IndexOutOfRangeException( );

				SizeT valueTmp1 = index;
				m_index = valueTmp1.Value;
				m_resetState = false;
			}

			public void Reset( )
			{
				m_resetState = true;
				m_index = 0;
			}

			/// <summary>
			/// The native call returns the element's address at m_index, and the reused wrapper is
			/// repointed there with both flags false. No bounds check is made here.
			/// </summary>
			public unsafe MbCartPoint3D Current
			{
				get
				{
					m_item.ReplaceNPtr( Module1.nrr( m_a.MbCartPoint3D_SArrayNRef( ), m_index ), false, false );
					GC.KeepAlive( this );
					return m_item;
				}
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			[HandleProcessCorruptedStateExceptions]
			protected void Dispose( [MarshalAs( UnmanagedType.U1 )]bool disposing )
			{
			}

			public void Dispose( )
			{
				Dispose( true );
				GC.SuppressFinalize( this );
			}
		}
	}
}
