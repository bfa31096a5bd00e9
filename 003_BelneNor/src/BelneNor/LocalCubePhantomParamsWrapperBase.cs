/*
 * Ties a native MbLocalCubePhantomParams pointer to a .NET object through IDisposable, and frees
 * it through Module1.DeleteMbLocalCubePhantomParams only when m_pointerOwner is set. The pointer
 * is stored at construction, can be swapped by ReplaceNPtr, and is cleared by every release path,
 * all of which go through TryDeleteNObj.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class LocalCubePhantomParamsWrapperBase : IDisposable
    {
        private unsafe global::MbLocalCubePhantomParams* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Clearing m_ptr after the conditional delete keeps a second Dispose call from deleting
        /// the same object again.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbLocalCubePhantomParams(m_ptr); m_ptr = null; }
        protected unsafe global::MbLocalCubePhantomParams* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbLocalCubePhantomParams* RootNRef { get { return m_ptr; } }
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
        /// Order matters: the old object is released while m_pointerOwner still describes it, and
        /// only then is the new flag stored.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbLocalCubePhantomParams* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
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
        protected unsafe LocalCubePhantomParamsWrapperBase(global::MbLocalCubePhantomParams* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
