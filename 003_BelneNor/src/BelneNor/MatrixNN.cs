/*
 * Wraps a native MatrixNN that WrappedObject stores as an IntPtr, with typed NPtr and NRef views
 * of the same address for internal callers. Native teardown lives in the DestroyNativeObject
 * override. Construction, pointer replacement and disposal are forwarded unchanged to
 * WrappedObject.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MatrixNN : WrappedObject
    {
        public MatrixNN(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MatrixNN(IntPtr ptr)
            : base(ptr)
        {
        }

        protected unsafe override void DestroyNativeObject()
        {
            // A zero MPtr becomes a null pointer, so an empty wrapper skips both native calls and
            // frees nothing.
            global::MatrixNN* ptr = (global::MatrixNN*)((MPtr == IntPtr.Zero) ? null : MPtr.ToPointer());
            if (ptr != null)
            {
                // Module1.ong is called while the object is still allocated, and Module1.delete
                // comes afterwards; swapping them would hand a released pointer to ong.
                Module1.ong(ptr);
                Module1.delete(ptr, 16UL);
            }
            // Keeps this wrapper reachable until both native calls have returned.
            GC.KeepAlive(this);
        }

        internal unsafe global::MatrixNN* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MatrixNN*)mptr.ToPointer();
            }
        }

        internal unsafe global::MatrixNN* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MatrixNN*)mptr.ToPointer();
            }
        }

        internal unsafe override IntPtr SysIntPtr
        {
            get
            {
                return base.MPtr;
            }
        }

        /// <summary>
        /// This only converts the pointer; the base decides whether the old object is deleted.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MatrixNN* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (!disposing)
            {
                base.Dispose(false);
            }
            else
            {
                base.Dispose(true);
            }
        }
    }
}
