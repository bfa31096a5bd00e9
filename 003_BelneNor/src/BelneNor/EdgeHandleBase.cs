/*
 * Keeps a raw MpEdge pointer and an ownership flag for derived edge wrappers, and IsEmptyWrapper
 * reports whether that pointer is null. ReplaceNPtr and ForcedMarkAsEmpty reset the pointer and
 * flag in place. Disposal on either path goes through TryDeleteNObj, which only clears the pointer
 * and makes no native call.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract class EdgeHandleBase
        : IDisposable
    {
        /// <summary>
        /// Wrapped native class pointer.
        /// </summary>

        unsafe global::MpEdge* m_ptr;

        /// <summary>
        /// This flag implies that wrapper is a pointer owner.
        /// </summary>
        bool m_pointerOwner;

        /// <summary>
        /// RootNPtr and RootNRef both return the same field, so a derived wrapper gets the same
        /// pointer whichever one it uses.
        /// </summary>
        protected unsafe global::MpEdge* RootNPtr => m_ptr;

        protected unsafe global::MpEdge* RootNRef => m_ptr;

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pointerOwner;
            }
        }

        private unsafe void TryDeleteNObj()
        {
            m_ptr = null;
            GC.KeepAlive(this);
        }

        protected unsafe EdgeHandleBase(global::MpEdge* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Gets whether the wrapper is empty or not.
        /// </summary>
        public unsafe bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_ptr == null;
            }
        }

        /// <summary>
        /// The old ownership flag is replaced outright, so IsPointerOwner afterwards reports
        /// exactly isPointerOwner. Passing true for needDeleteExistingObj clears the old pointer
        /// before it is overwritten.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MpEdge* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Unlike ReplaceNPtr, this also drops ownership, which leaves IsEmptyWrapper true and
        /// IsPointerOwner false.
        /// </summary>
        internal unsafe void ForcedMarkAsEmpty()
        {
            m_ptr = null;
            m_pointerOwner = false;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
