/*
 * Wraps a native MbAutoRegDuplicate pointer together with a flag that says whether this wrapper
 * owns it, and frees the object through Module1.FreeAutoRegDuplicate only when it does. The
 * finalizer, both Dispose paths and ReplaceNPtr all go through TryDeleteNObj. That method releases
 * an owned object and then nulls the pointer, so a later release attempt finds null and does
 * nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    abstract public partial class AutoRegDuplicateWrapper : IDisposable
    {
        unsafe private global::MbAutoRegDuplicate* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// The pointer is cleared even when it is not owned, so after disposal a non-owning wrapper
        /// also reports IsEmptyWrapper as true.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeAutoRegDuplicate(null, m_ptr); m_ptr = null; }

        unsafe protected global::MbAutoRegDuplicate* RootNPtr { get { return m_ptr; } }

        unsafe protected global::MbAutoRegDuplicate* RootNRef { get { return m_ptr; } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_pointerOwner; }
        }

        ~AutoRegDuplicateWrapper()
        {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// With needDeleteExistingObj false, the previous object is not freed here; this wrapper
        /// simply stops referring to it.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbAutoRegDuplicate* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
            [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [HandleProcessCorruptedStateExceptions]
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ( disposing )
            {
                TryDeleteNObj();
            }
            else
            {
                TryDeleteNObj();
            }
        }

        /// <summary>
        /// Suppressing finalization after the release keeps the finalizer from running
        /// TryDeleteNObj again later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        unsafe protected AutoRegDuplicateWrapper(global::MbAutoRegDuplicate* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
