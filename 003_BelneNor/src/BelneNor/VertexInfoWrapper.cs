/*
 * Owns or merely views a native StVertexOfMultilineInfo record, depending on the flag given at
 * construction or through ReplaceNPtr. TryDeleteNObj frees the record with
 * Module1.FreeVertexOfMultilineInfo only when it is owned and non-null, and nulls the pointer in
 * every case. This lets the finalizer, Dispose and ReplaceNPtr each call it without a second free.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    abstract public partial class VertexInfoWrapper : IDisposable
    {
        unsafe private global::StVertexOfMultilineInfo* m_ptr;
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeVertexOfMultilineInfo(null, m_ptr); m_ptr = null; }

        unsafe protected global::StVertexOfMultilineInfo* RootNPtr { get { return m_ptr; }}

        unsafe protected global::StVertexOfMultilineInfo* RootNRef { get { return m_ptr; } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_pointerOwner; }
        }

        /// <summary>
        /// A null ptr is accepted and gives an empty wrapper.
        /// </summary>
        unsafe protected VertexInfoWrapper(global::StVertexOfMultilineInfo* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~VertexInfoWrapper()
        {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// The old record is freed first only when this is requested and the record is owned; then
        /// the new pointer and its ownership decide what later disposal frees.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::StVertexOfMultilineInfo* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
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
        /// Suppressing finalization after release stops the finalizer from repeating it.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
