using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract partial class MbTwoTraversesBase : IDisposable
    {
        /// <summary>
        /// Native pointer wrapped this wrapper
        /// </summary>
        private unsafe global::MbTwoTraverses* m_ptr;
        /// <summary>
        /// Is this wrapper owned native pointer
        /// </summary>
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbTwoTraverses(m_ptr); m_ptr = null; }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbTwoTraverses*).</returns>
        protected unsafe global::MbTwoTraverses* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbTwoTraverses*).</returns>
        protected unsafe global::MbTwoTraverses* RootNRef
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
        /// Internal constructor for wrapping native root pointer: MbTwoTraverses*.
        /// </summary>
        /// <param name="pointerOwner">Does wrapper own native pointer</param>
        protected unsafe MbTwoTraversesBase(global::MbTwoTraverses* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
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
        /// <param name="newPtr">New native pointer (MbTwoTraverses*)</param>
        /// <param name="needDeleteExistingObj">Is need delete old native object</param>
        /// <param name="isPointerOwner">Does wrapper own native pointer</param>
        internal unsafe void ReplaceNPtr(global::MbTwoTraverses* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
                this.TryDeleteNObj();
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
    /// Wrapper over a native pair of traverses. The left and right wrappers are created on first
    /// request and then cached.
    /// </summary>
    public sealed class MbTwoTraverses : MbTwoTraversesBase
    {
        internal unsafe MbTwoTraverses(global::MbTwoTraverses* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }

        /// <summary>
        /// Filled on the first GetLeft call. Because it is public, outside assignment changes what
        /// GetLeft returns.
        /// </summary>
        public MbTraverse m_left;

        /// <summary>
        /// Filled on the first GetRight call. Because it is public, outside assignment changes what
        /// GetRight returns.
        /// </summary>
        public MbTraverse m_right;

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbTwoTraverses* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbTwoTraverses* NRef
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
                // Rebinds without ownership. The cached m_left and m_right are reset.
                this.ReplaceNPtr((global::MbTwoTraverses*)value, false, false);
                m_left = null;
                m_right = null;
            }
        }

        /// <returns>MbTraverse</returns>
        public unsafe MbTraverse GetLeft()
        {
            if (null == m_left)
            {
                global::MbTwoTraverses* nPtr = RootNPtr;
                // The wrapper is non-owning, so disposing it leaves the native traverse in place.
                // It is created only once per wrapper.
                m_left = new MbTraverse(Module1.nnw(nPtr), false);
            }
            GC.KeepAlive((object)this);
            return m_left;
        }

        /// <returns>MbTraverse</returns>
        public unsafe MbTraverse GetRight()
        {
            if (null == m_right)
            {
                global::MbTwoTraverses* nPtr = RootNPtr;
                // The wrapper is non-owning and created only once, as in GetLeft.
                m_right = new MbTraverse(Module1.nnv(nPtr), false);
            }
            GC.KeepAlive((object)this);
            return m_right;
        }

        public unsafe void Swap()
        {
            // Only the native pair is acted on. The cached m_left and m_right wrappers are left as
            // they are.
            Module1.nnu(RootNPtr);
            GC.KeepAlive((object)this);
        }

        public unsafe void InvertNormals()
        {
            Module1.nnt(RootNPtr);
            GC.KeepAlive((object)this);
        }

        public unsafe void SetZero()
        {
            Module1.nns(RootNPtr);
            GC.KeepAlive((object)this);
        }
    }
}
