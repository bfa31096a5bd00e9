/*
 * Wraps two native array blocks for sheet-metal bend objects as managed collections:
 * MbSheetMetalBend_RPArray exposes one array of bends, and MbSheetMetalBend_RPArraysRPArray
 * exposes an array of such arrays. Most members pass the held native pointer to a Module1 function
 * and then call GC.KeepAlive(this), so the wrapper stays reachable until that native call has
 * returned. Element wrappers are cached in m_holdWrappers, keyed by each element's native pointer,
 * so repeated reads of an element return the wrapper already recorded for its pointer.
 * SheetMetalBendArrayMap plays the same caching role for whole sub-arrays inside the array of
 * arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using TelvoVel;

#pragma warning disable 1591
namespace BelneNor
{
    public sealed partial class MbSheetMetalBend_RPArray:
      IEnumerable<MbSheetMetalBend>, IDisposable
    {
        /// <summary>
        /// Returns the held native block; the NRef variant below returns the same pointer and is
        /// what the enumerator reads elements through.
        /// </summary>
        internal unsafe NativeBlock40Part14 *
          MbSheetMetalBend_RPArrayNPtr()
        {
            return m_na;
        }
        internal unsafe NativeBlock40Part14 *
          MbSheetMetalBend_RPArrayNRef()
        {
            return m_na;
        }

        /// <summary>
        /// Native array block that every Module1 call in this class receives; set by the
        /// constructor.
        /// </summary>
        private unsafe NativeBlock40Part14 * m_na;
        private bool m_pointerOwner;
        /// <summary>
        /// Cache from an element's native pointer value to its managed wrapper, filled by the
        /// indexer, Add, Insert and Update and emptied by DetachAll.
        /// </summary>
        private readonly SheetMetalBendWrapperMap m_holdWrappers;

        /// <summary>
        /// Stores the pointer as given and starts with an empty cache, so existing native elements
        /// get wrappers only when read through the indexer or when Update runs with needWrapElems
        /// set.
        /// </summary>
        internal unsafe MbSheetMetalBend_RPArray(
          NativeBlock40Part14 * src,
          [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
            m_holdWrappers = new SheetMetalBendWrapperMap();
        }

        /// <summary>
        /// AdjustHoldWrappers runs first; then, only if needWrapElems is true, each index below the
        /// Module1.opi count whose element pointer is not yet cached gets a new wrapper built with
        /// true as its second argument. Example: with three native elements and only index 1
        /// cached, indices 0 and 2 get new wrappers and index 1 keeps its existing one.
        /// </summary>
        internal unsafe void Update(
          [MarshalAs(UnmanagedType.U1)] bool needWrapElems)
        {
            AdjustHoldWrappers();
            if (needWrapElems)
            {
                // The bound is re-read from the native block on every pass of the loop.
                for (ulong i = 0; i < Module1.opi(m_na); ++i)
                {
                    if (!m_holdWrappers.ContainsKey((IntPtr)(*
                     Module1.oqi(m_na, i))))
                    {
                        MbSheetMetalBend mbSheetMetalBend = new
                          MbSheetMetalBend(*
                          Module1.oqi(m_na, i), true);
                        m_holdWrappers.Add((System.IntPtr)(*
                         Module1.oqi(m_na, i)), mbSheetMetalBend);
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each call returns a fresh Enumerator positioned before the first element; it reads
        /// elements from the native array, not from m_holdWrappers.
        /// </summary>
        public IEnumerator<MbSheetMetalBend> GetEnumerator()
        {
            return new Enumerator(this);
        }

        internal IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return __GetEnumerator();
        }

        /// <summary>
        /// Reads and writes a 16-bit value directly on the native block; nothing is cached on the
        /// managed side.
        /// </summary>
        public unsafe ushort Delta
        {
            get
            {
                ushort retValue_ = Module1.opj(m_na);
                GC.KeepAlive(this);
                return retValue_;
            }
            set
            {
                Module1.opj(m_na, value);
                GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Upper
        {
            get
            {
                SizeT retValue_ = (SizeT)Module1.opk(m_na);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        public unsafe bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool retValue_ = Module1.oph(m_na);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Size is what the enumerator compares its index against on every MoveNext.
        /// </summary>
        public unsafe SizeT Size
        {
            get
            {
                SizeT retValue_ = (SizeT)Module1.opg(m_na);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Write-only: the SizeT's Value is handed to Module1.opf and there is no getter.
        /// </summary>
        public unsafe SizeT Reserve
        {
            set
            {
                SizeT v = value;
                Module1.opf(m_na, v.Value);
                GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Capacity
        {
            get
            {
                SizeT retValue_ = (SizeT)Module1.ope(m_na);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Returns the cached wrapper for the element's native pointer if there is one; otherwise
        /// it creates one with false as its second argument and caches it. Example: reading a[2]
        /// twice yields the same object, because the first read stores it under that pointer. The
        /// index goes to the native call with no managed range check.
        /// </summary>
        public unsafe MbSheetMetalBend this[SizeT i]
        {
            get
            {
                MbSheetMetalBend retValue = null;
                {
                    if (m_holdWrappers.ContainsKey((System.IntPtr)(*
                      Module1.oqi(m_na, i.Value))))
                    {
                        retValue = m_holdWrappers[(System.IntPtr)(*
                          Module1.oqi(m_na, i.Value))];
                    }
                    else
                    {
                        retValue = new MbSheetMetalBend(*
                          Module1.oqi(m_na, i.Value), false);
                        m_holdWrappers.Add((System.IntPtr)(*
                          Module1.oqi(m_na, i.Value)), retValue);
                    }
                }
                GC.KeepAlive(this);
                return retValue;
            }
        }

        /// <summary>
        /// Appends the wrapper's native pointer to the native array first and then caches the
        /// wrapper, so a later indexer read of that slot returns obj itself.
        /// </summary>
        public unsafe void Add(MbSheetMetalBend obj)
        {
            Module1.oqc(m_na, obj.NPtr);
            m_holdWrappers.Add((System.IntPtr)obj.NPtr, obj);
            GC.KeepAlive(this);
        }

        public void PushBack(MbSheetMetalBend obj)
        {
            Add(obj);
        }

        /// <summary>
        /// Unlike Add, the wrapper is cached before the native insert and stays cached whatever
        /// Module1.oqd returns; the returned bool is that native call's result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Insert(SizeT index, MbSheetMetalBend obj)
        {
            m_holdWrappers.Add((System.IntPtr)obj.NPtr, obj);
            bool ret_ = Module1.oqd(m_na, index.Value, obj.NPtr);
            GC.KeepAlive(this);
            return ret_;
        }

        /// <summary>
        /// The native call runs first, then the whole wrapper cache is emptied, leaving no pointer
        /// keys from before the call.
        /// </summary>
        public unsafe void DetachAll()
        {
            Module1.oqf(m_na);
            m_holdWrappers.DetachAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The value Module1.oqh returns for the index is cast to a pointer and used as the key
        /// whose cached wrapper is dropped; the wrapper object itself is not disposed here.
        /// </summary>
        public unsafe void RemoveInd(SizeT index)
        {
            m_holdWrappers.Detach((System.IntPtr)
              Module1.oqh(m_na, index.Value));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Module1.oqg runs first and AdjustHoldWrappers second, the same helper Update calls
        /// before it wraps elements.
        /// </summary>
        public unsafe void Adjust()
        {
            Module1.oqg(m_na);
            AdjustHoldWrappers();
            GC.KeepAlive(this);
        }

        // Implement IDisposable
        [System.Runtime.ExceptionServices.
          HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored; both paths call yrx.
            yrx();
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the runtime from finalizing this object after it has been disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Yields one reused MbSheetMetalBend whose native pointer is swapped on each Current read,
        /// so an item kept from an earlier step changes when Current is read again; use the indexer
        /// to keep a stable element.
        /// </summary>
        public sealed class Enumerator: IEnumerator<MbSheetMetalBend>
        {
            private MbSheetMetalBend_RPArray m_a;
            private MbSheetMetalBend m_item;
            /// <summary>
            /// True from Reset until the first MoveNext, which then stays on index 0 instead of
            /// advancing.
            /// </summary>
            private bool m_resetState;
            private ulong m_index;

            internal unsafe Enumerator(MbSheetMetalBend_RPArray a)
            {
                m_a = a;
                // The shared item starts with a null pointer and gets a real element only when
                // Current is read.
                m_item = new MbSheetMetalBend(null, false);
                Reset();
            }

            /// <summary>
            /// Trace with Size 2: the first call stays on index 0 and returns true, the second
            /// moves to 1 and returns true, the third moves to 2 and returns false, and later calls
            /// return false without moving. With Size 0 the first call returns false at once. Size
            /// is re-read each call, so a change to the array during enumeration changes where it
            /// stops.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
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
            /// Re-reads the element at m_index from the native array on every access and does not
            /// check m_index against Size.
            /// </summary>
            public unsafe MbSheetMetalBend Current
            {
                get
                {
                    m_item.ReplaceNPtr(*Module1.oqi(m_a.
                      MbSheetMetalBend_RPArrayNRef(), m_index), false, false);
                    GC.KeepAlive(this);
                    return m_item;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            // Implement IDisposable
            [System.Runtime.ExceptionServices.
              HandleProcessCorruptedStateExceptions]
            protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            /// <summary>
            /// The Dispose(bool) it calls is empty, so disposing an enumerator releases nothing and
            /// leaves the array untouched.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}

namespace TelvoVel
{
    /// <summary>
    /// Maps a sub-array's native pointer to its managed wrapper; the only constructor presizes the
    /// dictionary with the given capacity.
    /// </summary>
    class SheetMetalBendArrayMap
    {
        public SheetMetalBendArrayMap(int size)
        {
            entries = new Dictionary<IntPtr, BelneNor.MbSheetMetalBend_RPArray>(size);
        }

        /// <summary>
        /// A key already present keeps its first wrapper; a repeat Add is ignored instead of
        /// throwing.
        /// </summary>
        public void Add(IntPtr key, BelneNor.MbSheetMetalBend_RPArray mObj)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, mObj);
            }
        }

        /// <summary>
        /// Returns the dictionary's live key collection, which reflects later Adds.
        /// </summary>
        public Dictionary<IntPtr, BelneNor.MbSheetMetalBend_RPArray>. KeyCollection GetKeys()
        {
            return entries.Keys;
        }

        public readonly Dictionary<IntPtr, BelneNor.MbSheetMetalBend_RPArray> entries;
        /// <summary>
        /// Throws KeyNotFoundException for an absent key, which is why the array-of-arrays indexer
        /// calls ContainsKey first.
        /// </summary>
        public BelneNor.MbSheetMetalBend_RPArray this[IntPtr key]
        {
            get
            {
                return entries[key];
            }
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.
          Runtime.InteropServices.UnmanagedType.U1)]
        public bool ContainsKey(IntPtr key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// Returns the dictionary's struct enumerator boxed as ValueType, so a caller has to cast
        /// it back before using it.
        /// </summary>
        public ValueType GetEnumerator()
        {
            return entries.GetEnumerator();
        }
    }
}

namespace BelneNor
{
    public sealed partial class MbSheetMetalBend_RPArraysRPArray: IDisposable
    {
        /// <summary>
        /// This and the NRef variant both return m_naa unchanged.
        /// </summary>
        internal unsafe NativeBlock40Part39 *
          MbSheetMetalBend_RPArraysRPArrayNPtr()
        {
            return m_naa;
        }

        internal unsafe NativeBlock40Part39 *
          MbSheetMetalBend_RPArraysRPArrayNRef()
        {
            return m_naa;
        }

        private unsafe NativeBlock40Part39 * m_naa;
        /// <summary>
        /// Sub-array wrappers keyed by native pointer; within this class only Add puts entries into
        /// it.
        /// </summary>
        private readonly TelvoVel.SheetMetalBendArrayMap m_subArrays;

        // Implement IDisposable
        [System.Runtime.ExceptionServices.
          HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored; both paths call ysb.
            ysb();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public unsafe ushort Delta
        {
            get
            {
                ushort retValue_ = Module1.orh(m_naa);
                GC.KeepAlive(this);
                return retValue_;
            }
            set
            {
                Module1.orh(m_naa, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Unlike the single array, Upper, Size and Capacity here return raw ulong values, not
        /// SizeT.
        /// </summary>
        public unsafe ulong Upper
        {
            get
            {
                ulong retValue_ = Module1.ori(m_naa);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        public unsafe bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool retValue_ = Module1.ore(m_naa);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        public unsafe ulong Size
        {
            get
            {
                ulong retValue_ = Module1.ord(m_naa);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        public unsafe SizeT Reserve
        {
            set
            {
                SizeT v = value;
                Module1.orc(m_naa, v.Value);
                GC.KeepAlive(this);
            }
        }

        public unsafe ulong Capacity
        {
            get
            {
                ulong retValue_ = Module1.orb(m_naa);
                GC.KeepAlive(this);
                return retValue_;
            }
        }

        /// <summary>
        /// Returns the wrapper registered through Add for that slot's pointer; otherwise it builds
        /// one with pointerOwner false and does not cache it, so two reads of an unregistered slot
        /// give two distinct objects, each with its own empty element cache.
        /// </summary>
        public unsafe MbSheetMetalBend_RPArray this[SizeT i]
        {
            get
            {
                MbSheetMetalBend_RPArray retValue = null;
                if (m_subArrays.ContainsKey((IntPtr)(*
                 Module1.orx(m_naa, i.Value))))
                {
                    retValue = m_subArrays[(IntPtr)(*
                      Module1.orx(m_naa, i.Value))];
                }
                else
                {
                    retValue = new MbSheetMetalBend_RPArray(
                      *Module1.orx(m_naa, i.Value), false);
                }
                GC.KeepAlive(this);
                return retValue;
            }
        }

        /// <summary>
        /// Appends natively first, then registers the wrapper so the indexer returns obj for that
        /// slot; a pointer already registered keeps its first wrapper.
        /// </summary>
        public unsafe void Add(MbSheetMetalBend_RPArray obj)
        {
            Module1.orw(m_naa, obj.MbSheetMetalBend_RPArrayNPtr());
            m_subArrays.Add((System.IntPtr)obj.
              MbSheetMetalBend_RPArrayNPtr(), obj);
            GC.KeepAlive(this);
        }
    }
}
