/*
 * Wraps native pairs of sizes and of doubles for managed code. Each handle base stores a pointer
 * with an ownership flag. It deletes the pair through Module1 on Dispose or finalization only when
 * it owns it, clearing the pointer either way. The sealed pair classes expose the first element by
 * reading or writing the start of the native pair in place.
 */
using System;
using Native;

namespace TelvoVel
{
    public abstract partial class SizeTPairHandleBase : IDisposable
    {
        private unsafe NativePairSizeT* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Because the pointer is nulled after the ownership check, a repeated Dispose, or the
        /// finalizer after Dispose, finds nothing to delete.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteNativePairSizeT(m_ptr); m_ptr = null; }

        protected unsafe SizeTPairHandleBase(NativePairSizeT* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~SizeTPairHandleBase()
        {
            Dispose(false);
        }

        protected unsafe NativePairSizeT* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe NativePairSizeT* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// True when the wrapper holds no native object.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        protected virtual void Dispose(bool disposing)
        {
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With needDeleteExistingObj false an owned pair is not deleted; the wrapper simply moves
        /// on to newPtr under the new ownership flag.
        /// </summary>
        internal unsafe void ReplaceNPtr(NativePairSizeT* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
    }

    public sealed partial class SizeTSizeT_StdPair : SizeTPairHandleBase
    {
        internal unsafe NativePairSizeT* SizeTSizeT_StdPairNPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        internal unsafe NativePairSizeT* SizeTSizeT_StdPairNRef
        {
            get
            {
                return RootNPtr;
            }
        }

        internal unsafe SizeTSizeT_StdPair(NativePairSizeT* ptr, bool pointerOwner)
            : base(ptr, pointerOwner)
        {
        }

        /// <summary>
        /// Treats the first 8 bytes of the native pair as the first element: the getter reads them
        /// as a ulong into a SizeT, and the setter writes SizeT.Value back in place.
        /// </summary>
        public unsafe BelneNor.SizeT first
        {
            get
            {
                return new BelneNor.SizeT(*(ulong*)RootNPtr);
            }
            set
            {
                *(ulong*)RootNPtr = value.Value;
            }
        }
    }

    public abstract partial class DoublePairHandleBase : IDisposable
    {
        private unsafe NativePairDouble* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Same rule as the size pair: delete only when owned and non-null, and always clear the
        /// pointer.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteNativePairDouble(m_ptr); m_ptr = null; }

        protected unsafe DoublePairHandleBase(NativePairDouble* ptr, bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        ~DoublePairHandleBase()
        {
            Dispose(false);
        }

        protected unsafe NativePairDouble* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe NativePairDouble* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// True when the wrapper holds no native object.
        /// </summary>
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        protected virtual void Dispose(bool disposing)
        {
            TryDeleteNObj();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Ownership follows the new flag; the old pair is deleted first only when
        /// needDeleteExistingObj is set and the pair was owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(NativePairDouble* newPtr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }
    }

    public sealed class DoubleDouble_StdPair : DoublePairHandleBase
    {
        internal unsafe NativePairDouble* DoubleDouble_StdPairNPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        internal unsafe NativePairDouble* DoubleDouble_StdPairNRef
        {
            get
            {
                return RootNPtr;
            }
        }

        internal unsafe DoubleDouble_StdPair(NativePairDouble* ptr, bool pointerOwner)
            : base(ptr, pointerOwner)
        {
        }

        /// <summary>
        /// Reads the first 8 bytes of the native pair as a double; no copy of the pair is made.
        /// </summary>
        public unsafe double first
        {
            get
            {
                return *(double*)RootNPtr;
            }
            // Writes the double straight into the native pair, so any other wrapper over the same
            // pair sees the new value.
            set
            {
                *(double*)RootNPtr = value;
            }
        }
    }
}
