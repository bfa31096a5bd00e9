/*
 * Wraps a native cdet_collided_faces object as a subclass of cdet_query, in the same
 * WrappedObject-based shape as the other wrappers here. It has pointer-forwarding constructors,
 * NPtr and NRef views of MPtr, a typed ReplaceNPtr, and a Dispose that hands its flag to the base.
 * Its own native cleanup lives in DestroyNativeObject.
 */
using BelneNor;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class cdet_collided_faces : cdet_query
    {
        public cdet_collided_faces(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public cdet_collided_faces(IntPtr ptr) : base(ptr)
        {
        }

        /// <summary>
        /// Leaves native memory alone when MPtr is zero. Otherwise Module1.wdq runs on the object
        /// before it is passed with the count 48 to Module1.delete, and KeepAlive keeps the wrapper
        /// reachable through both calls.
        /// </summary>
        protected unsafe override void DestroyNativeObject()
        {
            global::cdet_collided_faces* ptr = (global::cdet_collided_faces*)MPtr.ToPointer();
            if (ptr != null)
            {
                Module1.wdq(ptr);
                Module1.delete(ptr, 48uL);
            }
            GC.KeepAlive(this);
        }

        internal unsafe global::cdet_collided_faces* NPtr
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::cdet_collided_faces*)ptr.ToPointer();
            }
        }

        internal unsafe global::cdet_collided_faces* NRef
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::cdet_collided_faces*)ptr.ToPointer();
            }
        }

        internal override IntPtr SysIntPtr => MPtr;

        internal unsafe void ReplaceNPtr(global::cdet_collided_faces* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
