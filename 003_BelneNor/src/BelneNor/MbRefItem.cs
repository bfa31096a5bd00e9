/*
 * Wraps a reference-counted native item. Every constructor funnels into the pointer overload,
 * which adds one reference for the wrapper. Dispose and the finalizer give that reference back
 * through Release and then null the pointer. AddRef, DecRef, Release and useCount forward to the
 * native counter directly, apart from the wrapper's own reference.
 */
using System;

namespace BelneNor
{
    public abstract partial class MbRefItem : IDisposable
    {
        private unsafe global::MbRefItem* m_ptr;

        // The wrapper holds one reference to the native item from construction until it is disposed.
        protected unsafe MbRefItem(global::MbRefItem* ptr) { m_ptr = ptr; if (ptr != null) NativeMethods.RefItemAddRef(ptr); }
        protected unsafe MbRefItem(MbRefItemPtr ptr) : this(ptr.ToPointer()) { }
        protected unsafe MbRefItem(MbRefItem_wrapper* ptr) : this((global::MbRefItem*)ptr) { }
        protected unsafe MbRefItem(long ptr) : this((global::MbRefItem*)ptr) { }

        /// <summary>
        /// Releases at most once: the pointer is cleared afterwards, so a repeated Dispose, or the
        /// finalizer after Dispose, skips the call.
        /// </summary>
        private unsafe void TryReleaseNObj()
        {
            if (m_ptr != null) NativeMethods.RefItemRelease(m_ptr);
            m_ptr = null;
            GC.KeepAlive(this);
        }

        internal virtual unsafe IntPtr SysIntPtr
        {
            get { return (IntPtr)m_ptr; }
        }

        // No item of this reference-counted family overrides it: destroying means releasing its reference.
        protected virtual void DestroyNativeObject() { TryReleaseNObj(); }

        /// <summary>
        /// Returns the count the native side reports; a manual AddRef is not matched by Dispose and
        /// needs its own Release.
        /// </summary>
        public unsafe long AddRef()
        {
            long count = NativeMethods.RefItemAddRef(m_ptr);
            GC.KeepAlive(this);
            return count;
        }

        public unsafe long DecRef()
        {
            long count = NativeMethods.RefItemDecRef(m_ptr);
            GC.KeepAlive(this);
            return count;
        }

        public unsafe long Release()
        {
            long count = NativeMethods.RefItemRelease(m_ptr);
            GC.KeepAlive(this);
            return count;
        }

        public unsafe long useCount
        {
            get
            {
                long count = NativeMethods.RefItemUseCount(m_ptr);
                GC.KeepAlive(this);
                return count;
            }
        }

        public unsafe MbRefItemPtr MPtr
        {
            get
            {
                return new MbRefItemPtr(m_ptr);
            }
        }

        internal unsafe global::MbRefItem* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        internal unsafe global::MbRefItem* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// Swaps the pointer without touching either count, unlike ReplaceNPtr, which releases the
        /// old item.
        /// </summary>
        internal unsafe void ChangeNPtr(global::MbRefItem* ptr)
        {
            m_ptr = ptr;
        }

        internal unsafe global::MbRefItem* Ptr()
        {
            return m_ptr;
        }

        ~MbRefItem()
        {
            Dispose(false);
        }

        /// <summary>
        /// Compares addresses only, so two wrappers over one native item match here even though
        /// each holds its own reference.
        /// </summary>
        public unsafe bool IsSameNativePtr(MbRefItem obj)
        {
            return m_ptr == obj.m_ptr;
        }

        /// <summary>
        /// Releases the reference held on the old item and stores newPtr as given, without adding a
        /// reference; the later Dispose releases newPtr once.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbRefItem* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            global::MbRefItem* oldPtr = m_ptr;
            if (oldPtr != null)
            {
                NativeMethods.RefItemRelease(oldPtr);
            }
            m_ptr = newPtr;
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            TryReleaseNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
