/*
 * Wraps a native MbMatrix through WrappedObject, which keeps the address as MPtr; each member
 * converts MPtr back to a typed pointer for its Module1 calls. El and origin read from the native
 * matrix. DestroyNativeObject overrides the base release step, and ReplaceNPtr forwards a typed
 * pointer to the base's IntPtr overload.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbMatrix : WrappedObject
    {
        public MbMatrix(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool autodelete) : base(ptr, autodelete) {}

        public MbMatrix(IntPtr ptr)
            : base(ptr) { }

        unsafe public double El(uint i, uint j)
        {
            double sharpResult = default;
            // i and j reach native code unchecked, so their valid range is whatever rtn accepts.
            sharpResult = Module1.rtn((global::MbMatrix*)MPtr.ToPointer(), i, j);
            GC.KeepAlive(this);
            return sharpResult;
        }

        unsafe public MbCartPoint origin
        {
            get
            {
                MbCartPoint sharpResult = default;
                // A new MbCartPoint is built on every read around the pointer rsj returns, with
                // false as its second argument.
                sharpResult = new MbCartPoint(Module1.rsj((global::MbMatrix*)MPtr.ToPointer()), false);
                GC.KeepAlive(this);
                return sharpResult;
            }
        }

        unsafe override protected void DestroyNativeObject()
        {
            global::MbMatrix* native = ((global::MbMatrix*)MPtr.ToPointer());
            // A null address skips both native calls, so destroying an empty wrapper does no
            // native work.
            if (native != null)
            {
                Module1.luf(native);
                Module1.lug(native);
            }
            GC.KeepAlive(this);
        }

        unsafe internal global::MbMatrix* NPtr { get { return (global::MbMatrix*)MPtr.ToPointer(); } }

        unsafe internal global::MbMatrix* NRef { get { return (global::MbMatrix*)MPtr.ToPointer(); } }

        /// <summary>
        /// Reports the same address as MPtr.
        /// </summary>
        internal override IntPtr SysIntPtr { get { return MPtr; } }

        unsafe internal void ReplaceNPtr(global::MbMatrix* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
            [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // The typed pointer is cast through void* to IntPtr because the base overload takes an
            // IntPtr.
            base.ReplaceNPtr((IntPtr)(void*)(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [ HandleProcessCorruptedStateExceptions]
        override protected void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ( disposing )
            {
                try
                {
                }
                finally
                {
                    // Base release sits in finally so it happens even if the try block throws.
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
