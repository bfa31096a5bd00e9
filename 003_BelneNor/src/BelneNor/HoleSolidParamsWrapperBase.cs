/*
 * Owns or borrows a native MbHoleSolidParams pointer, as chosen by the pointerOwner flag passed to
 * the constructor or to ReplaceNPtr. Release goes through TryDeleteNObj, which calls
 * Module1.DeleteMbHoleSolidParams only for an owned, non-null pointer. MbHoleSolidParams reads the
 * pointer back through RootNPtr.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class HoleSolidParamsWrapperBase : IDisposable
    {
        private unsafe global::MbHoleSolidParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// m_ptr is nulled even when it is not owned, so after disposal a borrowed pointer is
        /// dropped as well and IsEmptyWrapper reports true.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbHoleSolidParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbHoleSolidParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbHoleSolidParams* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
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
        /// Passing needDeleteExistingObj true frees an owned current object before the swap; false
        /// keeps it alive, as the MPtr setters do.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbHoleSolidParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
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
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        protected unsafe HoleSolidParamsWrapperBase(global::MbHoleSolidParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
