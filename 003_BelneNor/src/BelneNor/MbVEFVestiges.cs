/*
 * Wraps a native MbVEFVestiges whose address WrappedObject keeps as an IntPtr;
 * GetVestigesTransData hands out instances through its Vestiges property. Typed NPtr and NRef
 * views and a typed ReplaceNPtr serve internal callers. Construction and disposal are forwarded
 * unchanged to WrappedObject.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbVEFVestiges : WrappedObject
    {
        public MbVEFVestiges(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MbVEFVestiges(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Both views reinterpret the same address and always agree; a zero MPtr gives null.
        /// </summary>
        internal unsafe global::MbVEFVestiges* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbVEFVestiges*)mptr.ToPointer();
            }
        }

        internal unsafe global::MbVEFVestiges* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbVEFVestiges*)mptr.ToPointer();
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
        /// Ownership and deletion of the old object are left to the base overload.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbVEFVestiges* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches forward the same flag to WrappedObject.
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
