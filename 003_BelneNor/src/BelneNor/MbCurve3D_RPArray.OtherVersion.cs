/*
 * Presents a native array of curve pointers as an enumerable, disposable managed collection. Size,
 * capacity, growth step, reserve, removal and clearing are passed to the Module1 native entry
 * points. The indexer wraps each native element once and caches that wrapper in m_holdWrappers
 * under the element's native address, so later reads and the nested enumerator return the same
 * managed instance. Update and Adjust bring that cache back in line after the native array
 * changes, and RemoveInd and DetachAll drop entries so the cache does not keep addresses of
 * elements that are gone. Native calls are followed by GC.KeepAlive(this) so the finalizer cannot
 * run while native code still uses m_na.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using TelvoVel;


namespace BelneNor
{
    /// <summary>
    /// Container for native MbCurve3D objects
    /// </summary>
    public sealed partial class MbCurve3D_RPArray : System.Collections.Generic.IEnumerable<MbCurve3D>, IDisposable
    {
        /// <summary>
        /// Native array that the properties, the indexer and the mutating methods all operate on;
        /// the accessors below pass it to Module1 without testing it for null.
        /// </summary>
        private unsafe global::Block40Record13* m_na;
        /// <summary>
        /// Records whether the creator handed ownership of m_na to this wrapper; it stays false
        /// until the constructor sets it.
        /// </summary>
        private bool m_pointerOwner = false;

        #region Private methods
        /// <summary>
        /// Walks the slots from 0 up to Count and hands each slot pointer to the native curve
        /// finalizer. Count is read again on every pass, so this has to run before the array is
        /// cleared; on an empty array no finalizer runs.
        /// </summary>
        private unsafe void DeleteItems()
        {
            for(ulong i=0; i < global::Module1.Count(m_na); ++i )
            { 
                global::Module1.CurveFinalizer(global::Module1.at(m_na, i) ); 
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Maps a native element address to its managed wrapper, giving each native curve one
        /// wrapper per array object; being readonly, it is created once in the constructor and
        /// afterwards only filled or emptied.
        /// </summary>
        private readonly TelvoVel.CurveWrapperMap m_holdWrappers;
        #endregion
        #region Constructors
        /// <summary>
        ///  Обертка для указателя на нативный объект
        /// </summary>
        /// <param name="src"> Указатель на нативный объект </param>
        /// <param name="pointerOwner"> Владелец указателя </param> 
        internal unsafe MbCurve3D_RPArray( global::Block40Record13* src, bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
            m_holdWrappers =  new TelvoVel.CurveWrapperMap(); // создаем контейнер для заведения всех обёрток, порождённых на базе крыш нашего объекта
                                        // С помощью него мы будем отслеживать один и тот же объект, чтобы не порождать новых оберток в глубине пр. кода
        }
        #endregion
        #region Internal methods
        // Вернуть внутренний указатель на нативный объект, не проверяя на null
        internal unsafe global::Block40Record13* MbCurve3D_RPArrayNPtr()
        {
            // NPtr and NRef return the identical raw pointer without GC.KeepAlive, so the caller
            // must keep this wrapper reachable for as long as it uses the result.
            return (global::Block40Record13*)m_na;
        }
        internal unsafe global::Block40Record13* MbCurve3D_RPArrayNRef()
        {
            return (global::Block40Record13*)m_na;
        }
        #endregion
        /// <summary>
        /// AdjustHoldWrappers runs first, then every element whose managed-handle lookup returns 0
        /// gets a new wrapper from the factory, stored under the element's address.
        /// </summary>
        internal unsafe void Update([MarshalAs(UnmanagedType.I1)] bool needWrapElems)
        {
            AdjustHoldWrappers();
            for(ulong i=0; i < global::Module1.Count(m_na); ++i )
            {
                unsafe{
                    global::MbCurve3D** item = global::Module1.at(m_na,i);
                    // The value looked up is the element's native address plus 24 bytes; only a
                    // zero result leads to a new wrapper, and any other result skips the element.
                    if ( 0 == global::Module1.GetManagedHandle( *(long*)item + 24 ) )
                    {
                        MbCurve3D tmpInstance = (MbCurve3D)ActualTypeObjFactory.createMbCurve3D( (IntPtr)(void*)(*global::Module1.at(m_na,i)) ); 
                        IntPtr fromFWPtr = new System.IntPtr((void*)(*global::Module1.at(m_na,i)));
                        // Add ignores a key that is already cached, so an element that already has
                        // an entry keeps its first wrapper even when the lookup returned 0.
                        m_holdWrappers.Add( fromFWPtr, tmpInstance);
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The finalizer reaches the same teardown as Dispose() through Dispose(false).
        /// </summary>
        ~MbCurve3D_RPArray()
        { Dispose(false);
        }
        /// <summary>
        /// Every call returns a fresh Enumerator placed before the first element; both non-generic
        /// forms route here as well.
        /// </summary>
        public System.Collections.Generic.IEnumerator<MbCurve3D> GetEnumerator()
        {
            return new Enumerator(this);
        }
        internal System.Collections.IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.__GetEnumerator();
        }
        #region  Properties
        /// <summary>
        /// Growth step of the native array, read and written as a 16-bit value with no conversion
        /// or range check.
        /// </summary>
        public ushort Delta
        {
            get
            {
                unsafe
                {
                    System.UInt16 __retVal = global::Module1.getDelta(m_na);
                    GC.KeepAlive(this);
                    return __retVal;
                }
            }
            set
            {
                unsafe
                {
                    System.UInt16 value_ = value;
                    global::Module1.setDelta(m_na, value_);
                    GC.KeepAlive(this);
                }
            }
        }
        /// <summary>
        /// Upper, Size and Capacity turn the native 64-bit result into SizeT with an explicit cast
        /// and add no range check of their own.
        /// </summary>
        public SizeT Upper
        {
            get
            {
                unsafe
                {
                    System.UInt64 __retVal = global::Module1.getUpper(m_na);
                    SizeT wrappingIdent = (SizeT) __retVal;
                    GC.KeepAlive(this);
                    return wrappingIdent;
                }
            }
        }
        public bool Empty
        {
            [return: MarshalAs(UnmanagedType.I1)]
            get
            {
                unsafe
                {
                    System.Boolean __retVal = global::Module1.empty(m_na);
                    GC.KeepAlive(this);
                    return __retVal;
                }
            }
        }
        public SizeT Size
        {
            get
            {
                unsafe
                {
                    System.UInt64 __retVal = global::Module1.size(m_na);
                    SizeT wrappingIdent = (SizeT) __retVal;
                    GC.KeepAlive(this);
                    return wrappingIdent;
                }
            }
        }
        /// <summary>
        /// Write-only: the assigned value goes straight to the native reserve call. There is no
        /// getter, so Capacity is how the outcome is read back.
        /// </summary>
        public SizeT Reserve
        {
            set
            {
                unsafe
                {
                    SizeT argIdent = value;
                    global::Module1.reserve(m_na, argIdent.Value);
                    GC.KeepAlive(this);
                }
            }
        }
        public SizeT Capacity
        {
            get
            {
                unsafe
                {
                    System.UInt64 __retVal = global::Module1.capacity(m_na);
                    SizeT wrappingIdent = (SizeT) __retVal;
                    GC.KeepAlive(this);
                    return wrappingIdent;
                }
            }
        }
        #endregion

        #region Indexers
        /// <summary>
        /// The slot at i is dereferenced to the element's address, which serves as the cache key.
        /// For example, reading this[3] twice on an unchanged array calls the factory only on the
        /// first read, and both reads return the same object. There is no bounds check here,
        /// because i goes straight to the native at call.
        /// </summary>
        public MbCurve3D this[SizeT i]
        {
            get
            {
                MbCurve3D __retVal;
                unsafe
                {       
                    global::MbCurve3D** item;
                    item = global::Module1.at(m_na, i.Value);
                    IntPtr fromFWPtr = new System.IntPtr((void*)(*item));
                    if ( m_holdWrappers.ContainsKey( fromFWPtr ))
                    {   __retVal = m_holdWrappers[fromFWPtr]; }
                    else
                    {
                        SizeT sp = (SizeT)i; 
                        __retVal = (MbCurve3D)ActualTypeObjFactory.createMbCurve3D( (IntPtr)(void*)(*global::Module1.at(m_na,sp.Value)) ); 
                        // Storing the wrapper under the address lets RemoveInd and DetachAll find
                        // it again later by the same key.
                        m_holdWrappers.Add( fromFWPtr, __retVal);
                    }
                    GC.KeepAlive(this);
                }
                return __retVal;
            }
        }
        #endregion
        public void PushBack(MbCurve3D obj)
        {
            Add(obj);
        }
        /// <summary>
        /// Finalizers, native clear and cache wipe run in that order. The finalizers need the
        /// elements still in place, and the cache is emptied last so that no old address key can
        /// hand an earlier wrapper to a later element stored at a reused address.
        /// </summary>
        public void DetachAll() 
        {   unsafe
            {  DeleteItems();
		   global::Module1.clear(m_na);
               m_holdWrappers.DetachAll();
               GC.KeepAlive(this);
            }
        }
        public void RemoveInd(SizeT index)
        {
            unsafe
            {
                global::MbCurve3D** ptrE;
                // The cache is keyed by the element's native address, read before removal, so only
                // that wrapper is detached.
                ptrE = global::Module1.at(m_na, index.Value);
                System.IntPtr forRemove = new System.IntPtr((void*)(*ptrE));
                global::Module1.removeInd(m_na, index.Value);
                // Detaching an address that has no cache entry does nothing, since
                // Dictionary.Remove just returns false.
                m_holdWrappers.Detach( forRemove ); 
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// The native adjust runs before AdjustHoldWrappers, so the cache step sees the array in
        /// its adjusted state.
        /// </summary>
        public void Adjust()
        {
            unsafe
            {            
                	global::Module1.adjust(m_na);
            	AdjustHoldWrappers();
            	GC.KeepAlive(this);
        	}
        } 
        /// <summary>
        /// Both values of the flag do the same work, so the native object is torn down whether the
        /// call comes from Dispose() or from the finalizer.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.I1)] bool A_0)
        {
            DestroyNativeObject();
        }
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit dispose stops the finalizer from running
            // Dispose(false) and tearing down the native object a second time.
            GC.SuppressFinalize(this);
        }
        #region nested class Enumerator
        /// <summary>
        /// Index-based cursor over the owning array that holds no snapshot; it reads Size on each
        /// step, so elements added or removed during iteration change how far it goes.
        /// </summary>
        public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbCurve3D>
        {
            private MbCurve3D_RPArray m_a;
            private bool m_resetState;
            private System.UInt64 m_index;
            internal Enumerator(MbCurve3D_RPArray a)
            {
                m_a = a;
                Reset();
            }
            #region IEnumerator<Ident> Members
            [return: MarshalAs(UnmanagedType.I1)]
            public bool MoveNext()
            {   SizeT sz = m_a.Size;
                // Trace for Size 2: the first call clears the reset flag and returns true at index
                // 0, the second moves to 1 and returns true, and the third moves to 2 and returns
                // false. Later calls stop at this check, and an empty array returns false on the
                // first call.
                if ( m_index >= sz.Value ) return false;
                if ( m_resetState )
                {   m_resetState = false;
                }
                else
                {
                    m_index++;
                }
                // Size is read again after stepping so the answer follows the array's current
                // length.
                sz = m_a.Size;
                return m_index < sz.Value;
            }
            public void Reset()
            {
                m_resetState = true;
                m_index = 0;
            }

            /// <summary>
            /// Goes through the owner's indexer, so enumerated items are the same cached wrappers
            /// that indexing returns; reading before the first MoveNext yields element 0.
            /// </summary>
            public MbCurve3D Current
            {
                get
                { SizeT sp = (SizeT)m_index;
                    return m_a[sp];
                }
            }
            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            #endregion

            #region IDisposable Members
            	[HandleProcessCorruptedStateExceptions]
            protected void Dispose([MarshalAs(UnmanagedType.I1)] bool A_0)
            {
            }
            public void Dispose()
            {
                // There is nothing to release; the call only suppresses finalization.
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        #endregion
    }
}
