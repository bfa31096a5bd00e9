/*
 * Wraps a native properties object for managed callers and exposes its name and its list of
 * property items. PropertiesHandleBase holds the raw pointer and an ownership flag. The native
 * object is deleted through Module1 only when the wrapper owns it, either on Dispose or from the
 * finalizer. MbProperties reads through that pointer: each accessor calls into NativeMethods and
 * then keeps the wrapper alive until the call returns. The indexer turns each native element into
 * an MbProperty through PropertyCreator.
 */
using System;

namespace BelneNor
{
    public abstract partial class PropertiesHandleBase : IDisposable
    {
        private unsafe global::MbProperties* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Deletes only an owned, non-null object, but clears the pointer in every case, so a
        /// second Dispose or a later finalizer run finds null and does nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbProperties(m_ptr); m_ptr = null; }

        protected unsafe global::MbProperties* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::MbProperties* RootNRef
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
                return m_pointerOwner;
            }
        }

        protected unsafe PropertiesHandleBase(global::MbProperties* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~PropertiesHandleBase()
        {
            Dispose(false);
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// With needDeleteExistingObj false the old object is left alone, even if this wrapper
        /// owned it; the new ownership flag then decides whether newPtr is deleted on disposal.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbProperties* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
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

    public class MbProperties : PropertiesHandleBase
    {
        internal unsafe global::MbProperties* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        internal unsafe global::MbProperties* NRef
        {
            get
            {
                return RootNPtr;
            }
        }

        public unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                // Adopts the address as borrowed: the current object is not deleted, and the
                // wrapper will never delete the new one.
                ReplaceNPtr((global::MbProperties*)value.ToPointer(), false, false);
            }
        }

        internal unsafe MbProperties(global::MbProperties* ptr, bool pointerOwner)
            : base(ptr, pointerOwner)
        {
        }

        public unsafe SizeT GetName()
        {
            SizeT name = new SizeT(NativeMethods.PropertiesGetName(RootNPtr));
            // Keeps the wrapper reachable until the native call has returned, so the finalizer
            // cannot delete an owned object mid-call.
            GC.KeepAlive(this);
            return name;
        }

        public unsafe MbePrompt Name()
        {
            global::MbePrompt prompt = NativeMethods.PropertiesName(RootNPtr);
            GC.KeepAlive(this);
            return (MbePrompt)prompt;
        }

        public unsafe void SetName(SizeT v)
        {
            NativeMethods.PropertiesSetName(RootNPtr, v.Value);
            GC.KeepAlive(this);
        }

        public unsafe void SetName(MbePrompt s)
        {
            NativeMethods.PropertiesSetName(RootNPtr, (global::MbePrompt)s);
            GC.KeepAlive(this);
        }

        public unsafe MbProperty this[SizeT i]
        {
            get
            {
                // Treats the native object as an array, reads the chosen element as a 64-bit value
                // and lets PropertyCreator build the typed wrapper from it.
                MbProperty property = PropertyCreator.CreateObj(*(long*)NativeMethods.ArrayElement((Block40Record46*)RootNPtr, i.Value));
                GC.KeepAlive(this);
                return property;
            }
        }

        public unsafe SizeT Size
        {
            get
            {
                SizeT size = new SizeT(NativeMethods.ArrayCount((Block40Record46*)RootNPtr));
                GC.KeepAlive(this);
                return size;
            }
        }
    }
}
