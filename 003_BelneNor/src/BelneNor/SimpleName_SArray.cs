/*
 * Exposes a native array of 32-bit values, reached through a Block40Record116 pointer, as a
 * disposable IEnumerable<uint> with vector-style members. Those members pass m_na to native
 * routines and then call GC.KeepAlive(this), which keeps the wrapper reachable until each call
 * returns. Element reads and writes go through int pointers and are cast to and from uint. The
 * nested Enumerator reads the live array through its parent on each step instead of copying it, so
 * it sees size changes made during enumeration.
 */
using Native;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public sealed partial class SimpleName_SArray : IEnumerable<uint>, IDisposable
    {
        public sealed class Enumerator : IEnumerator<uint>
        {
            private SimpleName_SArray m_a;

            private bool m_resetState;

            private ulong m_index;

            /// <summary>
            /// Does no bounds check, so read it only after MoveNext has returned true. Once
            /// enumeration ends, m_index equals Size.
            /// </summary>
            public unsafe uint Current => (uint)*(int*)Module1.vvf(m_a.SimpleName_SArrayNRef(), m_index);

            object IEnumerator.Current => Current;

            internal Enumerator(SimpleName_SArray a)
            {
                m_a = a;
                Reset();
            }

            /// <summary>
            /// The first call after Reset does not advance: it clears m_resetState and reports
            /// whether index 0 exists, and each later call advances by one. With Size 3, the calls
            /// leave m_index at 0, 1 and 2 and return true, then move it to 3 and return false.
            /// Calls after that hit the early check and return false without moving. With Size 0,
            /// the first call returns false at once.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
            public bool MoveNext()
            {
                SizeT size = m_a.Size;
                ulong index = m_index;
                int atEnd;
                if (index < size.Value)
                {
                    atEnd = 0;
                }
                else
                {
                    atEnd = 1;
                }
                if (atEnd != 0)
                {
                    return false;
                }
                if (m_resetState)
                {
                    m_resetState = false;
                }
                else
                {
                    m_index = index + 1;
                }
                SizeT size2 = m_a.Size;
                return ((byte)((m_index < size2.Value) ? 1u : 0u)) != 0;
            }

            /// <summary>
            /// Puts the enumerator before the first element; the flag makes the next MoveNext
            /// examine index 0 instead of skipping to 1.
            /// </summary>
            public void Reset()
            {
                m_resetState = true;
                m_index = 0uL;
            }

            [HandleProcessCorruptedStateExceptions]
            protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(disposing: true);
                GC.SuppressFinalize(this);
            }
        }

        private unsafe Block40Record116* m_na;

        private bool m_pointerOwner;

        /// <summary>
        /// Wraps src without copying it or checking it for null, so src must stay valid for as long
        /// as this wrapper is used.
        /// </summary>
        internal unsafe SimpleName_SArray(Block40Record116* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_na = src;
            m_pointerOwner = pointerOwner;
        }

        internal unsafe Block40Record116* SimpleName_SArrayNPtr()
        {
            return m_na;
        }

        internal unsafe Block40Record116* SimpleName_SArrayNRef()
        {
            return m_na;
        }

        private void DisposeManaged()
        {
            zoc();
        }

        /// <summary>
        /// Reads and writes the native element as a 32-bit int and reinterprets the bits: a stored
        /// -1 reads back as 4294967295, and setting 4294967295 stores -1. The index is not checked
        /// on the managed side.
        /// </summary>
        public unsafe uint this[SizeT i]
        {
            get
            {
                SizeT sa = i;
                int result = *(int*)Module1.vvf(m_na, sa.Value);
                GC.KeepAlive(this);
                return (uint)result;
            }
            set
            {
                SizeT sa = i;
                *(int*)Module1.vvf(m_na, sa.Value) = (int)value;
                GC.KeepAlive(this);
            }
        }

        public IEnumerator<uint> GetEnumerator()
        {
            return new Enumerator(this);
        }

        internal IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return __GetEnumerator();
        }

        public unsafe bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = Module1.vub(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe SizeT Size
        {
            get
            {
                SizeT result = (SizeT)Module1.vve(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe SizeT Reserve
        {
            set
            {
                SizeT sa = value;
                Module1.vua(m_na, sa.Value);
                GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Capacity
        {
            get
            {
                SizeT result = (SizeT)Module1.vtz(m_na);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe void ShrinkToFit()
        {
            Module1.vtw(m_na);
            GC.KeepAlive(this);
        }

        public unsafe void Clear()
        {
            Module1.vvd(m_na);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Lets collection-initializer syntax fill the array by forwarding each value to PushBack.
        /// </summary>
        public void Add(uint v)
        {
            PushBack(v);
        }

        public unsafe void PopBack()
        {
            Module1.vtx(m_na);
            GC.KeepAlive(this);
        }

        public unsafe void Resize(SizeT newSize, uint iniVal)
        {
            SizeT sa = newSize;
            Module1.vui(m_na, sa.Value, iniVal);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same as Resize(newSize, 0): the fill value handed to the native call is 0.
        /// </summary>
        public unsafe void Resize(SizeT newSize)
        {
            SizeT sa = newSize;
            Module1.vui(m_na, sa.Value, 0u);
            GC.KeepAlive(this);
        }

        public unsafe SizeT Upper()
        {
            SizeT result = (SizeT)Module1.vud(m_na);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe ushort Delta
        {
            get
            {
                ushort result = Module1.vuc(m_na);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                Module1.vuc(m_na, value);
                GC.KeepAlive(this);
            }
        }

        public unsafe void RemoveInd(SizeT index)
        {
            SizeT sa = index;
            Module1.vvb(m_na, sa.Value);
            GC.KeepAlive(this);
        }

        public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
        {
            SizeT sa = firstIndex;
            SizeT sa2 = lastIndex;
            Module1.vvb(m_na, sa.Value, sa2.Value);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The locals are named in reverse, but the native call still receives fillCount first and
        /// startIndex second, matching the managed parameter order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
        {
            SizeT sa = startIndex;
            SizeT sa2 = fillCount;
            bool result = Module1.vuf(m_na, sa2.Value, sa.Value);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Both branches end in the same zoc call, one directly and one through DisposeManaged, so
        /// disposal does the same work whichever flag is passed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
                return;
            }
            zoc();
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
