/*
 * Holds a native MbSmoothPositionDataResults pointer with an ownership flag for
 * MbSmoothPositionDataResults, and deletes it through Module1.DeleteMbSmoothPositionDataResults
 * only when it is owned. All release paths share TryDeleteNObj, and RootNPtr and RootNRef both
 * return the same stored pointer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
    public abstract partial class SmoothPositionDataResultsWrapperBase : IDisposable
    {
        private unsafe global::MbSmoothPositionDataResults* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// The pointer is cleared whether or not it was deleted, so every later release finds null
        /// and does nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSmoothPositionDataResults(m_ptr); m_ptr = null; }
        protected unsafe global::MbSmoothPositionDataResults* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbSmoothPositionDataResults* RootNRef { get { return m_ptr; } }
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
        /// With needDeleteExistingObj false the current object is not freed; afterwards the
        /// wrapper's ownership is whatever isPointerOwner says.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbSmoothPositionDataResults* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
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
        /// <summary>
        /// pointerOwner true makes this wrapper responsible for deleting ptr when it is disposed.
        /// </summary>
        protected unsafe SmoothPositionDataResultsWrapperBase(global::MbSmoothPositionDataResults* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
