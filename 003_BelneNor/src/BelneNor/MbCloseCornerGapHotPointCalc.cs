/*
 * Wraps a native MbCloseCornerGapHotPointCalc whose address WrappedObject keeps as an nint, and
 * adds a typed pointer view of it. Construction, pointer replacement and Dispose all defer to
 * WrappedObject; this class supplies only the casts and the DestroyNativeObject override.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public class MbCloseCornerGapHotPointCalc : WrappedObject
    {
        public MbCloseCornerGapHotPointCalc(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        protected override unsafe void DestroyNativeObject()
        {
            // Passes the pointer and the count 40 straight to Module1.delete; unlike MbControlData
            // there is no null check first.
            Module1.delete(MPtr.ToPointer(), 40uL);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// NPtr and NRef are the same cast of MPtr, and neither checks for null.
        /// </summary>
        internal unsafe global::MbCloseCornerGapHotPointCalc* NPtr
        {
            get
            {
                return (global::MbCloseCornerGapHotPointCalc*)MPtr.ToPointer();
            }
        }

        internal unsafe global::MbCloseCornerGapHotPointCalc* NRef
        {
            get
            {
                return (global::MbCloseCornerGapHotPointCalc*)MPtr.ToPointer();
            }
        }

        internal override nint SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbCloseCornerGapHotPointCalc* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Wraps the typed pointer in an IntPtr and hands both flags to
            // WrappedObject.ReplaceNPtr unchanged.
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        /// <summary>
        /// Forwards the same disposing value to the base in both branches.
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
