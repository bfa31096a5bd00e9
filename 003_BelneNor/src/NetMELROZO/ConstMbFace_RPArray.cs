/*
 * Presents a native sequence reached through m_na as an enumerable of MbFace and forwards size,
 * capacity and delta queries to Module1 calls on that pointer. Element wrappers are built by
 * ActualTypeObjFactory.xoy and cached in m_holdWrappers under the pointer value read from each
 * slot. The indexer, Update and the Enumerator all go through that cache, and RemoveInd and
 * DetachAll drop entries from it. Each member that uses m_na ends with GC.KeepAlive(this), so the
 * finalizer, which reaches yqf, cannot run while a native call still holds the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using TelvoVel;

namespace NetMELROZO
{
    public sealed unsafe partial class ConstMbFace_RPArray : IEnumerable<MbFace>, IDisposable
    {
        /// <summary>
        /// Calls Module1.odf on each slot from index 0 up to the count that Module1.ocm reports,
        /// and reads that count again on every pass. When the count is 0, no call is made.
        /// </summary>
        private void DeleteItems()
        {
            for (ulong i = 0; i < Module1.ocm(m_na); ++i)
            {
                Module1.odf(Module1.ocx(m_na, i));
            }
            GC.KeepAlive(this);
        }

        private FontSpec* m_na;
        private bool m_pointerOwner;
        /// <summary>
        /// The keys are the pointer values stored in the slots, so the indexer, Update and
        /// RemoveInd must use that same value to find a wrapper.
        /// </summary>
        private readonly FaceWrapperMap m_holdWrappers;

        internal ConstMbFace_RPArray(FontSpec* src, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
            m_holdWrappers = new FaceWrapperMap();
        }
        internal FontSpec* ConstMbFace_RPArrayNPtr()
        {
            return m_na;
        }
        internal FontSpec* ConstMbFace_RPArrayNRef()
        {
            return m_na;
        }

        /// <summary>
        /// AdjustHoldWrappers runs first. Then each slot whose pointer value makes Module1.odh
        /// return 0 gets a wrapper from ActualTypeObjFactory.xoy, added under that pointer value.
        /// Slots where odh returns anything else get no wrapper here.
        /// </summary>
        internal void Update([MarshalAs(UnmanagedType.U1)]bool needWrapElems)
        {
            AdjustHoldWrappers();
            for (ulong i = 0; i < Module1.ocm(m_na); ++i)
            {
                if (0 == Module1.odh(*(long*)Module1.ocx(m_na, i)))
                {
                    MbFace temp = (MbFace)((ActualTypeObjFactory.xoy(*(long*)Module1.ocx(m_na, i))));
                    m_holdWrappers.Add(new IntPtr(*(long*)Module1.ocx(m_na, i)), temp);
                }
            }
            GC.KeepAlive(this);
        }

        private void DisposeCore()
        {
            yqf();
        }

        // Finalizable pattern
        ~ConstMbFace_RPArray()
        {
            Dispose(false);
        }

        public IEnumerator<MbFace> GetEnumerator()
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
                ushort val = Module1.ocn(m_na);
                GC.KeepAlive(this);
                return val;
            }
            set
            {
                Module1.ocn(m_na, value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Upper
        {
            get
            {
                var ret = ((SizeT)(Module1.oco(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public bool Empty
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                var ret = Module1.ocl(m_na);
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Size
        {
            get
            {
                var ret = ((SizeT)(Module1.ock(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Reserve
        {
            set
            {
                SizeT val = value;
                Module1.ocj(m_na, val.Value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Capacity
        {
            get
            {
                var ret = ((SizeT)(Module1.oci(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// <summary>
        /// Reads the pointer value in slot i and returns the cached wrapper for it. On a miss it
        /// builds one with ActualTypeObjFactory.xoy and caches it, so reading slot 2 twice yields
        /// one MbFace object as long as that slot keeps the same pointer.
        /// </summary>
        public MbFace this[SizeT i]
        {
            get
            {
                FontSpec* src = m_na;
                nint key;
                {
                    SizeT index = i;
                    ulong ind = index.Value;
                    key = new IntPtr(*(long*)Module1.ocx(src, ind));
                }
                MbFace ret;
                if (m_holdWrappers.ContainsKey(key))
                    ret = m_holdWrappers[key];
                else
                {
                    {
                        SizeT index = i;
                        ulong ind = index.Value;
                        ret = (MbFace)((ActualTypeObjFactory.xoy(*(long*)Module1.ocx(m_na, ind))));
                    }
                    m_holdWrappers.Add(key, ret);
                }
                GC.KeepAlive(this);
                return ret;
            }
        }

        public void PushBack(MbFace obj)
        {
            Add(obj);
        }

        /// <summary>
        /// DeleteItems runs before Module1.ocu, so it walks the elements as they stand. The cache
        /// is emptied last, so no wrapper stays keyed to those element pointers.
        /// </summary>
        public void DetachAll()
        {
            DeleteItems();
            Module1.ocu(m_na);
            m_holdWrappers.DetachAll();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The pointer that Module1.ocw returns for the index becomes the key of the cached wrapper
        /// to drop.
        /// </summary>
        public void RemoveInd(SizeT index)
        {
            nint temp;
            {
                SizeT ind = index;
                ulong i = ind.Value;
                temp = new IntPtr((void*)Module1.ocw(m_na, i));
            }
            m_holdWrappers.Detach(temp);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Module1.ocv runs before AdjustHoldWrappers, so the cache is adjusted to the sequence as
        /// ocv leaves it.
        /// </summary>
        public void Adjust()
        {
            Module1.ocv(m_na);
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
                yqf();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from calling yqf a second time after an
            // explicit dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Walks the array by position and fetches each item through the array's indexer, so it
        /// shares the wrapper cache. It holds no native state, so its Dispose methods do nothing.
        /// </summary>
        public sealed class Enumerator : IEnumerator<MbFace>
        {
            private ConstMbFace_RPArray m_a;
            private bool m_resetState;
            private ulong m_index;

            internal Enumerator(ConstMbFace_RPArray a)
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
            /// The first call after Reset stays on index 0 instead of advancing. Size is read
            /// before and after the step, so a shrinking array ends the walk. With Size 3 the calls
            /// return true on indices 0, 1 and 2, the fourth call moves to 3 and returns false, and
            /// later calls return false without moving.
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

            public MbFace Current
            {
                get
                {
                    // m_index is not checked against Size here; read before the first MoveNext,
                    // Current gives slot 0.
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
