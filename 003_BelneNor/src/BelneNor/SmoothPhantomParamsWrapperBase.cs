/*
 * Manages the lifetime of a native MbSmoothPhantomParams for MbSmoothPhantomParams and its derived
 * wrappers, which store their objects through this base type. Deletion goes through
 * Module1.DeleteMbSmoothPhantomParams and happens only for an owned, non-null pointer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class SmoothPhantomParamsWrapperBase : IDisposable
    {
        private unsafe global::MbSmoothPhantomParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Clearing m_ptr in every case makes a second Dispose a no-op.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSmoothPhantomParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbSmoothPhantomParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbSmoothPhantomParams* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe SmoothPhantomParamsWrapperBase(global::MbSmoothPhantomParams* ptr, bool pointerOwner)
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
        /// Derived MPtr setters call this with both flags false, so the previous object stays alive
        /// and the new one is borrowed.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbSmoothPhantomParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
        /// <summary>
        /// Both branches release the native object in the same way, so the value of disposing does
        /// not change the outcome.
        /// </summary>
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
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
