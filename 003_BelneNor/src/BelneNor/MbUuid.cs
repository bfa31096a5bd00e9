/*
 * Wraps a native MbUuid held by WrappedObject as an nint and adds typed pointer access. The class
 * and its DestroyNativeObject and Dispose overrides are sealed, so the release step cannot be
 * changed by a subclass.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public sealed class MbUuid : WrappedObject
    {
        public MbUuid(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        /// <summary>
        /// The one-argument form leaves the ownership choice to WrappedObject's one-argument
        /// constructor.
        /// </summary>
        public MbUuid(nint ptr)
            : base(ptr)
        {
        }

        protected sealed override unsafe void DestroyNativeObject()
        {
            // Passes the pointer and the count 20 straight to Module1.delete, with no null check
            // beforehand.
            Module1.delete(MPtr.ToPointer(), 20uL);
            GC.KeepAlive(this);
        }

        internal unsafe global::MbUuid* NPtr
        {
            get
            {
                return (global::MbUuid*)MPtr.ToPointer();
            }
        }

        internal unsafe global::MbUuid* NRef
        {
            get
            {
                return (global::MbUuid*)MPtr.ToPointer();
            }
        }

        internal override nint SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbUuid* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Wraps the typed pointer in an IntPtr and forwards both flags unchanged.
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        /// <summary>
        /// Both branches forward the disposing value to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
