/*
 * Exposes a native vector of floats, reached through a LayoutRecord114 pointer, as a disposable
 * IEnumerable<float> with std::vector-style members. The public constructor allocates and
 * initializes a native vector that this wrapper owns, while the internal constructor wraps an
 * existing one without taking ownership. The data and size members pass m_nv to native routines
 * and then call GC.KeepAlive(this), so the finalizer cannot run mid-call. Dispose and the
 * finalizer both end in DeleteNative, which frees only an owned vector and only once.
 */
using BelneNor;
using Native;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TelvoVel
{
    public sealed class Float_StdVector : IEnumerable<float>, IDisposable
    {
        public sealed class Enumerator : IEnumerator<float>
        {
            private Float_StdVector m_v;

            private bool m_resetState;

            private ulong m_index;

            /// <summary>
            /// Has no bounds check, so read it only after MoveNext has returned true.
            /// </summary>
            public unsafe float Current => *Module1.vxv(m_v.Float_StdVectorNRef(), m_index);

            object IEnumerator.Current => Current;

            internal Enumerator(Float_StdVector v)
            {
                m_v = v;
                Reset();
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool MoveNext()
            {
                SizeT size = m_v.Size;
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
                SizeT size2 = m_v.Size;
                return ((byte)((m_index < size2.Value) ? 1u : 0u)) != 0;
            }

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

        private unsafe LayoutRecord114* m_nv;

        private bool m_pointerOwner;

        /// <summary>
        /// Requests memory with Module1.@new(24), runs Module1.vyl on it and keeps vyl's result as
        /// m_nv. If the allocation yields null, m_nv is null, and DeleteNative's null check skips
        /// cleanup.
        /// </summary>
        public unsafe Float_StdVector()
        {
            LayoutRecord114* memory = (LayoutRecord114*)Module1.@new(24uL);
            LayoutRecord114* vector = default(LayoutRecord114*);
            if (memory != null)
            {
                vector = Module1.vyl(memory);
            }
            else
            {
                vector = (LayoutRecord114*)0;
            }
            m_nv = vector;
            m_pointerOwner = true;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Borrows src: with m_pointerOwner false, disposing this wrapper leaves the native vector
        /// alone, so src must outlive the wrapper.
        /// </summary>
        internal unsafe Float_StdVector(LayoutRecord114* src)
        {
            m_nv = src;
            m_pointerOwner = false;
        }

        internal unsafe LayoutRecord114* Float_StdVectorNPtr()
        {
            return m_nv;
        }

        internal unsafe LayoutRecord114* Float_StdVectorNRef()
        {
            return m_nv;
        }

        /// <summary>
        /// Frees only a non-null, owned pointer: vyk runs first, then delete with the same 24 used
        /// at allocation. Clearing m_nv and the owner flag afterwards makes any repeat call do
        /// nothing.
        /// </summary>
        private unsafe void DeleteNative()
        {
            LayoutRecord114* ptr = m_nv;
            if (ptr != null && m_pointerOwner)
            {
                Module1.vyk(ptr);
                Module1.delete(ptr, 24uL);
                m_nv = null;
                m_pointerOwner = false;
            }
            GC.KeepAlive(this);
        }

        public IEnumerator<float> GetEnumerator()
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

        /// <summary>
        /// Sends the index straight to native code with no managed bounds check, then reads or
        /// writes the float through the returned pointer.
        /// </summary>
        public unsafe float this[SizeT i]
        {
            get
            {
                SizeT sa = i;
                float result = *Module1.vxv(m_nv, sa.Value);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                SizeT sa = i;
                *Module1.vxv(m_nv, sa.Value) = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Read and written through the pointer from Module1.vxu; Back does the same through vxt.
        /// </summary>
        public unsafe float Front
        {
            get
            {
                float result = *Module1.vxu(m_nv);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                *Module1.vxu(m_nv) = value;
                GC.KeepAlive(this);
            }
        }

        public unsafe float Back
        {
            get
            {
                float result = *Module1.vxt(m_nv);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                *Module1.vxt(m_nv) = value;
                GC.KeepAlive(this);
            }
        }

        public unsafe bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = Module1.vxz(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe SizeT Size
        {
            get
            {
                SizeT result = (SizeT)Module1.vxy(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe SizeT MaxSize
        {
            get
            {
                SizeT result = (SizeT)Module1.vxx(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe SizeT Reserve
        {
            set
            {
                SizeT sa = value;
                Module1.vyg(m_nv, sa.Value);
                GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Capacity
        {
            get
            {
                SizeT result = (SizeT)Module1.vxw(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe void ShrinkToFit()
        {
            Module1.vyf(m_nv);
            GC.KeepAlive(this);
        }

        public unsafe void Clear()
        {
            Module1.vyc(m_nv);
            GC.KeepAlive(this);
        }

        public unsafe void PopBack()
        {
            Module1.vye(m_nv);
            GC.KeepAlive(this);
        }

        public unsafe void Resize(SizeT newSize)
        {
            SizeT sa = newSize;
            Module1.vyh(m_nv, sa.Value);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both flags take the same path into DeleteNative, which works only on the native pointer
        /// and this object's own fields.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DeleteNative();
                return;
            }
            DeleteNative();
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose() was not called, since Dispose() suppresses finalization; it
        /// frees an owned native vector left undisposed.
        /// </summary>
        ~Float_StdVector()
        {
            Dispose(disposing: false);
        }
    }
}
