/*
 * Exposes native arrays of bend-name objects as managed collections and keeps the caches that pair
 * each native pointer with a managed wrapper. MbSMBendNamesWrapperMap caches element wrappers for
 * MbSMBendNames_RPArray, MbSMBendNamesArrayMap caches sub-array wrappers for
 * MbSMBendNames_RPArraysRPArray, and MbSNameMakerMap offers the same keyed store for MbSNameMaker
 * objects. The array classes pass their native pointer to a Module1 function, update their cache
 * in a set order around that call, and finish with GC.KeepAlive so the wrapper stays reachable
 * until the native call is done. Each map's Add keeps the first wrapper stored for a pointer and
 * ignores later ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TelvoVel;
using System.Runtime.InteropServices;
namespace TelvoVel
{
    /// <summary>
    /// Pointer-to-wrapper cache used by MbSMBendNames_RPArray; it only records and drops managed
    /// references and never calls native code.
    /// </summary>
    internal class MbSMBendNamesWrapperMap
    {
        /// <summary>
        /// A duplicate key leaves the earlier wrapper in place and raises no exception.
        /// </summary>
        public void Add(System.IntPtr key, BelneNor.MbSMBendNames mObj)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, mObj);
            }
        }

        public Dictionary<System.IntPtr, BelneNor.MbSMBendNames>.KeyCollection GetKeys()
        {
            return entries.Keys;
        }
        /// <summary>
        /// The initializer builds an empty dictionary; the copy and sized constructors replace it
        /// in their bodies, which a readonly field allows.
        /// </summary>
        public readonly Dictionary<System.IntPtr, BelneNor.MbSMBendNames> entries = new Dictionary<System.IntPtr, BelneNor.MbSMBendNames>();

        /// <summary>
        /// Throws KeyNotFoundException for an absent key; the array indexer calls ContainsKey
        /// first.
        /// </summary>
        public BelneNor.MbSMBendNames this[IntPtr key]
        {
            get
            {
                return entries[key];
            }
        }
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool ContainsKey(System.IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// Removing an absent key does nothing, so RemoveInd on an element that was never cached
        /// does not throw.
        /// </summary>
        public void Detach(System.IntPtr key)
        {
            entries.Remove(key);
        }

        /// <summary>
        /// Clears the references only; the wrappers themselves are not disposed.
        /// </summary>
        public void DetachAll()
        {
            entries.Clear();
        }

        public MbSMBendNamesWrapperMap()
        {
        }

        /// <summary>
        /// Copies the key-wrapper pairs into a new dictionary, so later Adds or Detaches on one map
        /// do not show in the other, while both still refer to the same wrapper objects.
        /// </summary>
        public MbSMBendNamesWrapperMap(MbSMBendNamesWrapperMap other)
        {
            entries = new Dictionary<System.IntPtr, BelneNor.MbSMBendNames>(other.entries);

        }

        public MbSMBendNamesWrapperMap(int size)
        {
            entries = new Dictionary<System.IntPtr, BelneNor.MbSMBendNames>(size);
        }
    }
}
namespace BelneNor
{
    public sealed partial class MbSMBendNames_RPArray : IEnumerable<MbSMBendNames>, System.IDisposable
    {

        /// <summary>
        /// This and the NRef variant both return the held native block unchanged; the enumerator
        /// reads through NRef.
        /// </summary>
        internal unsafe NativeBlock40Part12* 
        MbSMBendNames_RPArrayNPtr()
        {
            return m_na;
        }
        
        internal unsafe NativeBlock40Part12* 
        MbSMBendNames_RPArrayNRef()
        {
            return m_na;
        }

        /// <summary>
        /// Native array block passed to every Module1 call here; AddArray also reads it directly on
        /// the source array.
        /// </summary>
        private unsafe NativeBlock40Part12 * m_na;
        private bool m_pointerOwner;
        /// <summary>
        /// Cache from element native pointer to wrapper; the indexer, Add, Insert, AddArray and
        /// Update fill it, and DetachAll and RemoveInd drop from it.
        /// </summary>
        private readonly TelvoVel.MbSMBendNamesWrapperMap m_holdWrappers;

        /// <summary>
        /// Stores the pointer as given and starts with an empty cache; elements get wrappers only
        /// when read or when Update wraps them.
        /// </summary>
        internal unsafe MbSMBendNames_RPArray(NativeBlock40Part12 *src, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
            m_holdWrappers = new TelvoVel.MbSMBendNamesWrapperMap();
        }

        /// <summary>
        /// AdjustHoldWrappers runs first; then, if needWrapElems is true, every index below the
        /// Module1.opx count whose element pointer is not cached gets a new wrapper built with true
        /// as its second argument. Example: with two elements and index 0 already cached, only
        /// index 1 gets a new wrapper.
        /// </summary>
        internal unsafe void Update([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool needWrapElems)
        {
            AdjustHoldWrappers();
            if (needWrapElems)
            {
                for (System.UInt64 i = 0; i < Module1.opx(m_na); ++i)
                {
                    if (!m_holdWrappers.ContainsKey((System.IntPtr)(*Module1.oqo(m_na, i))))
                    {
                        BelneNor.MbSMBendNames mbSMBendNames = new 
                        BelneNor.MbSMBendNames(*
                        Module1.oqo(m_na, i), true);
                        m_holdWrappers.Add((System.IntPtr)(*Module1.oqo(m_na, i)), mbSMBendNames);
                    }
                }
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Each call returns a fresh Enumerator that reads elements from the native array, not from
        /// the cache.
        /// </summary>
        public IEnumerator<BelneNor.MbSMBendNames> GetEnumerator()
        {
            return new Enumerator(this);
        }

        internal System.Collections.IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return __GetEnumerator();
        }

        /// <summary>
        /// Reads and writes a 16-bit value directly on the native block with no managed copy.
        /// </summary>
        public unsafe System.UInt16 Delta
        {
            get
            {
                System.UInt16 retValue_ = Module1.opy(m_na);
                System.GC.KeepAlive(this);
                return retValue_;
            }
            set
            {
                Module1.opy(m_na, value);
                System.GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Upper
        {
            get
            {
                SizeT retValue_ = (SizeT) Module1.opz(m_na);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        public unsafe bool Empty
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool retValue_ = Module1.opw(m_na);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Size comes from Module1.opv, the same call AddArray uses on the source array for its
        /// loop bound.
        /// </summary>
        public unsafe SizeT Size
        {
            get
            {
                SizeT retValue_ = (SizeT) Module1.opv(m_na);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Write-only: the SizeT's Value is passed to Module1.opu and there is no getter.
        /// </summary>
        public unsafe SizeT Reserve
        {
            set
            {
                SizeT v = value;
                Module1.opu(m_na, v.Value);
                System.GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Capacity
        {
            get
            {
                SizeT retValue_ = (SizeT) Module1.ops(m_na);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Returns the cached wrapper for the element's pointer or creates one with false as its
        /// second argument and caches it. Example: reading a[1] twice returns the same object,
        /// because the first read stores it under that pointer. No managed range check is made on
        /// the index.
        /// </summary>
        public unsafe BelneNor.MbSMBendNames this[SizeT i]
        {
            get
            {
                BelneNor.MbSMBendNames retValue = null;
                {
                    if (m_holdWrappers.ContainsKey((System.IntPtr)(*Module1.oqo(m_na, i.Value))))
                    {
                        retValue = m_holdWrappers[(System.IntPtr)(*Module1.oqo(m_na, i.Value))];
                    }
                    else
                    {
                        retValue = new MbSMBendNames(*Module1.oqo(m_na, i.Value), false);
                        m_holdWrappers.Add((System.IntPtr)(*
                          Module1.oqo(m_na, i.Value)), retValue);
                    }
                }
                System.GC.KeepAlive(this);
                return retValue;
            }
        }
        
        /// <summary>
        /// Appends natively first, then caches the wrapper so a later read of that slot returns obj
        /// itself.
        /// </summary>
        public unsafe void Add(MbSMBendNames obj)
        {
            Module1.oqk(m_na, obj.NPtr);
            m_holdWrappers.Add((System.IntPtr)obj.NPtr, obj);
            System.GC.KeepAlive(this);
        }
        
        public void PushBack(MbSMBendNames obj)
        {
            Add(obj);
        }

        /// <summary>
        /// The wrapper is cached before the native insert and stays cached whatever Module1.oql
        /// returns; the bool is that call's result.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Insert(SizeT index, MbSMBendNames obj)
        {
            m_holdWrappers.Add((System.IntPtr)obj.NPtr, obj);
            bool ret_ = Module1.oql(m_na, index.Value, obj.NPtr);
            System.GC.KeepAlive(this);
            return ret_;
        }

        /// <summary>
        /// Reads each source element through arr's indexer, which caches it in arr's own map if it
        /// was not already there, and records the same wrapper in this map before Module1.oqm
        /// appends arr natively. Example: for a two-element arr, each index is read twice per pass;
        /// the second read returns the wrapper the first read cached, so both maps hold identical
        /// objects. The wrappers stay recorded here even if the native call returns false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool AddArray(MbSMBendNames_RPArray arr)
        {
            for (uint i = 0; i < Module1.opv(arr.m_na); i++)
            {
                SizeT index = new SizeT();
                index.Value = i;
                m_holdWrappers.Add((System.IntPtr)arr[index].NPtr, arr[index]);
            }

            bool ret_ = Module1.oqm(m_na, arr.m_na);
            System.GC.KeepAlive(this);
            return ret_;

        }

        /// <summary>
        /// Runs the native call first, then empties the whole wrapper cache.
        /// </summary>
        public unsafe void DetachAll()
        {
            Module1.oqz(m_na);
            m_holdWrappers.DetachAll();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The value Module1.oqy returns for the index is used as the key of the cached wrapper to
        /// drop; that wrapper is not disposed.
        /// </summary>
        public unsafe void RemoveInd(SizeT index)
        {
            m_holdWrappers.Detach((System.IntPtr)Module1.oqy(m_na, index.Value));
            System.GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Module1.oqn runs before AdjustHoldWrappers, the helper Update also calls first.
        /// </summary>
        public unsafe void Adjust()
        {
            Module1.oqn(m_na);
            AdjustHoldWrappers();
            System.GC.KeepAlive(this);
        }

        // Implement IDisposable
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored; both paths call ysd.
            ysd();
        }

        public void Dispose() 
        {
            Dispose(true);
            // Stops the runtime from finalizing this object after it has been disposed.
            System.GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Returns one shared MbSMBendNames whose pointer is replaced on each Current read, so a
        /// reference kept from an earlier step changes when Current is read again.
        /// </summary>
        public sealed class Enumerator : IEnumerator<MbSMBendNames>
        {
            private MbSMBendNames_RPArray m_a;
            private MbSMBendNames m_item;
            /// <summary>
            /// Set by Reset so the next MoveNext stays on index 0 instead of advancing.
            /// </summary>
            private bool m_resetState;
            private ulong m_index;

            internal unsafe Enumerator(MbSMBendNames_RPArray a)
            {
                m_a = a;
                // The shared item starts with a null pointer until Current first loads an element.
                m_item = new MbSMBendNames(null, false);
                Reset();
            }

            /// <summary>
            /// Trace with Size 1: the first call stays on index 0 and returns true, the second
            /// moves to 1 and returns false, and later calls return false without moving. With Size
            /// 0 the first call returns false. Size is re-read on each call, so native changes
            /// during enumeration move the stopping point.
            /// </summary>
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            public bool MoveNext()
            {
                {
                    if (m_index < m_a.Size.Value)
                    {
                        if (m_resetState)
                        {
                            m_resetState = false;
                        }
                        else
                        {
                            ++m_index;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return m_index < m_a.Size.Value;
            }

            public void Reset()
            {
                m_resetState = true;
                m_index = 0;
            }

            /// <summary>
            /// Loads the element at m_index from the native array on every access, with no check of
            /// m_index against Size.
            /// </summary>
            public unsafe  BelneNor.MbSMBendNames Current
            {
                get
                {
                    m_item.ReplaceNPtr(*(Module1.oqo(m_a.MbSMBendNames_RPArrayNRef(), 
                    m_index)), false, false);
                    System.GC.KeepAlive(this);
                    return m_item;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get 
                {
                    return Current;
                }
            }

            // Implement IDisposable
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
            {
            }

            /// <summary>
            /// Calls an empty Dispose(bool), so nothing is released and the array is left as it
            /// was.
            /// </summary>
            public void Dispose() 
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
        }
    }
}
namespace TelvoVel
{
    /// <summary>
    /// Sub-array wrapper cache used by MbSMBendNames_RPArraysRPArray; its only constructor presizes
    /// the dictionary.
    /// </summary>
    internal class MbSMBendNamesArrayMap
    {
        public MbSMBendNamesArrayMap(int size)
        {
            entries = new Dictionary<System.IntPtr, BelneNor.MbSMBendNames_RPArray>(size);
        }
        
        /// <summary>
        /// A key already present keeps its first wrapper and the new one is ignored.
        /// </summary>
        public void Add(System.IntPtr key, BelneNor.MbSMBendNames_RPArray mObj)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, mObj);
            }
        }

        public Dictionary<System.IntPtr, BelneNor.MbSMBendNames_RPArray>.KeyCollection GetKeys()
        {
            return entries.Keys;
        }
        public readonly Dictionary<System.IntPtr, BelneNor.MbSMBendNames_RPArray> entries;

        /// <summary>
        /// Throws KeyNotFoundException for an absent key; the array-of-arrays indexer checks
        /// ContainsKey first.
        /// </summary>
        public BelneNor.MbSMBendNames_RPArray this[IntPtr key]
        {
            get
            {
                return entries[key];
            }
        }
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool ContainsKey(System.IntPtr key)
        {
            return entries.ContainsKey(key);
        }
        
        /// <summary>
        /// Returns the dictionary's struct enumerator boxed as ValueType, so callers must cast it
        /// back before use.
        /// </summary>
        public System.ValueType GetEnumerator()
        {
            return entries.GetEnumerator();
        }
    }
}
namespace BelneNor
{
    public sealed partial class MbSMBendNames_RPArraysRPArray : System.IDisposable
    {
        /// <summary>
        /// This and the NRef variant both return m_naa unchanged.
        /// </summary>
        internal unsafe NativeBlock40Part38 * 
          MbSMBendNames_RPArraysRPArrayNPtr()
        {
            return m_naa;
        }
        
        internal unsafe NativeBlock40Part38 * 
          MbSMBendNames_RPArraysRPArrayNRef()
        {
            return m_naa;
        }        
        private unsafe NativeBlock40Part38 * m_naa;
        /// <summary>
        /// Sub-array wrappers by native pointer; only Add in this class registers entries.
        /// </summary>
        private readonly TelvoVel.MbSMBendNamesArrayMap m_subArrays;

        // Implement IDisposable
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored; both paths call ysh.
            ysh();
        }

        public void Dispose() 
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        public unsafe System.UInt16 Delta
        {
            get
            {
                System.UInt16 retValue_ = Module1.oro(m_naa);
                System.GC.KeepAlive(this);
                return retValue_;
            }
            set
            {
                Module1.oro(m_naa, value);
                System.GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Upper, Size and Capacity here return raw ulong values, while the single array returns
        /// SizeT.
        /// </summary>
        public unsafe ulong Upper
        {
            get
            {
                ulong retValue_ = Module1.orp(m_naa);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        public unsafe bool Empty
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool retValue_ = Module1.orm(m_naa);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        public unsafe ulong Size
        {
            get
            {
                ulong retValue_ = Module1.orl(m_naa);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Write-only: the SizeT's Value goes to Module1.ork.
        /// </summary>
        public unsafe SizeT Reserve
        {
            set
            {
                SizeT v = value;
                Module1.ork(m_naa, v.Value);
                System.GC.KeepAlive(this);
            }
        }

        public unsafe ulong Capacity
        {
            get
            {
                ulong retValue_ = Module1.orj(m_naa);
                System.GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Returns the wrapper registered through Add for the slot's pointer; otherwise it builds a
        /// new one with pointerOwner false without caching it, so repeated reads of an unregistered
        /// slot give distinct objects, each with an empty element cache.
        /// </summary>
        public unsafe BelneNor.MbSMBendNames_RPArray this[SizeT i]
        {
            get
            {
                BelneNor.MbSMBendNames_RPArray retValue = null;
                if (m_subArrays.ContainsKey(
                  (System.IntPtr)(*Module1.ors(m_naa, 
                  i.Value))))
                {
                    retValue = m_subArrays[(System.IntPtr)(*
                      Module1.ors(m_naa, i.Value))];
                }
                else
                {
                    retValue = new BelneNor.MbSMBendNames_RPArray(
                      *Module1.ors(m_naa, i.Value), false);
                }
                System.GC.KeepAlive(this);
                return retValue;
            }
        }

        /// <summary>
        /// Appends natively first, then registers the wrapper, so the indexer returns obj for that
        /// slot; an already registered pointer keeps its first wrapper.
        /// </summary>
        public unsafe void Add(MbSMBendNames_RPArray obj)
        {
            Module1.orr(m_naa, obj.
              MbSMBendNames_RPArrayNPtr());
            m_subArrays.Add((System.IntPtr)obj.
              MbSMBendNames_RPArrayNPtr(), obj);
            System.GC.KeepAlive(this);
        }
    }
}
namespace TelvoVel
{
    /// <summary>
    /// Pointer-to-wrapper store for MbSNameMaker objects, with the same Add, lookup, Detach and
    /// copy rules as the element wrapper map above.
    /// </summary>
    internal class MbSNameMakerMap
    {
        public readonly Dictionary<System.IntPtr, BelneNor.MbSNameMaker> entries = new Dictionary<System.IntPtr, BelneNor.MbSNameMaker>();

        public BelneNor.MbSNameMaker this[IntPtr key]
        {
            get
            {
                return entries[key];
            }
        }
        
        /// <summary>
        /// Leaves the dictionary built by the field initializer, so the map starts empty.
        /// </summary>
        public MbSNameMakerMap()
        {
        }
        
        /// <summary>
        /// Copies the pairs into a new dictionary; the two maps then change independently but share
        /// the same wrapper objects.
        /// </summary>
        public MbSNameMakerMap(MbSNameMakerMap other)
        {
            entries = new Dictionary<System.IntPtr, 
              BelneNor.MbSNameMaker>(other.entries);
        }

        /// <summary>
        /// A pointer already present keeps its first wrapper; the new one is dropped without an
        /// exception.
        /// </summary>
        public void Add(System.IntPtr key, BelneNor.MbSNameMaker mObj)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, mObj);
            }
        }
       
        public Dictionary<System.IntPtr, BelneNor.MbSNameMaker>.KeyCollection 
          GetKeys()
        {
            return entries.Keys;
        }

        /// <summary>
        /// The size only presizes the dictionary's capacity; the map still starts empty.
        /// </summary>
        public MbSNameMakerMap(int size)
        {
            entries = new Dictionary<System.IntPtr, BelneNor.
              MbSNameMaker>(size);
        }

        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.
          InteropServices.UnmanagedType.U1)]
        public bool ContainsKey(System.IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// Removing a key that is not present does nothing and does not throw.
        /// </summary>
        public void Detach(System.IntPtr key)
        {
            entries.Remove(key);
        }

        /// <summary>
        /// Drops every reference without disposing the wrappers.
        /// </summary>
        public void DetachAll()
        {
            entries.Clear();
        }
    }
}
