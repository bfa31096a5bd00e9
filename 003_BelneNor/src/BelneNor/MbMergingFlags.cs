using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract partial class MbMergingFlagsBase : IDisposable
    {
        /// <summary>
        /// Native pointer wrapped this wrapper
        /// </summary>
        private unsafe global::MbMergingFlags* m_ptr;
        /// <summary>
        /// Is this wrapper owned native pointer
        /// </summary>
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbMergingFlags(m_ptr); m_ptr = null; }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbMergingFlags*).</returns>
        protected unsafe global::MbMergingFlags* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbMergingFlags*).</returns>
        protected unsafe global::MbMergingFlags* RootNRef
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
        /// Internal constructor for wrapping native root pointer: MbMergingFlags*.
        /// </summary>
        /// <param name="pointerOwner">Does wrapper own native pointer</param>
        protected unsafe MbMergingFlagsBase(global::MbMergingFlags* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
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
        /// Replace old native pointer. 
        /// Take ownership of native object.
        /// </summary>
        /// <param name="newPtr">New native pointer (MbMergingFlags*)</param>
        /// <param name="needDeleteExistingObj">Is need delete old native object</param>
        /// <param name="isPointerOwner">Does wrapper own native pointer</param>
        internal unsafe void ReplaceNPtr(global::MbMergingFlags* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // The old pointer is handled before it is overwritten, while m_ptr still refers to it.
            if (needDeleteExistingObj)
                this.TryDeleteNObj();
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches run the same step, so disposing and finalizing end in the same state.
            if (disposing)
            {
                TryDeleteNObj();
                return;
            }
            TryDeleteNObj();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Wrapper over native merging flags. Ownership follows the flag passed to the constructor.
    /// </summary>
    public class MbMergingFlags : MbMergingFlagsBase
    {

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbMergingFlags* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbMergingFlags* NRef
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// System wrapper.
        /// </summary>
        public unsafe nint MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                // Rebinds with ownership set to false, whatever the previous wrapper held.
                this.ReplaceNPtr((global::MbMergingFlags*)value, false, false);
            }
        }

        /// <summary>
        /// Internal constructor for wrapping native pointer: MbMergingFlags*.
        /// </summary>
        /// <param name="pointerOwner">Does wrapper own native pointer</param>
        internal unsafe MbMergingFlags(global::MbMergingFlags* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner):
            base(ptr, pointerOwner)
        {
        }

        /// <summary>
        /// Write-only property: there is no getter, so the value cannot be read back through this
        /// wrapper. Setting it writes straight to the native flags.
        /// </summary>
        public unsafe bool mergeFaces
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Module1.nph(RootNPtr, value);
                GC.KeepAlive((object)this);
            }
        }

        /// <summary>
        /// Write-only property, like mergeFaces. Each assignment goes straight to the native
        /// object.
        /// </summary>
        public unsafe bool mergeEdges
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Module1.npg(RootNPtr, value);
                GC.KeepAlive((object)this);
            }
        }
    }
}
