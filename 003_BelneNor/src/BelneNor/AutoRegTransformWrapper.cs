/*
 * Holds a native MbAutoRegTransform pointer and an ownership flag, both set once in the
 * constructor. TryDeleteNObj frees the object through Module1.FreeAutoRegTransform only when it is
 * owned and non-null, then nulls the pointer. The finalizer and both Dispose paths share that
 * call, so disposing more than once is harmless.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    abstract public partial class AutoRegTransformWrapper : IDisposable
    {
        unsafe private global::MbAutoRegTransform* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// The pointer is nulled for non-owned objects too, which is what makes IsEmptyWrapper true
        /// after disposal.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeAutoRegTransform(null, m_ptr); m_ptr = null; }

        ~AutoRegTransformWrapper()
        {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        unsafe protected global::MbAutoRegTransform* RootNPtr { get { return m_ptr; }}

        unsafe protected global::MbAutoRegTransform* RootNRef { get { return m_ptr; } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_pointerOwner; }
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
        /// If the release throws, SuppressFinalize is skipped and the finalizer still runs later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        unsafe protected AutoRegTransformWrapper(global::MbAutoRegTransform* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
