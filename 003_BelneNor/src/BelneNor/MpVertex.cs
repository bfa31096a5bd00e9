/*
 * VertexHandleBase mirrors EdgeHandleBase for MpVertex: it keeps the raw pointer and an ownership
 * flag, and disposal only clears the pointer. MpVertex builds on it as a wrapper that never claims
 * ownership, because its constructor and the MPtr setter both pass false. Each MpVertex method
 * passes RootNPtr and the arguments' native pointers to one Module1 function, then calls
 * GC.KeepAlive(this) so the wrapper stays reachable until the native call has returned.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract class VertexHandleBase
        : IDisposable
    {
        unsafe global::MpVertex* m_ptr;

        bool m_pointerOwner;

        protected unsafe global::MpVertex* RootNPtr => m_ptr;

        protected unsafe global::MpVertex* RootNRef => m_ptr;

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pointerOwner;
            }
        }

        private unsafe void TryDeleteNObj()
        {
            m_ptr = null;
            GC.KeepAlive(this);
        }

        protected unsafe VertexHandleBase(global::MpVertex* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public unsafe bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_ptr == null;
            }
        }

        internal unsafe void ReplaceNPtr(global::MpVertex* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Drops both the pointer and ownership, unlike ReplaceNPtr, which keeps whatever flag the
        /// caller gives.
        /// </summary>
        internal unsafe void ForcedMarkAsEmpty()
        {
            m_ptr = null;
            m_pointerOwner = false;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
            }
            else
            {
                TryDeleteNObj();
            }
        }

        /// <summary>
        /// Dispose(true) clears the pointer, and finalization is then suppressed for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class MpVertex
        : BelneNor.VertexHandleBase
    {
        internal unsafe global::MpVertex* NPtr => RootNPtr;

        internal unsafe global::MpVertex* NRef => RootNPtr;

        /// <summary>
        /// The getter wraps the current pointer in an IntPtr. The setter adopts any pointer as
        /// borrowed without clearing the old one first, because both flags it passes are false.
        /// </summary>
        public unsafe IntPtr MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }
            set
            {
                ReplaceNPtr((global::MpVertex*)value.ToPointer(), false, false);
            }
        }

        internal unsafe MpVertex(global::MpVertex* ptr)
            : base(ptr, false)
        {
        }

        public unsafe void GetCartPoint(MbCartPoint p)
        {
            // A null p throws NullReferenceException at p.NPtr before Module1.mio runs; the same
            // applies to every argument in the methods below.
            Module1.mio(RootNPtr, p.NPtr);
            GC.KeepAlive(this);
        }

        public unsafe void SetCartPoint(MbCartPoint p)
        {
            Module1.mim(RootNPtr, p.NPtr);
            GC.KeepAlive(this);
        }

        public unsafe void SetBegEdge(MpEdge edge)
        {
            Module1.mil(RootNPtr, edge.NPtr);
            GC.KeepAlive(this);
        }

        public unsafe void SetEndEdge(MpEdge edge)
        {
            Module1.mik(RootNPtr, edge.NPtr);
            GC.KeepAlive(this);
        }

        public unsafe MpEdge GetBegEdge()
        {
            // Each call wraps the returned pointer in a new MpEdge, so two calls give two
            // different wrapper objects even when the native pointer is the same.
            MpEdge result = new BelneNor.MpEdge(Module1.mij(RootNPtr));
            GC.KeepAlive(this);
            return result;
        }

        public unsafe MpEdge GetEndEdge()
        {
            MpEdge result = new BelneNor.MpEdge(Module1.mii(RootNPtr));
            GC.KeepAlive(this);
            return result;
        }

        public unsafe void Transform(MbMatrix matr)
        {
            Module1.mih(RootNPtr, matr.NPtr);
            GC.KeepAlive(this);
        }

        public unsafe void Move(MbVector to)
        {
            Module1.mig(RootNPtr, to.NPtr);
            GC.KeepAlive(this);
        }

        public unsafe void Rotate(MbCartPoint p, MbDirection angle)
        {
            Module1.mif(RootNPtr, p.NPtr, angle.NPtr);
            GC.KeepAlive(this);
        }
    }
}
