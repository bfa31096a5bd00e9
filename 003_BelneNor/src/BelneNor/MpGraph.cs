using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary>
    /// Base for managed handles over a native MpGraph. It holds the raw pointer and a flag saying
    /// whether this wrapper owns it.
    /// </summary>
    public abstract class MpGraphBase : IDisposable
    {
        /// <summary>
        /// Native pointer wrapped this wrapper
        /// </summary>
        private unsafe global::MpGraph* m_ptr;
        /// <summary>
        /// Is this wrapper owned native pointer
        /// </summary>
        private bool m_pointerOwner;

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MpGraph*).</returns>
        protected unsafe global::MpGraph* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        /// <summary>
        /// Protected access for a native pointer.
        /// </summary>
        /// <returns>Native pointer (MpGraph*).</returns>
        protected unsafe global::MpGraph* RootNRef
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
        /// Remove double/float resident link to native object.
        /// </summary>
        private unsafe void TryDeleteNObj()
        {
            // Only clears the stored pointer. No native release call is made here, whatever the
            // ownership flag says.
            m_ptr = default(global::MpGraph*);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Internal constructor for wrapping native root pointer: MpGraph*.
        /// </summary>
        /// <param name="pointerOwner">Does wrapper own native pointer</param>
        protected unsafe MpGraphBase(global::MpGraph* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return m_ptr == default(global::MpGraph*);
                }
            }
        }

        /// <summary>
        /// Replace old native pointer. 
        /// Take ownership of native object.
        /// </summary>
        /// <param name="newPtr">New native pointer (MpGraph*)</param>
        /// <param name="needDeleteExistingObj">Is need delete old native object</param>
        /// <param name="isPointerOwner">Does wrapper own native pointer</param>
        internal unsafe void ReplaceNPtr(global::MpGraph* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // The old pointer is handled before it is overwritten, since TryDeleteNObj works on
            // the current m_ptr.
            if (needDeleteExistingObj)
                TryDeleteNObj();
            m_ptr = newPtr;
            // The ownership flag always describes the new pointer. It is never carried over from
            // the old one.
            m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Mark as empty wrapper. Forced.
        /// </summary>
        internal unsafe void ForcedMarkAsEmpty()
        {
            // Drops the pointer and ownership together without any native call, so later calls see
            // a null native pointer.
            m_ptr = default(global::MpGraph*);
            m_pointerOwner = (false);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches do the same work, so disposing and finalizing leave the wrapper in the
            // same state.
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
            // Suppressing finalization after Dispose(true) keeps a derived finalizer from running
            // the cleanup a second time.
            GC.SuppressFinalize(this);
        }
    }

	/// <summary>
	/// Non-owning wrapper over a native graph of loops.
	/// </summary>
	public class MpGraph : MpGraphBase
    {
        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MpGraph* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MpGraph* NRef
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
                // Rebinds without ownership and without touching the graph held before.
                this.ReplaceNPtr((global::MpGraph*)value, false, false);
            }
        }

        /// <summary>
        /// Internal constructor for wrapping native pointer: MpGraph*.
        /// This wrapper doesn't owner this native object.
        /// </summary>
        internal unsafe MpGraph(global::MpGraph* ptr):
            base(ptr, false)
        {
        }

        /// <summary>
        /// Count of loops.
        /// </summary>
        /// <returns>size_t</returns>
        public unsafe SizeT GetLoopsCount()
        {
            // The native count is size_t, so it is never negative.
            SizeT result = new SizeT(Module1.nlq(RootNPtr));
            GC.KeepAlive((object)this);
            return result;
        }

        /// <param name="index">size_t</param>
        /// <returns>MpLoop</returns>
        public unsafe MpLoop GetLoop(SizeT index)
        {
            global::MpGraph* nPtr = RootNPtr;
            SizeT index2 = index;
            // Each call creates a new non-owning MpLoop over the native loop at that index. The
            // index is not checked here.
            MpLoop result = new MpLoop(Module1.nlp(nPtr, index2.Value));
            GC.KeepAlive((object)this);
            return result;
        }

        public unsafe int GetMode()
        {
            int result = Module1.nlo(RootNPtr);
            GC.KeepAlive((object)this);
            return result;
        }

        /// <param name="i">size_t</param>
        /// <returns>bool</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetLoopOrientation(SizeT i)
        {
            // The index is passed unchecked to native code.
            bool result = Module1.nln(RootNPtr, i.Value);
            GC.KeepAlive((object)this);
            return result;
        }

        /// <summary>
        /// Add new loop.
        /// </summary>
        /// <param name="newLoop">MpLoop</param>
        public unsafe void AddLoop(MpLoop newLoop)
        {
            global::MpGraph* nPtr = RootNPtr;
            // A null loop throws NullReferenceException before the native call.
            global::MpLoop* newLoopPtr = newLoop.NPtr;
            Module1.nlm(nPtr, newLoopPtr);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Insert new loop.
        /// </summary>
        /// <param name="newLoop">MpLoop</param>
        public unsafe void InsertLoop(MpLoop newLoop)
        {
            global::MpGraph* nPtr = RootNPtr;
            // Same rule as AddLoop: the loop is passed by pointer, and null fails before the
            // native call.
            global::MpLoop* newLoopPtr = newLoop.NPtr;
            Module1.nll(nPtr, newLoopPtr);
            GC.KeepAlive((object)this);
        }

        public unsafe void SetMode(int m)
        {
            // The mode is passed through unchecked.
            Module1.nlk(RootNPtr, m);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Not owner parameter.
        /// </summary>
        /// <param name="matr">MbMatrix</param>
        public unsafe void Transform(MbMatrix matr)
        {
            global::MpGraph* nPtr = RootNPtr;
            // The matrix is borrowed. A null argument fails before the native call.
            global::MbMatrix* matrPtr = ((MbMatrix)matr).NPtr;
            Module1.nju(nPtr, matrPtr);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Not owner parameter.
        /// </summary>
        /// <param name="to">MbVector</param>
        public unsafe void Move(MbVector to)
        {
            global::MpGraph* nPtr = RootNPtr;
            // The vector is borrowed. A null argument fails before the native call.
            global::MbVector* toPtr = ((MbVector)to).NPtr;
            Module1.njt(nPtr, toPtr);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Not owner parameter.
        /// </summary>
        /// <param name="pnt">pnt - rotaion point.</param>
        /// <param name="angle">angle - angle of rotation. Angle measured in counterclockwise.</param>
        public unsafe void Rotate(MbCartPoint pnt, MbDirection angle)
        {
            global::MpGraph* nPtr = RootNPtr;
            // The point and direction are borrowed. Either being null fails before the native
            // call.
            global::MbCartPoint* pntPtr = pnt.NPtr;
            global::MbDirection* anglePtr = angle.NPtr;
            Module1.njs(nPtr, pntPtr, anglePtr);
            GC.KeepAlive((object)this);
        }
    }
}
