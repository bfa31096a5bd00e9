/*
 * Wraps a native MbRect held by WrappedObject as an nint and adds degeneracy checks and value
 * comparison, all computed by native calls on the stored pointer. The two comparison operators
 * deal with null operands in managed code and only call native code when both sides exist. Its
 * destroy step uses lud rather than Module1.delete.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public class MbRect : WrappedObject
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsDegenerateX()
        {
            // The X check comes from tfw, while IsDegenerateY below uses tfv; neither checks the
            // pointer for null.
            var returnValue = Module1.tfw((global::MbRect*)MPtr.ToPointer());
            GC.KeepAlive(this);
            return returnValue;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsDegenerateY()
        {
            var returnValue = Module1.tfv((global::MbRect*)MPtr.ToPointer());
            GC.KeepAlive(this);
            return returnValue;
        }

        public MbRect(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MbRect(nint ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Equality is decided natively on the two rectangles, not by reference. When either
        /// operand is null the operands are compared by reference.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool operator ==(MbRect rect, MbRect other)
        {
            // Cases: both null gives true, exactly one null gives false, and only two non-null
            // wrappers reach tft.
            if (ReferenceEquals(rect, null) || ReferenceEquals(other, null))
                return ReferenceEquals(rect, other);
            return Module1.tft((global::MbRect*)rect.MPtr.ToPointer(), (global::MbRect*)other.MPtr.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool operator !=(MbRect rect, MbRect other)
        {
            // Mirrors == on nulls: exactly one null gives true and both null gives false.
            if (ReferenceEquals(rect, null) || ReferenceEquals(other, null))
                return !ReferenceEquals(rect, other);
            // Uses its own native routine tfs rather than negating the result of ==.
            return Module1.tfs((global::MbRect*)rect.MPtr.ToPointer(), (global::MbRect*)other.MPtr.ToPointer());
        }

        protected override unsafe void DestroyNativeObject()
        {
            // lud receives the untyped pointer with no size argument and no null check here.
            Module1.lud(MPtr.ToPointer());
            GC.KeepAlive(this);
        }

        internal unsafe global::MbRect* NPtr
        {
            get
            {
                return (global::MbRect*)MPtr.ToPointer();
            }
        }

        internal unsafe global::MbRect* NRef
        {
            get
            {
                return (global::MbRect*)MPtr.ToPointer();
            }
        }

        internal override nint SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbRect* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
