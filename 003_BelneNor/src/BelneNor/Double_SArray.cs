/*
 * Wraps a native array of doubles held behind a Block40Record110 pointer and exposes it as an
 * enumerable collection. Every element access, size query and edit is a direct Module1 call on the
 * stored pointer, followed by GC.KeepAlive so the wrapper stays reachable until that call returns.
 * The nested Enumerator reads through the same pointer and rechecks Size on every step, so
 * elements added or removed during a loop change where it stops. Dispose(bool) ends in Module1.xdc
 * on both the disposing and the non-disposing path.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public sealed partial class Double_SArray : IEnumerable<double>, IDisposable
    {
        /// <summary>
        /// Native array that all members read and write; it is set in the constructor and nothing
        /// here reassigns it.
        /// </summary>
        private unsafe Block40Record110* m_na;

        private bool m_pointerOwner;

        /// <summary>
        /// Stores the pointer as given; no null check is made here, so a bad pointer first shows up
        /// at the first native call.
        /// </summary>
        internal unsafe Double_SArray(Block40Record110* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Double_SArrayNPtr and Double_SArrayNRef return the same pointer; the enumerator's
        /// Current goes through the NRef form.
        /// </summary>
        internal unsafe Block40Record110* Double_SArrayNPtr()
        {
            return m_na;
        }

        internal unsafe Block40Record110* Double_SArrayNRef()
        {
            return m_na;
        }

        /// <summary>
        /// The disposing branch of Dispose(bool) comes here, and it reaches the same xdc call as
        /// the other branch.
        /// </summary>
        private void DisposeNative()
        {
            xdc();
        }

        /// <summary>
        /// Module1.nzh returns a pointer to the slot at i.Value; the getter dereferences it and the
        /// setter writes through it. This wrapper does no bounds check of its own.
        /// </summary>
        public unsafe double this[SizeT i]
        {
            get
            {
                var returnValue = *Module1.nzh(m_na, i.Value);
                GC.KeepAlive(this);
                return returnValue;
            }

            set
            {
                *Module1.nzh(m_na, i.Value) = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Each call builds a new Enumerator that starts before the first element, so separate
        /// loops do not share a position.
        /// </summary>
        public IEnumerator<double> GetEnumerator()
        {
            return new Double_SArray.Enumerator(this);
        }

        internal System.Collections.IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The non-generic interface goes through __GetEnumerator to the same generic enumerator,
        /// so both kinds of loop behave the same.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.__GetEnumerator();
        }

        /// <summary>
        /// Asks vvg directly instead of comparing Size with zero.
        /// </summary>
        public unsafe bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var returnValue = Module1.vvg(m_na);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        public unsafe SizeT Size
        {
            get
            {
                var returnValue = (SizeT)Module1.nzi(m_na);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// Write-only: the requested count goes to vtt and nothing here reads it back; the current
        /// capacity comes from Capacity through vts.
        /// </summary>
        public unsafe SizeT Reserve
        {
            set
            {
                Module1.vtt(m_na, value.Value);
                GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Capacity
        {
            get
            {
                var returnValue = (SizeT)Module1.vts(m_na);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        public unsafe void ShrinkToFit()
        {
            Module1.vtp(m_na);
            GC.KeepAlive(this);
        }

        public unsafe void Clear()
        {
            Module1.vtq(m_na);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards to PushBack; with IEnumerable&lt;double&gt; implemented, this Add lets
        /// collection initializer syntax fill the array.
        /// </summary>
        public void Add(double v)
        {
            PushBack(v);
        }

        public unsafe void PopBack()
        {
            Module1.vtr(m_na);
            GC.KeepAlive(this);
        }

        public unsafe void Resize(SizeT newSize, double iniVal)
        {
            Module1.vuq(m_na, newSize.Value, iniVal);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same vuq call as the two-argument overload with 0.0 as the fill value, so Resize(n)
        /// behaves like Resize(n, 0.0).
        /// </summary>
        public unsafe void Resize(SizeT newSize)
        {
            Module1.vuq(m_na, newSize.Value, 0.0d);
            GC.KeepAlive(this);
        }

        public unsafe SizeT Upper()
        {
            var returnValue = (SizeT)Module1.vtv(m_na);
            GC.KeepAlive(this);
            return returnValue;
        }

        /// <summary>
        /// Getter and setter both call vtu and differ only in argument count: the one-argument form
        /// returns the ushort, the two-argument form takes the new value.
        /// </summary>
        public unsafe ushort Delta
        {
            get
            {
                var returnValue = Module1.vtu(m_na);
                GC.KeepAlive(this);
                return returnValue;
            }

            set
            {
                Module1.vtu(m_na, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The single-index and range overloads map to vuk overloads taking one and two indices.
        /// </summary>
        public unsafe void RemoveInd(SizeT index)
        {
            Module1.vuk(m_na, index.Value);
            GC.KeepAlive(this);
        }

        public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
        {
            Module1.vuk(m_na, firstIndex.Value, lastIndex.Value);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns vum's result unchanged; the count is passed before the start index, in the same
        /// order as this signature.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
        {
            var returnValue = Module1.vum(m_na, fillCount.Value, startIndex.Value);
            GC.KeepAlive(this);
            return returnValue;
        }

        /// <summary>
        /// Both branches end in xdc, through DisposeNative when disposing and directly otherwise.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeNative();
            }
            else
            {
                xdc();
            }
        }

        /// <summary>
        /// SuppressFinalize follows Dispose(true) so the runtime does not finalize an instance
        /// whose native array has already been handled.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Forward-only enumerator holding the array wrapper and an index, not a copy of the data.
        /// </summary>
        public sealed class Enumerator : IEnumerator<double>
        {
            private Double_SArray m_a;

            /// <summary>
            /// True between Reset and the first MoveNext, so that first call keeps the index at 0
            /// instead of stepping past it.
            /// </summary>
            private bool m_resetState;

            private ulong m_index;

            internal Enumerator(Double_SArray a)
            {
                m_a = a;
                Reset();
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool MoveNext()
            {
                // Trace for Size 3: the first three calls return true at index 0, 1 and 2; the
                // fourth raises the index to 3 and returns false; later calls stop here. With Size
                // 0 the first call returns false at once.
                if (m_index >= m_a.Size.Value)
                {
                    return false;
                }

                if (m_resetState)
                {
                    m_resetState = false;
                }
                else
                {
                    m_index = m_index + 1uL;
                }

                return m_index < m_a.Size.Value;
            }

            /// <summary>
            /// The constructor also calls this, so a new enumerator and a reset one start in the
            /// same state.
            /// </summary>
            public void Reset()
            {
                m_resetState = true;
                m_index = 0uL;
            }

            /// <summary>
            /// Reads the element at m_index through nzh on each access, so writes made between two
            /// reads are seen; before the first MoveNext it reads index 0.
            /// </summary>
            public unsafe double Current
            {
                get
                {
                    var returnValue = *Module1.nzh(m_a.Double_SArrayNRef(), m_index);
                    GC.KeepAlive(this);
                    return returnValue;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            /// <summary>
            /// The enumerator holds only a managed reference, a flag and an index, so disposing it
            /// has nothing to release.
            /// </summary>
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
