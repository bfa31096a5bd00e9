/*
 * Wraps a raw pointer to a native MbShellChamferParams plus an ownership flag, and deletes the
 * native object through Module1 only when the flag is set. Every release path ends in
 * TryDeleteNObj. Derived wrappers reach the pointer through RootNPtr or RootNRef and swap it
 * through ReplaceNPtr.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class ChamferParamsWrapperBase : IDisposable
    {
        private unsafe global::MbShellChamferParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes only an owned, non-null object, but clears the pointer in every case, so a
        /// second call does nothing and IsEmptyWrapper turns true.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbShellChamferParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbShellChamferParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbShellChamferParams* RootNRef { get { return m_ptr; } }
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
        /// With needDeleteExistingObj false the previous object is left untouched whoever owns it,
        /// and the new ownership flag replaces the old one.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbShellChamferParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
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
        protected unsafe ChamferParamsWrapperBase(global::MbShellChamferParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
