/*
 * Holds the raw native GetVestigesTransData pointer behind the GetVestigesTransData wrapper,
 * together with an ownership flag. Module1.DeleteGetVestigesTransData is reached only from
 * TryDeleteNObj, which deletes only an owned, non-null pointer and clears the field either way.
 * Dispose and ReplaceNPtr both go through it, so after disposal the wrapper is empty and later
 * disposals delete nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract partial class VestigesTransDataBase : IDisposable
    {
        private unsafe global::GetVestigesTransData* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// A borrowed pointer is dropped without any native call.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteGetVestigesTransData(m_ptr); m_ptr = null; }

        protected unsafe global::GetVestigesTransData* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::GetVestigesTransData* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pointerOwner;
            }
        }

        /// <summary>
        /// Stores the pointer and flag as given; a null pointer makes an empty wrapper that every
        /// later disposal leaves alone.
        /// </summary>
        protected unsafe VestigesTransDataBase(global::GetVestigesTransData* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        /// <summary>
        /// Deletion of the old object, when requested, happens before the new pointer is stored;
        /// otherwise the old pointer is overwritten without any native call.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::GetVestigesTransData* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Ignores disposing and releases the native object the same way on every path.
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
