/*
 * Presents a native array of region pointers as an enumerable collection of MbRegion. It caches
 * one managed wrapper per native element pointer in a RegionWrapperMap. The indexer and Update
 * fill that cache, while DetachAll, RemoveInd and Adjust drop or resync entries after working on
 * the native array. Each member passes m_na to a Module1 call and then calls GC.KeepAlive so the
 * wrapper outlives the call. The nested Enumerator reads through the indexer, so enumeration
 * returns the same cached wrappers that indexing does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TelvoVel;

namespace BelneNor
{
    public sealed unsafe partial class MbRegion_RPArray : IEnumerable<MbRegion>, global::System.IDisposable
    {
        /// <summary>
        /// Native array handle, shared with every Enumerator created from this instance.
        /// </summary>
        private unsafe global::Block40Record47* m_na;
        /// <summary>
        /// Taken as given from the constructor argument; the caller decides whether this instance
        /// owns the array.
        /// </summary>
        private bool m_pointerOwner;
        /// <summary>
        /// Maps each native element pointer to its managed wrapper, so repeated lookups of one
        /// element return the same object.
        /// </summary>
        private readonly RegionWrapperMap m_holdWrappers;

        /// <summary>
        /// Runs ngo on each slot address in turn. The count is re-read through myn after each step,
        /// and an empty array makes no calls.
        /// </summary>
        private void DeleteItems()
        {
            ulong index = 0uL;
            if (index < Module1.myn(m_na))
            {
                do
                {
                    Module1.ngo(Module1.nfq(m_na, index));
                    ++index;
                }
                while (index < Module1.myn(m_na));
            }
            GC.KeepAlive(this);
        }

        internal unsafe MbRegion_RPArray(global::Block40Record47* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_na = src;
            this.m_pointerOwner = pointerOwner;
            this.m_holdWrappers = new RegionWrapperMap();
        }

        internal unsafe global::Block40Record47* MbRegion_RPArrayNPtr()
        {
            return this.m_na;
        }

        internal unsafe global::Block40Record47* MbRegion_RPArrayNRef()
        {
            return this.m_na;
        }

        /// <summary>
        /// Resyncs the cache first. It then walks every slot and wraps ahead of time each element
        /// for which myb returns zero. Add on the cache ignores pointers already present, so
        /// wrappers handed out earlier stay in place.
        /// </summary>
        internal unsafe void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
        {
            AdjustHoldWrappers();
            ulong index = 0uL;
            if (index < Module1.myn(m_na))
            {
                do
                {
                    global::MbRegion** item = Module1.nfq(m_na, index);
                    if (0 == Module1.myb(*(long*)item + 24L))
                    {
                        MbRegion mbRegion = (MbRegion)ActualTypeObjFactory.wkn(*(long*)Module1.nfq(m_na, index));
                        m_holdWrappers.Add(new IntPtr(*(long*)Module1.nfq(m_na, index)), mbRegion);
                    }

                    ++index;
                }
                while (index < Module1.myn(m_na));
            }

            GC.KeepAlive(this);
        }

        public IEnumerator<MbRegion> GetEnumerator()
        {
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
        /// <summary>
        /// Getter and setter both call myo; the overload is chosen by the number of arguments.
        /// </summary>
        public ushort Delta
        {
            get
            {
                ushort result = Module1.myo(m_na);
                GC.KeepAlive(this);
                return result;
            }

            set
            {
                Module1.myo(m_na, value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Upper
        {
            get
            {
                SizeT result = (SizeT)Module1.myp(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = Module1.mym(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public SizeT Size
        {
            get
            {
                SizeT result = (SizeT)Module1.myl(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public SizeT Reserve
        {
            set
            {
                ulong capacity = value.Value;
                Module1.myk(m_na, capacity);
                GC.KeepAlive(this);
            }
        }

        public SizeT Capacity
        {
            get
            {
                SizeT result = (SizeT)Module1.myj(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Uses the element pointer at slot i as the cache key. On a miss it builds the wrapper
        /// with ActualTypeObjFactory.wkn and stores it, so a second read of the same slot returns
        /// the same object. i is not bounds-checked on the managed side.
        /// </summary>
        public MbRegion this[SizeT i]
        {
            get
            {
                MbRegion mbRegion;
                ulong index;
                SizeT indexer = i;
                IntPtr key = new IntPtr(*(long*)Module1.nfq(m_na, indexer.Value));
                if (m_holdWrappers.ContainsKey(key))
                {
                    mbRegion = m_holdWrappers[key];
                }
                else
                {
                    indexer = i;
                    index = indexer.Value;
                    mbRegion = (MbRegion)ActualTypeObjFactory.wkn(*(long*)Module1.nfq(m_na, index));
                    m_holdWrappers.Add(key, mbRegion);
                }

                GC.KeepAlive(this);
                return mbRegion;
            }
        }

        public void PushBack(MbRegion obj)
        {
            Add(obj);
        }

        /// <summary>
        /// The order matters. The per-element ngo calls and nfn work on the native array first, and
        /// only then is the cache cleared, so no wrapper stays keyed by a pointer from the old
        /// contents.
        /// </summary>
        public void DetachAll()
        {
            DeleteItems();
            Module1.nfn(m_na);
            m_holdWrappers.DetachAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Drops the cached wrapper keyed by the value nfp returns for this index.
        /// </summary>
        public void RemoveInd(SizeT index)
        {
            SizeT val = index;
            m_holdWrappers.Detach(new IntPtr(Module1.nfp(m_na, val.Value)));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// nfo works on the native array first, then AdjustHoldWrappers brings the cache in line
        /// with the result.
        /// </summary>
        public void Adjust()
        {
            Module1.nfo(m_na);
            AdjustHoldWrappers();
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            xwy();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public sealed unsafe class Enumerator : IEnumerator<MbRegion>
        {
            private MbRegion_RPArray m_a;

            private bool m_resetState;

            private ulong m_index;

            internal Enumerator(MbRegion_RPArray a)
            {
                m_a = a;
                Reset();
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool MoveNext()
            {
                ulong val = m_index;
                SizeT size = m_a.Size;
                if (val >= size.Value)
                {
                    return false;
                }

                if (m_resetState)
                {
                    m_resetState = false;
                }
                else
                {
                    m_index = val + 1;
                }

                SizeT size2 = m_a.Size;
                return (byte)((m_index < size2.Value) ? 1u : 0u) != 0;
            }

            public void Reset()
            {
                m_resetState = true;
                m_index = 0uL;
            }

            public MbRegion Current
            {
                get
                {
                    // Goes through the owner's indexer, so each element comes from the wrapper
                    // cache, and a miss adds a new entry.
                    SizeT indexer = (SizeT)m_index;
                    return m_a[indexer];
                }
            }

            object IEnumerator.Current => Current;

            [HandleProcessCorruptedStateExceptions]
            protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
