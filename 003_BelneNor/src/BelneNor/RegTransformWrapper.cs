/*
 * Keeps a native MbRegTransform pointer and an ownership flag; MbRegTransform builds on it through
 * RootNPtr. Release goes through the finalizer, Dispose and ReplaceNPtr, but TryDeleteNObj only
 * sets the pointer to null and frees no native memory, whatever m_pointerOwner holds. Disposal
 * therefore only empties the wrapper.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    abstract public class RegTransformWrapper : IDisposable
    {
        unsafe private global::MbRegTransform* m_ptr;
        private bool m_pointerOwner;

        unsafe protected global::MbRegTransform* RootNPtr { get { return m_ptr; }}

        unsafe protected global::MbRegTransform* RootNRef { get { return m_ptr; } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_pointerOwner; }
        }

        /// <summary>
        /// After this runs, the wrapper reports IsEmptyWrapper as true; calling it again is
        /// harmless.
        /// </summary>
        unsafe void TryDeleteNObj()
        {
            m_ptr = null;
            GC.KeepAlive(this);
        }
        unsafe protected RegTransformWrapper(global::MbRegTransform* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~RegTransformWrapper()
        {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// The old object is not released here; only the stored pointer and flag change.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbRegTransform* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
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
        /// Finalization is suppressed after Dispose(true), so the finalizer does not run
        /// TryDeleteNObj a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
}
}
