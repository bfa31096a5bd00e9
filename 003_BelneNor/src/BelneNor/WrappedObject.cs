/*
 * Serves as the base for managed wrappers over an untyped native address. It stores the address
 * with an auto-delete flag. On Dispose or finalization it calls the overridable
 * DestroyNativeObject only when the flag is set and the address is non-zero, then clears the
 * address.
 */
using System;

namespace BelneNor
{
    public abstract class WrappedObject : IDisposable
    {
        private bool m_autodelete;
        private IntPtr m_ptr;

        private void TryDeleteNObj()
        {
            if (IntPtr.Zero != m_ptr && m_autodelete)
            {
                DestroyNativeObject();
            }
            m_ptr = IntPtr.Zero;
        }

        /// <summary>
        /// Does nothing here; a subclass overrides it to free its native object, and TryDeleteNObj
        /// clears the address after it returns.
        /// </summary>
        protected virtual void DestroyNativeObject()
        {
        }

        public IntPtr MPtr
        {
            get
            {
                return m_ptr;
            }
            // Sets the address without changing the flag or freeing the old object, so with
            // auto-delete on, the new address is the one destroyed later.
            set
            {
                m_ptr = value;
            }
        }

        internal virtual IntPtr SysIntPtr
        {
            get
            {
                return m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            get
            {
                return m_autodelete;
            }
        }

        public WrappedObject(IntPtr nativeObject, bool autodelete)
        {
            m_autodelete = autodelete;
            m_ptr = nativeObject;
        }

        /// <summary>
        /// Without a flag the wrapper owns the object.
        /// </summary>
        public WrappedObject(IntPtr nativeObject)
        {
            m_autodelete = true;
            m_ptr = nativeObject;
        }

        ~WrappedObject()
        {
            Dispose(false);
        }

        public bool IsEmptyWrapper
        {
            get
            {
                return m_ptr == IntPtr.Zero;
            }
        }

        public IntPtr Ptr()
        {
            return m_ptr;
        }

        internal void ReplaceNPtr(IntPtr newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_autodelete = isPointerOwner;
        }

        protected virtual void Dispose(bool disposing)
        {
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
