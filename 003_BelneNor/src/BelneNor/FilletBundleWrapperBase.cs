/*
 * Keeps a native MbFilletBundle pointer and a flag telling whether this wrapper is responsible for
 * deleting it through Module1.DeleteMbFilletBundle. Dispose, the private delete helpers and
 * ReplaceNPtr all release through TryDeleteNObj, and MbFilletBundle builds on this base.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class FilletBundleWrapperBase : IDisposable
    {
        private unsafe global::MbFilletBundle* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// The null check makes it do nothing on an empty wrapper, and clearing m_ptr afterwards
        /// means a repeated Dispose call finds nothing to delete.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbFilletBundle(m_ptr); m_ptr = null; }
        protected unsafe global::MbFilletBundle* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbFilletBundle* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
        protected unsafe FilletBundleWrapperBase(global::MbFilletBundle* ptr, bool pointerOwner)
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
        /// Afterwards ownership follows isPointerOwner; the old object is deleted only when
        /// needDeleteExistingObj is true and the wrapper owned it.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbFilletBundle* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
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
    }
}
