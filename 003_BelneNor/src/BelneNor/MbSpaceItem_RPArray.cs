/*
 * Presents a native array of space-item pointers as an enumerable collection of MbSpaceItem. It
 * keeps one managed wrapper per native element pointer in an MbSpaceItemWrapperMap. The indexer
 * and Update store wrappers in that map. DetachAll, RemoveInd and Adjust act on the native array
 * and then clear, trim or resync the map. Each member hands m_na to a Module1 call and then calls
 * GC.KeepAlive. The nested Enumerator visits slots by index through the indexer, so it returns the
 * cached wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TelvoVel;

namespace BelneNor
{
    public sealed unsafe partial class MbSpaceItem_RPArray : IEnumerable<MbSpaceItem>, global::System.IDisposable
    {
        /// <summary>
        /// Native array handle, also read by every Enumerator made from this instance.
        /// </summary>
        private unsafe global::Block40Record56* m_na;
        /// <summary>
        /// Stored from the constructor argument; whether this instance owns the array is decided by
        /// the caller.
        /// </summary>
        private bool m_pointerOwner;
        /// <summary>
        /// Maps native element pointers to their MbSpaceItem wrappers, so one element always gives
        /// back one managed object.
        /// </summary>
        private readonly MbSpaceItemWrapperMap m_holdWrappers;

        /// <summary>
        /// Applies ngq to each slot address. myg is re-read before every further step, and an empty
        /// array makes no calls.
        /// </summary>
        private void DeleteItems()
        {
            ulong index = 0uL;
            if (index < Module1.myg(m_na))
            {
                do
                {
                    Module1.ngq(Module1.ncn(m_na, index));
                    ++index;
                }
                while (index < Module1.myg(m_na));
            }

            GC.KeepAlive(this);
        }

        internal unsafe MbSpaceItem_RPArray(global::Block40Record56* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            this.m_na = src;
            this.m_pointerOwner = pointerOwner;
            this.m_holdWrappers = new MbSpaceItemWrapperMap();
        }

        internal unsafe global::Block40Record56* MbSpaceItem_RPArrayNPtr()
        {
            return this.m_na;
        }

        internal unsafe global::Block40Record56* MbSpaceItem_RPArrayNRef()
        {
            return this.m_na;
        }

        /// <summary>
        /// Resyncs the map first. It then wraps ahead of time, through ActualTypeObjFactory.wkc,
        /// each element for which myb returns zero. The map's Add skips pointers already stored, so
        /// existing wrappers remain.
        /// </summary>
        internal unsafe void Update([MarshalAs(UnmanagedType.U1)] bool needWrapElems)
        {
            AdjustHoldWrappers();
            ulong index = 0uL;
            if (index < Module1.myg(m_na))
            {
                do
                {
                    global::MbSpaceItem** item = Module1.ncn(m_na, index);
                    if (0 == Module1.myb(*(long*)item + 24L))
                    {
                        MbSpaceItem mbSpaceItem = (MbSpaceItem)ActualTypeObjFactory.wkc(*(long*)Module1.ncn(m_na, index));
                        m_holdWrappers.Add(new IntPtr(*(long*)Module1.ncn(m_na, index)), mbSpaceItem);
                    }

                    ++index;
                }
                while (index < Module1.myg(m_na));
            }

            GC.KeepAlive(this);
        }

        public IEnumerator<MbSpaceItem> GetEnumerator()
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
        /// Both accessors call myh; which overload runs depends on the argument count.
        /// </summary>
        public ushort Delta
        {
            get
            {
                ushort result = Module1.myh(m_na);
                GC.KeepAlive(this);
                return result;
            }

            set
            {
                Module1.myh(m_na, value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Upper
        {
            get
            {
                SizeT result = (SizeT)Module1.myi(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = Module1.myf(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public SizeT Size
        {
            get
            {
                SizeT result = (SizeT)Module1.mye(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public SizeT Reserve
        {
            set
            {
                ulong capacity = value.Value;
                Module1.myd(m_na, capacity);
                GC.KeepAlive(this);
            }
        }

        public SizeT Capacity
        {
            get
            {
                SizeT result = (SizeT)Module1.myc(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Keys the cache by the pointer stored at slot i. On a miss it creates the wrapper with
        /// ActualTypeObjFactory.wkc and keeps it, so a repeated read of that slot yields the same
        /// object. There is no managed range check on i.
        /// </summary>
        public MbSpaceItem this[SizeT i]
        {
            get
            {
                MbSpaceItem mbSpaceItem;
                ulong index;
                SizeT indexer = i;
                IntPtr key = new IntPtr(*(long*)Module1.ncn(m_na, indexer.Value));
                if (m_holdWrappers.ContainsKey(key))
                {
                    mbSpaceItem = m_holdWrappers[key];
                }
                else
                {
                    indexer = i;
                    index = indexer.Value;
                    mbSpaceItem = (MbSpaceItem)ActualTypeObjFactory.wkc(*(long*)Module1.ncn(m_na, index));
                    m_holdWrappers.Add(key, mbSpaceItem);
                }

                GC.KeepAlive(this);
                return mbSpaceItem;
            }
        }

        public void PushBack(MbSpaceItem obj)
        {
            Add(obj);
        }

        /// <summary>
        /// The native side goes first: ngq runs on each element, then nck on the array. The map is
        /// cleared last so no wrapper stays keyed by a pointer from the former contents.
        /// </summary>
        public void DetachAll()
        {
            DeleteItems();
            Module1.nck(m_na);
            m_holdWrappers.DetachAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes the map entry keyed by the value ncm returns for this index; an absent key
        /// leaves the map unchanged.
        /// </summary>
        public void RemoveInd(SizeT index)
        {
            SizeT val = index;
            m_holdWrappers.Detach(new IntPtr(Module1.ncm(m_na, val.Value)));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// ncl works on the native array first, then AdjustHoldWrappers realigns the map with it.
        /// </summary>
        public void Adjust()
        {
            Module1.ncl(m_na);
            AdjustHoldWrappers();
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            xxg();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public sealed unsafe class Enumerator : IEnumerator<MbSpaceItem>
        {
            private MbSpaceItem_RPArray m_a;

            private bool m_resetState;

            private ulong m_index;

            internal Enumerator(MbSpaceItem_RPArray a)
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

            public MbSpaceItem Current
            {
                get
                {
                    // Goes through the owner's indexer, so enumeration shares the wrapper cache
                    // and adds entries to it on a miss.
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
