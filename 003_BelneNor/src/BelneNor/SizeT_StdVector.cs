/*
 * Presents a native vector of sizes as a disposable .NET enumerable. The wrapper keeps a raw
 * pointer to the native record plus an ownership flag, forwards reserve and shrink requests to
 * native routines, and hands out enumerators that step an index up to Size. On dispose it runs the
 * native destructor and frees the record only when it owns the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public sealed partial class SizeT_StdVector :    System.Collections.Generic.IEnumerable<SizeT>, System.IDisposable
    {
        private unsafe Native.LayoutRecord133* m_nv;
        /// <summary>
        /// Decides whether _Destruct destroys and frees the native record; the constructor here
        /// sets it false, leaving the record to whoever supplied it.
        /// </summary>
        private bool m_pointerOwner;
        internal unsafe SizeT_StdVector(Native.LayoutRecord133* src)
        {
            m_nv = src;
            m_pointerOwner = false;
        }
        internal unsafe Native.LayoutRecord133* SizeT_StdVectorNPtr()
        {
            return m_nv;
        }
        internal unsafe Native.LayoutRecord133* SizeT_StdVectorNRef()
        {
            return m_nv;
        }
        /// <summary>
        /// Runs the native destructor before freeing its storage; the reverse order would touch
        /// freed memory. m_nv is cleared afterwards, so a second call does nothing.
        /// </summary>
        private unsafe void _Destruct()
        {
            Native.LayoutRecord133* pThis = m_nv;
            if (pThis != null && m_pointerOwner)
            {
                // Finalizer call:
                Module1.DestroySizeTVector(pThis);
                // Delete unmanaged object:
                Module1.delete(pThis, 24ul);
                m_nv = null;
            }
            // Keeps the wrapper reachable until the native calls above have finished with m_nv.
            GC.KeepAlive(this);
        }
        private void _SafeDispose()
        {
            _Destruct();
        }
        public System.Collections.Generic.IEnumerator<SizeT> GetEnumerator()
        {
            return new Enumerator(this);
        }
        internal System.Collections.IEnumerator __GetEnumerator()
        {
            return this.GetEnumerator();
        }

        System.Collections.IEnumerator
        System.Collections.IEnumerable.GetEnumerator()
        {
            return __GetEnumerator();
        }

        public sealed partial class Enumerator : System.Collections.Generic.IEnumerator<SizeT>
        {
            private SizeT_StdVector m_v;
            /// <summary>
            /// True right after Reset, so the first MoveNext reports index 0 without advancing.
            /// </summary>
            private bool m_resetState;
            private ulong m_index;
            internal Enumerator(SizeT_StdVector v)
            {
                m_v = v;
                Reset();
            }
            void _StartTracking()
            {
            }
            void _StopTracking()
            {
            }
            [return: MarshalAs(UnmanagedType.U1)]
            public bool MoveNext()
            {
                // Trace with Size 2: the first call keeps index 0 and returns true, the second
                // moves to 1 and returns true, and the third moves to 2 and returns false. Later
                // calls stop at the check below without moving. With Size 0 the first call returns
                // false.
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
                    m_index = ++index;
                }

                return (m_index < m_v.Size);
            }

            public void Reset()
            {
                m_resetState = true;
                m_index = 0ul;
            }

            Object System.Collections.IEnumerator.Current
            {
                get
                {
                    return this.Current;
                }
            }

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

        public SizeT MaxSize
        {
            get
            {
                // A fixed limit returned without asking the native vector.
                SizeT retval = 2305843009213693951u;

                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Write-only; each assignment passes the requested capacity to the native reserve routine.
        /// </summary>
        public unsafe SizeT Reserve
        {
            set
            {
                SizeT v = value;
                Module1.ReserveSizeTVector(m_nv, v.Value);
                GC.KeepAlive(this);
            }
        }

        public unsafe void ShrinkToFit()
        {
            Module1.ShrinkSizeTVectorToFit(m_nv);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Together with IEnumerable, this Add lets collection-initializer syntax fill the vector
        /// through PushBack.
        /// </summary>
        public void Add(SizeT v)
        {
            PushBack(v);
        }
        /// <summary>
        /// Destructs whether or not disposing is true; the Enumerator's own Dispose does nothing.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            _Destruct();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
