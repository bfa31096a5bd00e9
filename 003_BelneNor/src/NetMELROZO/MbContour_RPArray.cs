/*
 * Presents a native sequence reached through m_na as an enumerable of MbContour and forwards
 * delta, size and capacity queries to Module1 calls on that pointer. Wrappers come from
 * ActualTypeObjFactory.xoq and are cached in a ContourWrapperMap keyed by the pointer value read
 * from each slot. The indexer, Update and the Enumerator share that cache, and RemoveInd and
 * DetachAll remove entries from it. Every member using m_na ends with GC.KeepAlive(this), so the
 * finalizer, which reaches yqr, cannot run during a native call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using TelvoVel;

namespace NetMELROZO
{
    public sealed unsafe partial class MbContour_RPArray : IEnumerable<MbContour>, IDisposable
    {
        /// <summary>
        /// Visits each slot from 0 up to the count Module1.onr reports, reading that count again on
        /// each pass, and passes the slot to Module1.okr. A count of 0 means no calls.
        /// </summary>
        private void DeleteItems()
        {
            for (ulong i = 0; i < Module1.onr(m_na); ++i)
            {
                Module1.okr(Module1.onq(m_na, i));
            }
            GC.KeepAlive(this);
        }

        private XmlWriter* m_na;
        private bool m_pointerOwner;
        /// <summary>
        /// Because ContourWrapperMap.Add ignores a key it already holds, an element pointer keeps
        /// the first wrapper cached for it until it is detached.
        /// </summary>
        private readonly ContourWrapperMap m_holdWrappers;

        internal MbContour_RPArray(XmlWriter* src, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
            m_holdWrappers = new ContourWrapperMap();
        }
        internal XmlWriter* MbContour_RPArrayNPtr()
        {
            return m_na;
        }
        internal XmlWriter* MbContour_RPArrayNRef()
        {
            return m_na;
        }

        /// <summary>
        /// After AdjustHoldWrappers, each slot is checked by passing Module1.odh its pointer value
        /// plus 24. Where that returns 0, a wrapper from xoq is added under the plain pointer
        /// value, and a pointer already cached keeps its old wrapper.
        /// </summary>
        internal void Update([MarshalAs(UnmanagedType.U1)]bool needWrapElems)
        {
            AdjustHoldWrappers();
            for (ulong i = 0; i < Module1.onr(m_na); ++i)
            {
                if (0 == Module1.odh(*(long*)Module1.onq(m_na, i) + 24L))
                {
                    MbContour temp = (MbContour)((ActualTypeObjFactory.xoq(*(long*)Module1.onq(m_na, i))));
                    m_holdWrappers.Add(new IntPtr(*(long*)Module1.onq(m_na, i)), temp);
                }
            }
            GC.KeepAlive(this);
        }

        private void DisposeCore()
        {
            yqr();
        }

        // Finalizable pattern
        ~MbContour_RPArray()
        {
            Dispose(false);
        }

        public IEnumerator<MbContour> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)this.__GetEnumerator();
        }

        internal IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }

        public ushort Delta
        {
            get
            {
                ushort val = Module1.ofi(m_na);
                GC.KeepAlive(this);
                return val;
            }
            set
            {
                Module1.ofi(m_na, value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Upper
        {
            get
            {
                var ret = ((SizeT)(Module1.ofj(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public bool Empty
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                var ret = Module1.ofh(m_na);
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Size
        {
            get
            {
                var ret = ((SizeT)(Module1.njw(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Reserve
        {
            set
            {
                SizeT val = value;
                Module1.ofg(m_na, val.Value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Capacity
        {
            get
            {
                var ret = ((SizeT)(Module1.ofe(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// <summary>
        /// Reads slot i's pointer value and looks it up in the cache. On a miss it builds a wrapper
        /// with ActualTypeObjFactory.xoq and stores it, so reading slot 1 twice returns one
        /// MbContour object as long as the slot's pointer is unchanged.
        /// </summary>
        public MbContour this[SizeT i]
        {
            get
            {
                XmlWriter* src = m_na;
                nint key;
                {
                    SizeT index = i;
                    ulong ind = index.Value;
                    key = new IntPtr(*(long*)Module1.onq(src, ind));
                }
                MbContour ret;
                if (m_holdWrappers.ContainsKey(key))
                    ret = m_holdWrappers[key];
                else
                {
                    {
                        SizeT index = i;
                        ulong ind = index.Value;
                        ret = (MbContour)((ActualTypeObjFactory.xoq(*(long*)Module1.onq(m_na, ind))));
                    }
                    m_holdWrappers.Add(key, ret);
                }
                GC.KeepAlive(this);
                return ret;
            }
        }

        public void PushBack(MbContour obj)
        {
            Add(obj);
        }

        /// <summary>
        /// DeleteItems walks the elements before Module1.njy runs. The cache is cleared afterwards,
        /// so no wrapper remains keyed to those element pointers.
        /// </summary>
        public void DetachAll()
        {
            DeleteItems();
            Module1.njy(m_na);
            m_holdWrappers.DetachAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The pointer Module1.onp returns for the index is the key removed from the cache; if
        /// nothing is cached under it, the cache is unchanged.
        /// </summary>
        public void RemoveInd(SizeT index)
        {
            nint temp;
            {
                SizeT ind = index;
                ulong i = ind.Value;
                temp = new IntPtr((void*)Module1.onp(m_na, i));
            }
            m_holdWrappers.Detach(temp);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Module1.oif runs first so that AdjustHoldWrappers sees the sequence as oif leaves it.
        /// </summary>
        public void Adjust()
        {
            Module1.oif(m_na);
            AdjustHoldWrappers();
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                DisposeCore();
            }
            else
            {
                yqr();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from reaching yqr again after Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reads items by position through the array's indexer, so it returns the cached wrappers.
        /// It owns no native state, so its Dispose methods are empty.
        /// </summary>
        public sealed class Enumerator : IEnumerator<MbContour>
        {
            private MbContour_RPArray m_a;
            private bool m_resetState;
            private ulong m_index;

            internal Enumerator(MbContour_RPArray a)
            {
                m_a = a;
                Reset();
            }

            // Finalizable pattern
            ~Enumerator()
            {
                Dispose(false);
            }

            /// <summary>
            /// Right after Reset the first call stays on index 0; each later call adds one. For
            /// Size 2 the calls return true on 0 and 1, the third call moves to 2 and returns
            /// false, and later calls return false at once. Size is read again after the step, so a
            /// shrinking array ends the walk.
            /// </summary>
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            public bool MoveNext()
            {
                SizeT s0 = m_a.Size;
                var s1 = m_index;
                if (!(s1 < s0.Value))
                {
                    return false;
                }
                else
                {
                    if (m_resetState)
                    {
                        m_resetState = false;
                    }
                    else
                    {
                        ++m_index;
                    }
                    SizeT s2 = m_a.Size;
                    return m_index < s2.Value;
                }
            }

            public void Reset()
            {
                m_resetState = true;
                m_index = 0;
            }

            public MbContour Current
            {
                get
                {
                    // m_index goes to the indexer without a check against Size, so before the
                    // first MoveNext it reads slot 0.
                    SizeT index = (SizeT)m_index;
                    return m_a[index];
                }
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            [HandleProcessCorruptedStateExceptions]
            protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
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
