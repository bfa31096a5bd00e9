using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract partial class MbTraverseBase : IDisposable
    {
        /// <summary>
        /// Native pointer wrapped this wrapper
        /// </summary>
        private unsafe global::MbTraverse* m_ptr;
        /// <summary>
        /// Is this wrapper owned native pointer
        /// </summary>
        private bool m_pointerOwner;
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbTraverse(m_ptr); m_ptr = null; }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbTraverse*).</returns>
        protected unsafe global::MbTraverse* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MbTraverse*).</returns>
        protected unsafe global::MbTraverse* RootNRef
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
        /// Internal constructor for wrapping native root pointer: MbTraverse*.
        /// </summary>
        /// <param name="pointerOwner">Does wrapper own native pointer</param>
        protected unsafe MbTraverseBase(global::MbTraverse* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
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
        /// <param name="newPtr">New native pointer (MbTraverse*)</param>
        /// <param name="needDeleteExistingObj">Is need delete old native object</param>
        /// <param name="isPointerOwner">Does wrapper own native pointer</param>
        internal unsafe void ReplaceNPtr(global::MbTraverse* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
    /// Wrapper over a native traverse. The offset and normal wrappers are created on first request
    /// and then cached.
    /// </summary>
    public sealed class MbTraverse : MbTraverseBase
    {

        /// <summary>
        /// Filled on the first GetOffset call. Because it is public, assigning it from outside
        /// changes what GetOffset returns.
        /// </summary>
        public MbVector3D m_offset;

        /// <summary>
        /// Filled on the first GetNormal call. Because it is public, assigning it from outside
        /// changes what GetNormal returns.
        /// </summary>
        public MbVector3D m_normal;

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbTraverse* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MbTraverse* NRef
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
                // Rebinds without ownership. The cached m_offset and m_normal are reset.
                this.ReplaceNPtr((global::MbTraverse*)value, false, false);
                m_offset = null;
                m_normal = null;
            }
        }

        /// <summary>
        /// Internal constructor for wrapping native pointer: MbTraverse*.
        /// </summary>
        /// <param name="pointerOwner">Does wrapper own native pointer</param>
        internal unsafe MbTraverse(global::MbTraverse* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner):
            base(ptr, pointerOwner)
        {
        }

        /// <summary>
        /// Initialize by offset & normal emanation.
        /// </summary>
        /// <param name="offset">Offset emanation.</param>
        /// <param name="normal">Normal emanation.</param>
        public unsafe void Init(MbVector3D offset, MbVector3D normal)
        {
            global::MbTraverse* nPtr = RootNPtr;
            // Null arguments throw NullReferenceException before the native call.
            global::MbVector3D* offsetPtr = offset.NPtr;
            global::MbVector3D* normalPtr = normal.NPtr;
            Module1.nnq(nPtr, offsetPtr, normalPtr);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Offset emanation.
        /// </summary>
        /// <returns>Result has wrapper, but does not owner.</returns>
        public unsafe MbVector3D GetOffset()
        {
            // Only the first call wraps the native vector, without ownership. Later calls return
            // that same wrapper instance.
            if (null == m_offset)
            {
                m_offset = new MbVector3D(Module1.nnp(RootNPtr), false);
            }
            GC.KeepAlive((object)this);
            return m_offset;
        }

        /// <summary>
        /// Normal emanation.
        /// </summary>
        /// <returns>Result has wrapper, but does not owner.</returns>
        public unsafe MbVector3D GetNormal()
        {
            // Lazily wrapped and cached, with the same non-owning rule as GetOffset.
            if (null == m_normal)
            {
                m_normal = new MbVector3D(Module1.TraverseNormal(RootNPtr), false);
            }
            GC.KeepAlive((object)this);
            return m_normal;
        }

        /// <summary>
        /// Invert normals.
        /// </summary>
        public unsafe void InvertNormal()
        {
            Module1.noa(RootNPtr);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Set offset & normal emanation in zero.
        /// </summary>
        public unsafe void SetZero()
        {
            Module1.nnz(RootNPtr);
            GC.KeepAlive((object)this);
        }
    }
}
