/*
 * Carries a native MbSectionRail pointer and an ownership flag for MbSectionRail, and deletes the
 * native object through Module1.DeleteMbSectionRail only when it is owned. Every release path runs
 * TryDeleteNObj, which leaves the wrapper empty afterwards.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class SectionRailWrapperBase : IDisposable
    {
        private unsafe global::MbSectionRail* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// An unowned pointer is never deleted here, yet it is still forgotten, so the wrapper
        /// cannot reach it after disposal.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSectionRail(m_ptr); m_ptr = null; }
        protected unsafe global::MbSectionRail* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbSectionRail* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe SectionRailWrapperBase(global::MbSectionRail* ptr, bool pointerOwner)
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
        /// MbSectionRail's MPtr setter calls this with both flags false; when deletion is
        /// requested, an owned current object is freed first.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbSectionRail* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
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
        /// Releases the native object now and tells the runtime not to call a finalizer for this
        /// object.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
