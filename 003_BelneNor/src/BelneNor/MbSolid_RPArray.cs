/*
 * Presents a native array of solid pointers as an enumerable collection of MbSolid. It keeps one
 * managed wrapper per native element pointer in an MbSolidWrapperMap. Update and the indexer add
 * wrappers to that map. DetachAll, RemoveInd and Adjust first act on the native array, then clear,
 * trim or resync the map. Every member forwards m_na to a Module1 call followed by GC.KeepAlive.
 * The nested Enumerator walks slots by index through the indexer, so it yields the same cached
 * wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TelvoVel;

namespace BelneNor
{
    public sealed unsafe partial class MbSolid_RPArray : IEnumerable<MbSolid>, global::System.IDisposable
    {
        /// <summary>
        /// Native array handle; each Enumerator made from this instance reads through it.
        /// </summary>
        private unsafe global::Block40Record54* m_na;
        /// <summary>
        /// Taken from the constructor; the caller states whether this instance owns the array.
        /// </summary>
        private bool m_pointerOwner;
        /// <summary>
        /// Cache from native element pointer to MbSolid wrapper, giving one managed object per
        /// element.
        /// </summary>
        private readonly MbSolidWrapperMap m_holdWrappers;

        /// <summary>
        /// Calls ngp on every slot address. nbc is queried again before each further step, and
        /// nothing runs when the array is empty.
        /// </summary>
        private void DeleteItems()
        {
            ulong index = 0uL;
            if (index < Module1.nbc(m_na))
            {
                do
                {
                    Module1.ngp(Module1.nee(m_na, index));
                    ++index;
                }
                while (index < Module1.nbc(m_na));
            }

            GC.KeepAlive(this);
        }

        internal unsafe MbSolid_RPArray(global::Block40Record54* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_na = src;
            this.m_pointerOwner = pointerOwner;
            this.m_holdWrappers = new MbSolidWrapperMap();
        }

        internal unsafe global::Block40Record54* MbSolid_RPArrayNPtr()
        {
            return this.m_na;
        }

        internal unsafe global::Block40Record54* MbSolid_RPArrayNRef()
        {
            return this.m_na;
        }

        /// <summary>
        /// AdjustHoldWrappers runs before the walk. Only elements for which myb returns zero get a
        /// new wrapper from ActualTypeObjFactory.wjy. The map's Add keeps an existing entry for a
        /// pointer, so earlier wrappers are not replaced.
        /// </summary>
        internal unsafe void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
        {
            AdjustHoldWrappers();
            ulong index = 0uL;
            if (index < Module1.nbc(m_na))
            {
                do
                {
                    global::MbSolid** item = Module1.nee(m_na, index);
                    if (0 == Module1.myb(*(long*)item + 24L))
                    {
                        MbSolid mbSolid = (MbSolid)ActualTypeObjFactory.wjy(*(long*)Module1.nee(m_na, index));
                        m_holdWrappers.Add(new IntPtr(*(long*)Module1.nee(m_na, index)), mbSolid);
                    }

                    ++index;
                }
                while (index < Module1.nbc(m_na));
            }

            GC.KeepAlive(this);
        }

        public IEnumerator<MbSolid> GetEnumerator()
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
        /// Read and write both go through nbd; the argument count picks the overload.
        /// </summary>
        public ushort Delta
        {
            get
            {
                ushort result = Module1.nbd(m_na);
                GC.KeepAlive(this);
                return result;
            }

            set
            {
                Module1.nbd(m_na, value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Upper
        {
            get
            {
                SizeT result = (SizeT)Module1.nbe(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = Module1.nbb(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public SizeT Size
        {
            get
            {
                SizeT result = (SizeT)Module1.nba(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public SizeT Reserve
        {
            set
            {
                ulong capacity = value.Value;
                Module1.naz(m_na, capacity);
                GC.KeepAlive(this);
            }
        }

        public SizeT Capacity
        {
            get
            {
                SizeT result = (SizeT)Module1.nay(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// The pointer at slot i is the cache key. A hit returns the stored wrapper. A miss creates
        /// one with ActualTypeObjFactory.wjy and stores it, so later reads of that slot return the
        /// same object. i gets no managed bounds check.
        /// </summary>
        public MbSolid this[SizeT i]
        {
            get
            {
                MbSolid mbSolid;
                ulong index;
                SizeT indexer = i;
                IntPtr key = new IntPtr(*(long*)Module1.nee(m_na, indexer.Value));
                if (m_holdWrappers.ContainsKey(key))
                {
                    mbSolid = m_holdWrappers[key];
                }
                else
                {
                    indexer = i;
                    index = indexer.Value;
                    mbSolid = (MbSolid)ActualTypeObjFactory.wjy(*(long*)Module1.nee(m_na, index));
                    m_holdWrappers.Add(key, mbSolid);
                }

                GC.KeepAlive(this);
                return mbSolid;
            }
        }

        public void PushBack(MbSolid obj)
        {
            Add(obj);
        }

        /// <summary>
        /// Native work comes first: ngp on each element, then ngs on the array. Clearing the map
        /// last ensures no wrapper remains keyed by a pointer from the previous contents.
        /// </summary>
        public void DetachAll()
        {
            DeleteItems();
            Module1.ngs(m_na);
            m_holdWrappers.DetachAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes the map entry keyed by the value ngr returns for this index; removing an absent
        /// key does nothing.
        /// </summary>
        public void RemoveInd(SizeT index)
        {
            SizeT val = index;
            m_holdWrappers.Detach(new IntPtr(Module1.ngr(m_na, val.Value)));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// ned works on the native array before AdjustHoldWrappers resyncs the map to it.
        /// </summary>
        public void Adjust()
        {
            Module1.ned(m_na);
            AdjustHoldWrappers();
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            xxc();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public sealed unsafe class Enumerator : IEnumerator<MbSolid>
        {
            private MbSolid_RPArray m_a;

            private bool m_resetState;

            private ulong m_index;

            internal Enumerator(MbSolid_RPArray a)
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

            public MbSolid Current
            {
                get
                {
                    // Reads through the owner's indexer, so enumeration and indexing hand out the
                    // same cached wrapper per element.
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
