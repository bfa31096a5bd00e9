/*
 * Presents a native array of function pointers as an enumerable, disposable managed collection,
 * passing size, capacity, growth step, reserve, removal and clearing to Module1. The indexer
 * creates a wrapper for an element on first read through ActualTypeObjFactory and caches it in
 * m_holdWrappers under the element's native address, so repeated reads and enumeration share one
 * managed instance per element. Update and Adjust reconcile that cache after native changes, and
 * RemoveInd and DetachAll drop cache entries alongside the native elements. GC.KeepAlive(this)
 * after the native calls keeps the finalizer from running while m_na is in use.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using TelvoVel;

namespace BelneNor{ 
    /// <summary>
    /// Container for MbFunction objects
    /// </summary>
public sealed partial class MbFunction_RPArray : System.Collections.Generic.IEnumerable<MbFunction>, IDisposable
{
        /// <summary>
        /// Native array handed in by the constructor; the members below pass it to Module1 without
        /// any null test.
        /// </summary>
        private unsafe global::Block40Record25* m_na;
        /// <summary>
        /// Whether the creator gave this wrapper ownership of m_na; false until the constructor
        /// assigns it.
        /// </summary>
        private bool m_pointerOwner = false;

        #region Private methods
        /// <summary>
        /// Hands each slot pointer, from index 0 to Count, to the native function finalizer.
        /// DetachAll calls this before clearing, since after a clear Count would leave nothing to
        /// walk.
        /// </summary>
        private unsafe void DeleteItems()
        {
            for(ulong i=0; i < global::Module1.Count(m_na); ++i )
            { 
                global::Module1.FunctionFinalize(global::Module1.at(m_na, i) ); 
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Address-to-wrapper cache that keeps one managed MbFunction per native element; the
        /// readonly field is set once and afterwards only filled or emptied.
        /// </summary>
        private readonly TelvoVel.FunctionWrapperMap m_holdWrappers;
        #endregion
        #region Constructors
        /// <summary>
        ///  Обертка для указателя на нативный объект
        /// </summary>
        /// <param name="src"> Указатель на нативный объект </param>
        /// <param name="pointerOwner"> Владелец указателя </param> 
        internal unsafe MbFunction_RPArray( global::Block40Record25* src, bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
            m_holdWrappers =  new TelvoVel.FunctionWrapperMap(); // создаем контейнер для заведения всех обёрток, порождённых на базе крыш нашего объекта
                                        // С помощью него мы будем отслеживать один и тот же объект, чтобы не порождать новых оберток в глубине пр. кода
        }
        #endregion
        #region Internal methods
        // Вернуть внутренний указатель на нативный объект, не проверяя на null
        internal unsafe global::Block40Record25* MbFunction_RPArrayNPtr()
        {
            // NPtr and NRef give back the same raw pointer without GC.KeepAlive, so the caller
            // must keep this wrapper alive while using it.
            return m_na;
        }
        internal unsafe global::Block40Record25* MbFunction_RPArrayNRef()
        {
            return m_na;
        }
        #endregion
        /// <summary>
        /// After AdjustHoldWrappers, every element whose managed-handle lookup yields 0 is wrapped
        /// by the factory and cached under its address.
        /// </summary>
        internal unsafe void Update([MarshalAs(UnmanagedType.I1)] bool needWrapElems)
        {
            AdjustHoldWrappers();
            for(ulong i=0; i < global::Module1.Count(m_na); ++i )
            {
                unsafe{
                    global::MbFunction** item = global::Module1.at(m_na,i);
                    // The element's own native address is what gets looked up here; a non-zero
                    // handle skips the element.
                    if ( 0 == global::Module1.GetManagedHandle( *(long*)item ) )
                    {
                        MbFunction tmpInstance = (MbFunction)ActualTypeObjFactory.createMbFunction( (IntPtr)(void*)(*global::Module1.at(m_na,i)) ); 
                        // Add keeps any entry already present for this address, so repeated Update
                        // calls never replace an existing wrapper.
                        m_holdWrappers.Add( new System.IntPtr(*global::Module1.at(m_na,i)), tmpInstance);
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Finalization goes through Dispose(false), the same path the explicit Dispose uses.
        /// </summary>
        ~MbFunction_RPArray()
        { Dispose(false);
        }
        public System.Collections.Generic.IEnumerator<MbFunction> GetEnumerator()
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
        /// Growth step of the native array, passed through as a 16-bit value on both get and set.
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
        /// Upper, Size and Capacity cast the native 64-bit value to SizeT without a range check.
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
        /// Write-only property whose value goes directly to the native reserve; Capacity reads the
        /// result back.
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
        /// The element's address read from slot i is the cache key. The first read of an element
        /// builds its wrapper through the factory, and later reads of the same unchanged slot
        /// return that same object. i is not range-checked here.
        /// </summary>
        public MbFunction this[SizeT i]
        {
            get
            {
                MbFunction __retVal;
                unsafe
                {       
                    global::MbFunction** item;
                    item = global::Module1.at(m_na, i.Value);
                    IntPtr fromFWPtr = new System.IntPtr(*item);
                    if ( m_holdWrappers.ContainsKey( fromFWPtr ))
                    {   __retVal = m_holdWrappers[fromFWPtr]; }
                    else
                    {
                        SizeT sp = (SizeT)i; 
                        __retVal = (MbFunction)ActualTypeObjFactory.createMbFunction( (IntPtr)(void*)(*global::Module1.at(m_na,sp.Value)) ); 
                        // Keeping the wrapper under its address lets RemoveInd and DetachAll
                        // locate it later.
                        m_holdWrappers.Add( fromFWPtr, __retVal);
                    }
                    GC.KeepAlive(this);
                }
                return __retVal;
            }
        }
        #endregion
        public void PushBack(MbFunction obj)
        {
            Add(obj);
        }
        /// <summary>
        /// Element finalizers run first, while the elements are still present; then the native
        /// array is cleared and the cache emptied, so no stale address key remains to match a later
        /// element at a reused address.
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
                // The wrapper keyed by the element's native address is dropped from the cache.
                System.IntPtr forRemove = new System.IntPtr(*global::Module1.at(m_na, index.Value));
                global::Module1.removeInd(m_na, index.Value);
                // Detaching an address with no cache entry is harmless, because Dictionary.Remove
                // returns false.
                m_holdWrappers.Detach( forRemove ); 
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// AdjustHoldWrappers follows the native adjust so it works on the adjusted array.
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
        /// The flag is ignored, so disposing and finalizing both destroy the native object through
        /// the same call.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            DestroyNativeObject();
        }
        public void Dispose()
        {
            Dispose(true);
            // Without this the finalizer would later run Dispose(false) and destroy the native
            // object a second time.
            GC.SuppressFinalize(this);
        }
        #region nested class Enumerator
        /// <summary>
        /// Cursor over the owner by index with no snapshot; Size is read on every step, so changes
        /// to the array during iteration change where it stops.
        /// </summary>
        public sealed class Enumerator : System.Collections.Generic.IEnumerator<MbFunction>
        {
            private MbFunction_RPArray m_a;
            private bool m_resetState;
            private System.UInt64 m_index;
            internal Enumerator(MbFunction_RPArray a)
            {
                m_a = a;
                Reset();
            }
            #region IEnumerator<Ident> Members
            [return: MarshalAs(UnmanagedType.I1)]
            public bool MoveNext()
            {   SizeT sz = m_a.Size;
                // With Size 3, successive calls return true at indices 0, 1 and 2, then false once
                // the index reaches 3; an empty array gives false at once.
                if ( m_index >= sz.Value ) return false;
                if ( m_resetState )
                {   m_resetState = false;
                }
                else
                {
                    m_index++;
                }
                // Size is read a second time so the result uses the length after the step.
                sz = m_a.Size;
                return m_index < sz.Value;
            }
            public void Reset()
            {
                m_resetState = true;
                m_index = 0;
            }

            /// <summary>
            /// Uses the owner's indexer, so it returns the cached wrappers and creates any that are
            /// missing.
            /// </summary>
            public MbFunction Current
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
            protected void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
            {
            }
            public void Dispose()
            {
                // There are no resources to release; it only suppresses finalization.
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
        #endregion
    }
}
