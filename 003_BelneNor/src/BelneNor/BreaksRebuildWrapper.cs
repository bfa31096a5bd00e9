/*
 * Wraps a native MbBreaksRebuild pointer plus an ownership flag. Every release goes through
 * TryDeleteNObj, which calls Module1.FreeBreaksRebuild only for an owned, non-null pointer and
 * then nulls it. The finalizer, both Dispose paths and ReplaceNPtr with needDeleteExistingObj set
 * all reach this method. Because the pointer is nulled after the first release, later calls find
 * nothing to free.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    abstract public partial class BreaksRebuildWrapper : IDisposable
    {
        unsafe private global::MbBreaksRebuild* m_ptr;
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeBreaksRebuild(null, m_ptr); m_ptr = null; }

        unsafe protected global::MbBreaksRebuild* RootNPtr { get { return m_ptr; }}

        unsafe protected global::MbBreaksRebuild* RootNRef { get { return m_ptr; } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_pointerOwner; }
        }

        /// <summary>
        /// Stores the pointer and flag as given; a null ptr gives a wrapper whose IsEmptyWrapper is
        /// true from the start.
        /// </summary>
        unsafe protected BreaksRebuildWrapper(global::MbBreaksRebuild* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~BreaksRebuildWrapper()
        {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// The old object is released before newPtr is stored. With needDeleteExistingObj false it
        /// is left as it is, and only the reference held here is replaced.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbBreaksRebuild* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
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

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
