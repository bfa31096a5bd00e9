/*
 * Presents a native vector of surface pointers as a disposable .NET collection of MbSurface
 * objects. Each member passes the held pointer to a Module1 call and then calls GC.KeepAlive,
 * which keeps the wrapper reachable until that call returns. The public constructor allocates the
 * native vector and owns it. The internal constructor borrows a pointer, and ReleaseNative frees
 * memory only in the owning case. The nested Enumerator re-reads Size on every step and builds the
 * MbSurface for the current slot when Current is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public sealed unsafe partial class ConstMbSurfacePtr_StdVector : IEnumerable<MbSurface>, global::System.IDisposable
    {
        /// <summary>
        /// Native vector handle, shared with every Enumerator created from this instance; it
        /// becomes null once an owned vector has been released.
        /// </summary>
        private unsafe Native.LayoutRecord72* m_nv;
        /// <summary>
        /// True only when this instance allocated m_nv itself.
        /// </summary>
        private bool m_pointerOwner;

        public unsafe ConstMbSurfacePtr_StdVector()
        {
            Native.LayoutRecord72* vector;
            // Allocates 24 bytes. If the allocation yields null, m_nv is set to null instead of
            // njg being called on it.
            Native.LayoutRecord72* ptr = (Native.LayoutRecord72*)Module1.@new(24uL);
            if (ptr != null)
            {
                vector = Module1.njg(ptr);
            }
            else
            {
                vector = null;
            }

            this.m_nv = vector;
            m_pointerOwner = true;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Borrows the pointer: the caller keeps ownership, so disposing this wrapper leaves the
        /// native vector alive.
        /// </summary>
        internal unsafe ConstMbSurfacePtr_StdVector(Native.LayoutRecord72* src)
        {
            m_nv = src;
            m_pointerOwner = false;
        }

        internal unsafe Native.LayoutRecord72* ConstMbSurfacePtr_StdVectorNPtr()
        {
            return m_nv;
        }

        internal unsafe Native.LayoutRecord72* ConstMbSurfacePtr_StdVectorNRef()
        {
            return m_nv;
        }

        /// <summary>
        /// Acts only on an owned, non-null vector. njf runs on the object first, then delete
        /// releases the same 24 bytes the constructor asked for. Setting m_nv to null turns a
        /// second Dispose into a no-op.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (m_pointerOwner)
            {
                Native.LayoutRecord72* ptr = m_nv;
                if (ptr != null)
                {
                    Module1.njf(ptr);
                    Module1.delete(ptr, 24uL);
                    m_nv = null;
                }
            }

            GC.KeepAlive(this);
        }

        public IEnumerator<MbSurface> GetEnumerator()
        {
            return new Enumerator(this);
        }

        public Enumerator GetEnumeratorEx()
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
        public bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = Module1.niv(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public ulong Size
        {
            get
            {
                ulong result = Module1.nkd(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public ulong MaxSize
        {
            get
            {
                ulong result = Module1.niu(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public ulong Reserve
        {
            set
            {
                Module1.njb(m_nv, value);
                GC.KeepAlive(this);
            }
        }

        public ulong Capacity
        {
            get
            {
                ulong result = Module1.nit(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public void ShrinkToFit()
        {
            Module1.nja(m_nv);
            GC.KeepAlive(this);
        }

        public void Clear()
        {
            Module1.nix(m_nv);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A public Add on an IEnumerable type lets callers fill the vector with
        /// collection-initializer syntax.
        /// </summary>
        public void Add(MbSurface v)
        {
            PushBack(v);
        }

        public void PopBack()
        {
            Module1.niz(m_nv);
            GC.KeepAlive(this);
        }

        public void Resize(ulong newSize)
        {
            Module1.njc(m_nv, newSize);
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            ReleaseNative();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public sealed unsafe class Enumerator : IEnumerator<MbSurface>
        {
            private ConstMbSurfacePtr_StdVector m_v;

            /// <summary>
            /// Set by Reset; it makes the first MoveNext stay on slot 0 instead of advancing.
            /// </summary>
            private bool m_resetState;

            private ulong m_index;

            internal Enumerator(ConstMbSurfacePtr_StdVector v)
            {
                m_v = v;
                Reset();
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool MoveNext()
            {
                ulong index = m_index;
                if (index >= m_v.Size)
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

                return (byte)((m_index < m_v.Size) ? 1u : 0u) != 0;
            }

            /// <summary>
            /// Jumps straight to a slot and clears the reset flag, so the next MoveNext advances
            /// past index instead of staying on it. Throws IndexOutOfRangeException unless index is
            /// below Size.
            /// </summary>
            public void MoveTo(ulong index)
            {
                if (index >= m_v.Size)
                {
                    throw new IndexOutOfRangeException();
                }

                m_index = index;
                m_resetState = false;
            }

            public void Reset()
            {
                m_resetState = true;
                m_index = 0uL;
            }

            public MbSurface Current
            {
                get
                {
                    // Reads the pointer stored at slot m_index and passes it to
                    // ActualTypeObjFactory.wjl to get the managed object. There is no bounds check
                    // here, so m_index must already be in range from MoveNext or MoveTo.
                    MbSurface result = (MbSurface)ActualTypeObjFactory.wjl(*(long*)Module1.nis(m_v.ConstMbSurfacePtr_StdVectorNRef(), m_index));
                    GC.KeepAlive(this);
                    return result;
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
