/*
 * Wraps a native MbControlData whose address is held by WrappedObject as an nint. It can be built
 * with or without an explicit autodelete flag, and its destroy step makes two native calls in a
 * fixed order. Typed pointer access and pointer replacement go through the base class.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public partial class MbControlData : WrappedObject
    {
        public MbControlData(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        /// <summary>
        /// The one-argument form leaves the ownership choice to WrappedObject's one-argument
        /// constructor.
        /// </summary>
        public MbControlData(nint ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Both native calls are skipped for a null pointer. Otherwise luc runs first and delete
        /// gets the pointer with the count 96 afterwards, so luc is never handed a pointer that has
        /// already gone to delete.
        /// </summary>
        protected override unsafe void DestroyNativeObject()
        {
            var ptr = (global::MbControlData*)MPtr.ToPointer();
            if (ptr != null)
            {
                Module1.luc(ptr);
                Module1.delete(ptr, 96uL);
            }

            GC.KeepAlive(this);
        }

        internal unsafe global::MbControlData* NPtr
        {
            get
            {
                return (global::MbControlData*)MPtr.ToPointer();
            }
        }

        internal unsafe global::MbControlData* NRef
        {
            get
            {
                return (global::MbControlData*)MPtr.ToPointer();
            }
        }

        internal override nint SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbControlData* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Wraps the typed pointer in an IntPtr and passes both flags on unchanged.
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        /// <summary>
        /// Forwards the disposing value to the base in both branches.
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
