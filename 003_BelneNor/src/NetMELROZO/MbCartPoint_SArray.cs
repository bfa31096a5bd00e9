/*
 * Wraps a native sequence reached through m_na as a resizable, enumerable list of MbCartPoint.
 * Each property and edit becomes one Module1 call on m_na, and points are passed in as v.NPtr. The
 * Enumerator walks by position and reuses a single MbCartPoint, giving it the pointer from
 * Module1.owo on each Current read. Each member ends with GC.KeepAlive(this), so the finalizer,
 * which reaches yqn, cannot run while a native call is still using m_na.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
    public sealed unsafe partial class MbCartPoint_SArray : IEnumerable<MbCartPoint>, IDisposable
    {
        private NativeBlock40Part53* m_na;
        private bool m_pointerOwner;

        /// <summary>
        /// Records src and pointerOwner unchanged; no native call is made during construction.
        /// </summary>
        internal MbCartPoint_SArray(NativeBlock40Part53* src, [MarshalAs(UnmanagedType.U1)]bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
        }
        internal NativeBlock40Part53* MbCartPoint_SArrayNPtr()
        {
            return m_na;
        }
        internal NativeBlock40Part53* MbCartPoint_SArrayNRef()
        {
            return m_na;
        }

        private void DisposeCore()
        {
            yqn();
        }

        // Finalizable pattern
        ~MbCartPoint_SArray()
        {
            Dispose(false);
        }

        public IEnumerator<MbCartPoint> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Gives callers the concrete Enumerator, whose MoveTo is hidden behind the
        /// IEnumerator&lt;MbCartPoint&gt; returned by GetEnumerator.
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
                var ret = Module1.our(m_na);
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Size
        {
            get
            {
                var ret = ((SizeT)(Module1.own(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public SizeT Reserve
        {
            set
            {
                SizeT val = value;
                Module1.owm(m_na, val.Value);
                GC.KeepAlive(this);
            }
        }

        public SizeT Capacity
        {
            get
            {
                var ret = ((SizeT)(Module1.ouq(m_na)));
                GC.KeepAlive(this);
                return ret;
            }
        }

        public void ShrinkToFit()
        {
            Module1.oun(m_na);
            GC.KeepAlive(this);
        }

        public void Clear()
        {
            Module1.ouo(m_na);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only v.NPtr reaches Module1.owl, so a null v throws NullReferenceException on the
        /// managed side.
        /// </summary>
        public void PushBack(MbCartPoint v)
        {
            Module1.owl(m_na, v.NPtr);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Add exists so collection initializers append through PushBack.
        /// </summary>
        public void Add(MbCartPoint v)
        {
            PushBack(v);
        }

        public void PopBack()
        {
            Module1.oup(m_na);
            GC.KeepAlive(this);
        }

        public SizeT Upper()
        {
            var ret = ((SizeT)(Module1.ouu(m_na)));
            GC.KeepAlive(this);
            return ret;
        }

        public ushort Delta
        {
            get
            {
                ushort val = Module1.ous(m_na);
                GC.KeepAlive(this);
                return val;
            }
            set
            {
                Module1.ous(m_na, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Module1.ouv receives the index's ulong Value and v.NPtr without any range check here.
        /// </summary>
        public void InsertInd(SizeT index, MbCartPoint v)
        {
            {
                SizeT ind = index;
                ulong i = ind.Value;
                Module1.ouv(m_na, i, v.NPtr);
            }
            GC.KeepAlive(this);
        }

        public void RemoveInd(SizeT index)
        {
            {
                SizeT ind = index;
                ulong i = ind.Value;
                Module1.ouw(m_na, i);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Even though lastIndex is unpacked first, Module1.ouw gets firstIndex then lastIndex.
        /// </summary>
        public void RemoveInd(SizeT firstIndex, SizeT lastIndex)
        {
            {
                SizeT lInd = lastIndex;
                ulong lI = lInd.Value;
                SizeT fInd = firstIndex;
                ulong fI = fInd.Value;
                Module1.ouw(m_na, fI, lI);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Module1.oux gets fillCount then startIndex, matching the parameter order, and whatever
        /// bool it returns is passed back.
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
                ret = Module1.oux(m_na, fI, sI);
            }
            GC.KeepAlive(this);
            return ret;
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // The explicit and finalizer paths both end in yqn; the explicit one goes through
            // DisposeCore.
            if (disposing)
            {
                DisposeCore();
            }
            else
            {
                yqn();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose, finalization is suppressed so yqn is not reached again
            // from the finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Walks the array by position and holds one MbCartPoint in m_item, built with 0L and
        /// false. Current later gives that item each point's pointer.
        /// </summary>
        public sealed unsafe class Enumerator : IEnumerator<MbCartPoint>
        {
            private MbCartPoint_SArray m_a;
            private MbCartPoint m_item;
            private bool m_resetState;
            private ulong m_index;

            internal Enumerator(MbCartPoint_SArray a)
            {
                m_a = a;
                m_item = new MbCartPoint(0L, false);
                Reset();
            }

            // Finalizable pattern
            ~Enumerator()
            {
                Dispose(false);
            }

            /// <summary>
            /// Reset leaves the next call on index 0; every later call moves up by one. For Size 4
            /// the calls return true on 0, 1, 2 and 3, the fifth call moves to 4 and returns false,
            /// and after that the opening check returns false without moving.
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
            /// An index at or beyond Size throws IndexOutOfRangeException. A valid index clears the
            /// reset flag, so the following MoveNext steps to index + 1: with Size 3, MoveTo(1)
            /// then MoveNext lands on 2 and returns true.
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

            public MbCartPoint Current
            {
                // Hands m_item the pointer Module1.owo returns for m_index, with both flags false,
                // and returns that same object every time. A reference kept across MoveNext is
                // therefore the one the next read updates.
                get
                {
                    ulong pos = m_index;

                    m_item.ReplaceNPtr(Module1.owo(m_a.MbCartPoint_SArrayNRef(), pos), false, false);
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
