/*
 * Wraps a native MbJalousieParamCalculator held by WrappedObject as an nint and adds typed pointer
 * access. Construction, pointer replacement and Dispose defer to the base; the class supplies only
 * the casts and its DestroyNativeObject override.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public class MbJalousieParamCalculator : WrappedObject
    {
        public MbJalousieParamCalculator(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        protected override unsafe void DestroyNativeObject()
        {
            // Passes the pointer and the count 48 straight to Module1.delete, with no null check
            // beforehand.
            Module1.delete(MPtr.ToPointer(), 48uL);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// NPtr and NRef are identical casts of MPtr.
        /// </summary>
        internal unsafe global::MbJalousieParamCalculator* NPtr
        {
            get
            {
                return (global::MbJalousieParamCalculator*)MPtr.ToPointer();
            }
        }

        internal unsafe global::MbJalousieParamCalculator* NRef
        {
            get
            {
                return (global::MbJalousieParamCalculator*)MPtr.ToPointer();
            }
        }

        internal override nint SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbJalousieParamCalculator* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Wraps the typed pointer in an IntPtr and forwards both flags unchanged.
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        /// <summary>
        /// Both branches forward the disposing value to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
