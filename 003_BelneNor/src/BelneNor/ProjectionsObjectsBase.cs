/*
 * Base for wrappers around a raw native MbProjectionsObjects pointer, paired with a flag recording
 * whether this wrapper must delete it. TryDeleteNObj is the single deletion path. It calls
 * Module1.DeleteMbProjectionsObjects only for an owned, non-null pointer and nulls the field
 * either way. A repeated Dispose therefore finds null and deletes nothing, and IsEmptyWrapper
 * reads true afterwards.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract partial class ProjectionsObjectsBase : IDisposable
    {
        private unsafe global::MbProjectionsObjects* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// A non-owned pointer is cleared without deletion, so a borrowed object outlives the
        /// wrapper.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbProjectionsObjects(m_ptr); m_ptr = null; }

        protected unsafe global::MbProjectionsObjects* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::MbProjectionsObjects* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pointerOwner;
            }
        }

        protected unsafe ProjectionsObjectsBase(global::MbProjectionsObjects* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        /// <summary>
        /// When asked, the old pointer is deleted first, and only then are the new pointer and
        /// ownership flag stored.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbProjectionsObjects* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored; release is identical on every path.
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalization is needed once explicit disposal has run.
            GC.SuppressFinalize(this);
        }
    }
}
