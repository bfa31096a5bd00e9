/*
 * Holds a native MbRegDuplicate pointer and an ownership flag. Release goes through the finalizer,
 * Dispose and ReplaceNPtr, but TryDeleteNObj frees nothing and only nulls the pointer. The
 * ownership flag is stored and reported through IsPointerOwner but does not change how release
 * behaves, so disposal just detaches the wrapper from its native object.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    abstract public class RegDuplicateWrapper : IDisposable
    {
        unsafe private global::MbRegDuplicate* m_ptr;
        private bool m_pointerOwner;

        unsafe protected global::MbRegDuplicate* RootNPtr { get { return m_ptr; }}

        unsafe protected global::MbRegDuplicate* RootNRef { get { return m_ptr; } }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_pointerOwner; }
        }

        /// <summary>
        /// Called from the finalizer, both Dispose paths and ReplaceNPtr; after it runs,
        /// IsEmptyWrapper returns true, and calling it again changes nothing.
        /// </summary>
        unsafe void TryDeleteNObj()
        {
            m_ptr = null;
            GC.KeepAlive(this);
        }
        unsafe protected RegDuplicateWrapper(global::MbRegDuplicate* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~RegDuplicateWrapper()
        {
            TryDeleteNObj();
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Whatever needDeleteExistingObj is, the object behind the old pointer is left in place;
        /// the new pointer and flag simply replace the old ones.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbRegDuplicate* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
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
