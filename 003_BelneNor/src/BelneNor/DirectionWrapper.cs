/*
 * Wraps a native MbDirection pointer with an ownership flag; MbDirection builds on it and reads
 * the pointer through RootNPtr. TryDeleteNObj frees the object via Module1.FreeDirection only when
 * it is owned and non-null, and nulls the pointer afterwards in every case. This lets the
 * finalizer, Dispose and ReplaceNPtr each call it without freeing twice.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    abstract public partial class DirectionWrapper : IDisposable
    {
        unsafe private global::MbDirection* m_ptr;
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeDirection(null, m_ptr); m_ptr = null; }

        unsafe protected global::MbDirection* RootNPtr { get { return m_ptr; }}

        unsafe protected global::MbDirection* RootNRef { get { return m_ptr; } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_pointerOwner; }
        }

        ~DirectionWrapper()
        {
            TryDeleteNObj();
        }

        /// <summary>
        /// True once the pointer has been cleared by disposal, or set to null through the
        /// constructor or ReplaceNPtr.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Ownership follows the new pointer: after this call, disposal frees newPtr only if
        /// isPointerOwner was true.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbDirection* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
            [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [HandleProcessCorruptedStateExceptions]
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ( disposing )
            {
                TryDeleteNObj();
            }
            else
            {
                TryDeleteNObj();
            }
        }

        /// <summary>
        /// Suppressing finalization stops the finalizer from running TryDeleteNObj a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        unsafe protected DirectionWrapper(global::MbDirection* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
}
}
