/*
 * Holds one native ruled-solid parameter pointer together with a flag that says whether this
 * wrapper must delete it. The constructor sets both, ReplaceNPtr swaps them, and Dispose or the
 * finalizer deletes the object only when owned.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary> Base wrapper that holds a native ruled solid parameters object. </summary>
    public abstract partial class RuledSolidValuesWrapper : System.IDisposable
    {
        private unsafe global::MbRuledSolidValues* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes only an owned, non-null object, but clears the address every time, so a repeated
        /// call finds null and does nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbRuledSolidValues(m_ptr); m_ptr = null; }

        protected unsafe RuledSolidValuesWrapper(global::MbRuledSolidValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Runs the same deletion path, so an owned object is still freed if Dispose is never
        /// called.
        /// </summary>
        ~RuledSolidValuesWrapper()
        {
            Dispose(false);
        }

        protected unsafe global::MbRuledSolidValues* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::MbRuledSolidValues* RootNRef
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

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        /// <summary>
        /// Example: ReplaceNPtr(p, false, false) on an owning wrapper drops the old object without
        /// freeing it and leaves p unowned; passing true as the last argument frees the old object
        /// first if it is owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbRuledSolidValues* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            // The object is already deleted, so the finalizer is not needed.
            System.GC.SuppressFinalize(this);
        }
    }
}
