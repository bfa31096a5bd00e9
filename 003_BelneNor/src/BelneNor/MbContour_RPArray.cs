/*
 * Presents a native array of MbContour element pointers, kept in m_na, as a managed collection
 * that can be enumerated and disposed. Size, Capacity, Upper, Delta and Empty each go through one
 * Module1 call on m_na. Every member that touches m_na finishes with GC.KeepAlive, which keeps
 * this wrapper reachable until the native call has returned. The indexer hands out managed
 * wrappers and caches one per native element pointer in a ContourWrapperMap. DetachAll, RemoveInd,
 * Adjust and Update keep that cache consistent with the array, and the nested Enumerator steps
 * through indices from zero by way of the indexer.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using global::System.Security;
using global::TelvoVel;
#pragma warning disable 1591
namespace BelneNor
{
    // Encapsulates access to unmanaged MbContour_RPArray objects
    public sealed partial class MbContour_RPArray: IEnumerable<MbContour>, IDisposable
    {
        /// <summary>
        /// Native array behind every member; the constructor assigns it and each Module1 call
        /// receives it.
        /// </summary>
        private unsafe Block40Record08 *m_na;
        private bool m_pointerOwner;
        /// <summary>
        /// Maps a native element pointer to the wrapper made for it; when a pointer is added twice,
        /// the first wrapper stays.
        /// </summary>
        private readonly ContourWrapperMap m_holdWrappers;
        // Implements deletion of our elements:
        private unsafe void DeleteItems()
        {
            // Hands the slot at each index below the bound from nir to nfr; the loop condition
            // reads that bound again on each pass.
            for (ulong i=0UL; i<Module1.nir(m_na); ++i) Module1.nfr(Module1.niq(m_na, i));
            // Keeps this object reachable until the native calls on m_na are finished, as every
            // member touching m_na does.
            GC.KeepAlive((object)this);
        }
        // Constructs new array object with engagement of external unmanaged
        // memory chunk:
        internal unsafe MbContour_RPArray(Block40Record08 *src, bool pointerOwner)
        {
            // No copy is made: the wrapper and the code that supplied src share the same native
            // array.
            m_na = src; 
            m_pointerOwner = pointerOwner;
            // The cache begins empty and fills only as the indexer or Update wraps elements.
            m_holdWrappers = new ContourWrapperMap();
        }
        /// <summary>
        /// Either accessor returns the same raw pointer, which gives callers the live array rather
        /// than a copy.
        /// </summary>
        internal unsafe Block40Record08 *MbContour_RPArrayNPtr()
        {
            return m_na;
        }
        internal unsafe Block40Record08 *MbContour_RPArrayNRef()
        {
            return m_na;
        }
        // Updates m_holdWrappers according to RP array content:
        internal unsafe void Update(bool needWrapElems)
        {
            // The cache is adjusted to the array first, and only then are missing wrappers added
            // by the scan below.
            AdjustHoldWrappers();
            for (ulong i=0UL; i<Module1.nir(m_na); ++i)
            {
                global::MbContour **p = Module1.niq(m_na, i);
                // Only elements for which myb returns zero are wrapped here; the rest are wrapped
                // by the indexer on first read.
                if (0 == Module1.myb(*(long *)p + 24L))
                {
                    MbContour o = (MbContour)ActualTypeObjFactory.wjr(*(long *)Module1.niq(m_na, i));
                    global::MbContour **slot = Module1.niq(m_na, i);
                    IntPtr key = new IntPtr(*slot);
                    // Uses the same key the indexer builds; if a wrapper for this pointer is
                    // already held, Add leaves it in place and o is not stored.
                    m_holdWrappers.Add(key, o);
                }
            }
            GC.KeepAlive((object)this);
        }
        private void DestroyArray() {
            xgu();
        }
        public IEnumerator<MbContour> GetEnumerator()
        {
            // Every call creates a new Enumerator in its reset state, so two loops over the array
            // keep separate positions.
            return new Enumerator(this);
        }

        internal IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.__GetEnumerator();
        }
        public unsafe ushort Delta
        {
            get
            {
                ushort x = Module1.nad(m_na);
                GC.KeepAlive((object)this);
                return x;
            }
            set
            {
                Module1.nad(m_na, value);
                GC.KeepAlive((object)this);
            }
        }

        public unsafe SizeT Upper
        {
            get
            {
                SizeT x = (SizeT)Module1.nae(m_na);
                GC.KeepAlive((object)this);
                return x;
            }
        }

        public unsafe bool Empty
        {
            get
            {
                bool x = Module1.nac(m_na);
                GC.KeepAlive((object)this);
                return x;
            }
        }

        public unsafe SizeT Size
        {
            get
            {
                SizeT x = (SizeT)Module1.mhd(m_na);
                GC.KeepAlive((object)this);
                return x;
            }
        }

        /// <summary>
        /// There is no getter; the value's ulong Value goes to nab.
        /// </summary>
        public unsafe SizeT Reserve
        {
            set
            {
                SizeT x = value;
                Module1.nab(m_na, x.Value);
                GC.KeepAlive((object)this);
            }
        }

        public unsafe SizeT Capacity
        {
            get
            {
                SizeT x = (SizeT)Module1.naa(m_na);
                GC.KeepAlive((object)this);
                return x;
            }
        }

        public unsafe MbContour this[SizeT i]
        {
            get
            {
                MbContour o;
                SizeT ix = i;
                // The key is the pointer held in slot i rather than i itself, so an element keeps
                // its wrapper when its position changes.
                IntPtr key = new IntPtr(*Module1.niq(m_na, ix.Value));
                // When the pointer is cached, that wrapper is returned, so repeated reads of one
                // element give the same object.
                if (m_holdWrappers.ContainsKey(key)) o = m_holdWrappers[key];
                else
                {
                    SizeT ix1 = i;
                    ulong index = ix1.Value;
                    // Otherwise wjr wraps the slot's pointer and the result is cached; reading
                    // index 3 twice calls wjr once and returns one object both times.
                    o = (MbContour)ActualTypeObjFactory.wjr(*(long *)Module1.niq(m_na, index));
                    m_holdWrappers.Add(key, o);
                }
                GC.KeepAlive((object)this);
                return o;
            }
        }

        public void PushBack(MbContour obj)
        {
            Add(obj);
        }
        public unsafe void DetachAll()
        {
            // nfr sees every element while the array still contains them, and only afterwards is
            // mhf applied to the array.
            DeleteItems();
            Module1.mhf(m_na);
            // Clearing the cache after the native calls ensures no wrapper keyed by an earlier
            // element pointer is returned later.
            m_holdWrappers.DetachAll();
            GC.KeepAlive((object)this);
        }
        public unsafe void RemoveInd(SizeT index)
        {
            SizeT sizeT = index;
            // Detaches the wrapper keyed by the pointer nip returns for this index; nothing
            // happens if that pointer had no cached wrapper.
            m_holdWrappers.Detach(new IntPtr(Module1.nip(m_na, sizeT.Value)));
            GC.KeepAlive((object)this);
        }
        public unsafe void Adjust()
        {
            // nde must run before AdjustHoldWrappers so the cache is matched against the adjusted
            // array.
            Module1.nde(m_na);
            AdjustHoldWrappers();
            GC.KeepAlive((object)this);
        }
        [HandleProcessCorruptedStateExceptions()]
        protected void Dispose(bool disposing)
        {
            // The disposing flag is not consulted; xgu runs in both cases.
            xgu();
        }
        public void Dispose()
        {
            Dispose(true);
            // Cleanup has been done, so finalization is suppressed for this object.
            GC.SuppressFinalize((object)this);
        }
        /// <summary>
        /// Cursor over indices that consults Size on each step, following the array's current
        /// length rather than its length at creation.
        /// </summary>
        public sealed class Enumerator: IEnumerator<MbContour>
        {
            private MbContour_RPArray m_a;
            /// <summary>
            /// Set by Reset; the next MoveNext clears it and stays on index 0 instead of advancing.
            /// </summary>
            private bool m_resetState;
            private ulong m_index;
            internal Enumerator(MbContour_RPArray a)
            {
                m_a = a;
                Reset();
            }
            private void DestroyEnumerator() {
            }
            private void FinalizeEnumerator() {
            }

            /// <summary>
            /// Trace with Size 3: calls return true at 0, 1 and 2, then the fourth advances to 3
            /// and returns false; any further call fails the first check and leaves the index at 3.
            /// With Size 0 the first call returns false.
            /// </summary>
            public bool MoveNext()
            {
                SizeT size = m_a.Size;
                if (m_index >= size.Value) return false;
                if (m_resetState) m_resetState = false;
                else ++m_index;
                SizeT size1 = m_a.Size;
                return m_index < size1.Value ? true : false;
            }
            public void Reset()
            {
                m_resetState = true;
                m_index = 0UL;
            }
            public MbContour Current
            {
                get
                {
                    SizeT ix = (SizeT)m_index; 
                    // Goes through the array's indexer, so enumeration reuses the wrappers the
                    // array has cached.
                    return m_a[ix];
                }
            }
            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            [HandleProcessCorruptedStateExceptions()]
            protected void Dispose(bool disposing)
            {
            }
            public void Dispose()
            {
                // Nothing to release here because Dispose(bool) is empty; only finalization is
                // suppressed.
                Dispose(true);
                GC.SuppressFinalize((object)this);
            }
        }
    }
}
