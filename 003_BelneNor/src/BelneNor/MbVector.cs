/*
 * Wraps a native MbVector through WrappedObject, which keeps the address in MPtr. The typed NPtr
 * and NRef views and ReplaceNPtr convert between that IntPtr and the native pointer type.
 * DestroyNativeObject overrides the base release step with a single call to Module1.lue on the raw
 * address.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// Вектор
    public partial class MbVector : WrappedObject
    {
        public MbVector(IntPtr ptr, [MarshalAs(UnmanagedType.U1)]bool autodelete) : base(ptr, autodelete) {}
        /// <summary>
        /// Lets internal code pass an address held as a 64-bit integer; it becomes an IntPtr before
        /// it reaches the base.
        /// </summary>
        internal MbVector(long ptr, bool autodelete) : base(new IntPtr(ptr), autodelete) {}

        public MbVector(IntPtr ptr)
            : base(ptr) { }

        unsafe override protected void DestroyNativeObject()
        {
            Module1.lue(MPtr.ToPointer());
            GC.KeepAlive(this);
        }

        unsafe internal global::MbVector* NPtr { get { return (global::MbVector*)MPtr.ToPointer(); } }

        unsafe internal global::MbVector* NRef { get { return (global::MbVector*)MPtr.ToPointer(); } }

        internal override IntPtr SysIntPtr { get { return MPtr; } }

        unsafe internal void ReplaceNPtr(global::MbVector* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
            [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Casts through void* because the base overload takes an IntPtr.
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
                    // base.Dispose sits in finally so it runs even if the try block throws.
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
