/*
 * Exposes a native sequence reached through m_na as a resizable, enumerable list of MbAnyBend.
 * Every query and edit is forwarded to a Module1 call on that pointer, and elements are handed in
 * as v.NPtr. No wrapper cache is kept: the Enumerator reuses one MbAnyBend and hands it a new
 * pointer from Module1.owe on each Current read. Each member ends with GC.KeepAlive(this), so the
 * finalizer, which reaches yqj, cannot run while m_na is still in use by a native call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
    public sealed unsafe partial class MbAnyBend_SArray : IEnumerable<MbAnyBend>, IDisposable
    {
        private NativeBlock40Part50* m_na;
        private bool m_pointerOwner;

        /// <summary>
        /// Stores src and pointerOwner as given. Nothing is checked or passed to native code here.
        /// </summary>
        internal MbAnyBend_SArray(NativeBlock40Part50* src, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
        }
        internal NativeBlock40Part50* MbAnyBend_SArrayNPtr()
        {
            return m_na;
        }
        internal NativeBlock40Part50* MbAnyBend_SArrayNRef()
        {
            return m_na;
        }

        private void DisposeCore()
        {
            yqj();
        }

        // Finalizable pattern
        ~MbAnyBend_SArray()
        {
            Dispose(false);
        }

        public IEnumerator<MbAnyBend> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Returns the concrete Enumerator, so callers can reach MoveTo, which the
        /// IEnumerator&lt;MbAnyBend&gt; from GetEnumerator does not expose.
        /// </summary>
        public Enumerator GetEnumeratorEx()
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

        public bool Empty
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                var ret = Module1.otk(m_na);
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Size
        {
            get
            {
                var ret = ((SizeT)(Module1.otj(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Reserve
        {
            set
            {
                SizeT val = value;
                Module1.oti(m_na, val.Value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Capacity
        {
            get
            {
                var ret = ((SizeT)(Module1.oth(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public void ShrinkToFit()
        {
            Module1.otd(m_na);
            GC.KeepAlive(this);
        }

        public void Clear()
        {
            Module1.ote(m_na);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only v.NPtr is passed on, so a null v throws NullReferenceException before any native
        /// call is made.
        /// </summary>
        public void PushBack(MbAnyBend v)
        {
            Module1.otg(m_na, v.NPtr);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwarding to PushBack gives collection initializers an Add that appends through the
        /// same native call.
        /// </summary>
        public void Add(MbAnyBend v)
        {
            PushBack(v);
        }

        public void PopBack()
        {
            Module1.otf(m_na);
            GC.KeepAlive(this);
        }

        public SizeT Upper()
        {
            var ret = ((SizeT)(Module1.otm(m_na)));
            GC.KeepAlive(this);
            return ret;
        }

        public ushort Delta
        {
            get
            {
                ushort val = Module1.otl(m_na);
                GC.KeepAlive(this);
                return val;
            }
            set
            {
                Module1.otl(m_na, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// v.NPtr goes to Module1.owb together with the index's ulong Value, unchanged.
        /// </summary>
        public void InsertInd(SizeT index, MbAnyBend v)
        {
            {
                SizeT ind = index;
                ulong i = ind.Value;
                Module1.owb(m_na, i, v.NPtr);
            }
            GC.KeepAlive(this);
        }

        public void RemoveInd(SizeT index)
        {
            {
                SizeT ind = index;
                ulong i = ind.Value;
                Module1.owc(m_na, i);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The locals are read last-first, but Module1.owc still receives firstIndex before
        /// lastIndex.
        /// </summary>
        public void RemoveInd(SizeT firstIndex, SizeT lastIndex)
        {
            {
                SizeT lInd = lastIndex;
                ulong lI = lInd.Value;
                SizeT fInd = firstIndex;
                ulong fI = fInd.Value;
                Module1.owc(m_na, fI, lI);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Module1.owd receives fillCount and then startIndex, in parameter order, and its bool
        /// result is returned as is.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool FillZero(SizeT fillCount, SizeT startIndex)
        {
            bool ret;
            {
                SizeT sInd = startIndex;
                ulong sI = sInd.Value;
                SizeT fInd = fillCount;
                ulong fI = fInd.Value;
                ret = Module1.owd(m_na, fI, sI);
            }
            GC.KeepAlive(this);
            return ret;
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches end in yqj; only the explicit path goes through DisposeCore.
            if (disposing)
            {
                DisposeCore();
            }
            else
            {
                yqj();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from calling yqj a second time after
            // Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Walks the array by position and keeps a single MbAnyBend in m_item. That item is created
        /// with 0L and false, and Current later gives it each element's pointer.
        /// </summary>
        public sealed unsafe class Enumerator : IEnumerator<MbAnyBend>
        {
            private MbAnyBend_SArray m_a;
            private MbAnyBend m_item;
            private bool m_resetState;
            private ulong m_index;

            internal Enumerator(MbAnyBend_SArray a)
            {
                m_a = a;
                m_item = new MbAnyBend(0L, false);
                Reset();
            }

            // Finalizable pattern
            ~Enumerator()
            {
                Dispose(false);
            }

            /// <summary>
            /// The first call after Reset keeps index 0; later calls advance by one. With Size 2
            /// the calls return true on indices 0 and 1, the third call moves to 2 and returns
            /// false, and further calls return false because the first check fails.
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

            /// <summary>
            /// Throws IndexOutOfRangeException when index is at or past Size, so every index fails
            /// on an empty array. Otherwise it clears the reset flag, so the next MoveNext advances
            /// from index instead of staying on it. With Size 5, MoveTo(3) followed by MoveNext
            /// lands on 4 and returns true.
            /// </summary>
            public void MoveTo(SizeT index)
            {
                SizeT s0 = m_a.Size;
                SizeT s1 = index;
                if (s1.Value >= s0.Value)
                {
                    throw new IndexOutOfRangeException();
                }
                else
                {
                    m_index = index.Value;
                    m_resetState = false;
                }
            }

            public void Reset()
            {
                m_resetState = true;
                m_index = 0;
            }

            public MbAnyBend Current
            {
                // Hands m_item the pointer that Module1.owe gives for m_index, with both flags
                // false, and returns the same m_item on every read. A value kept from an earlier
                // step is therefore the same object as the latest one.
                get
                {
                    ulong pos = m_index;

                    m_item.ReplaceNPtr(Module1.owe(m_a.MbAnyBend_SArrayNRef(), pos), false, false);
                    GC.KeepAlive(this);
                    return m_item;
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
