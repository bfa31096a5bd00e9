/*
 * Owns or borrows a native MbSmoothPhantomResult for MbSmoothPhantomResult and
 * MbSmoothSequenceResult, and frees it through Module1.DeleteMbSmoothPhantomResult only when
 * m_pointerOwner is true. The constructor sets the pointer and the flag, ReplaceNPtr swaps them,
 * and Dispose releases through TryDeleteNObj.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class SmoothPhantomResultWrapperBase : IDisposable
    {
        private unsafe global::MbSmoothPhantomResult* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Example: when a wrapper built with pointerOwner false is disposed, no delete is called,
        /// but m_ptr becomes null and IsEmptyWrapper turns true.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSmoothPhantomResult(m_ptr); m_ptr = null; }
        protected unsafe global::MbSmoothPhantomResult* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbSmoothPhantomResult* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe SmoothPhantomResultWrapperBase(global::MbSmoothPhantomResult* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
        private void __ProtectedDelete()
        {
            TryDeleteNObj();
        }
        private void __ProtectedFinalize()
        {
            TryDeleteNObj();
        }
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }
        /// <summary>
        /// With needDeleteExistingObj true, the current object is freed first if it is owned; then
        /// the pointer and the flag are both overwritten.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbSmoothPhantomResult* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
            }
            else
            {
                TryDeleteNObj();
            }
        }
        /// <summary>
        /// Dispose(true) releases first; SuppressFinalize then stops the runtime from calling a
        /// finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
