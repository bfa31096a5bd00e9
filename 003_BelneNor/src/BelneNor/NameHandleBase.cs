/*
 * Holds a pointer to a native name object with an ownership flag, deleting the object through
 * Module1 on Dispose or finalization only when the wrapper owns it.
 */
using System;

namespace BelneNor
{
    public abstract partial class NameHandleBase : IDisposable
    {
        private unsafe global::MbName* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Clears the pointer whether or not it deleted, so a repeated Dispose finds null and does
        /// nothing, and IsEmptyWrapper then reads true.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbName(m_ptr); m_ptr = null; }

        protected unsafe global::MbName* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::MbName* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return m_pointerOwner;
            }
        }

        protected unsafe NameHandleBase(global::MbName* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~NameHandleBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// True when the wrapper holds no native object.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Deletes the current owned object only when asked; otherwise it is dropped, and ownership
        /// passes to the flag given with newPtr.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbName* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        protected virtual void Dispose(bool disposing)
        {
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
