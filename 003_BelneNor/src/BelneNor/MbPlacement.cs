/*
 * Wraps a native MbPlacement that WrappedObject stores as an IntPtr. SetOrigin and the origin
 * getter each call a Module1 function on the raw placement pointer and wrap the returned pointer
 * in a new MbCartPoint. DestroyNativeObject releases the native object through two Module1 calls.
 * Every native call is followed by GC.KeepAlive, so the wrapper cannot be collected while native
 * code still uses its address.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbPlacement : WrappedObject
    {
        public MbPlacement(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MbPlacement(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Each call builds a fresh MbCartPoint, with false as its second argument, around the
        /// pointer Module1.sox returns; nothing is cached.
        /// </summary>
        public unsafe MbCartPoint SetOrigin()
        {
            MbCartPoint result = new MbCartPoint(Module1.sox((global::MbPlacement*)((void*)this.MPtr)), false);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe MbCartPoint origin
        {
            get
            {
                // Like SetOrigin, each read builds a new MbCartPoint, here from Module1.sqf, so
                // two reads give two distinct wrapper objects.
                MbCartPoint result = new MbCartPoint(Module1.sqf((global::MbPlacement*)((void*)this.MPtr)), false);
                GC.KeepAlive(this);
                return result;
            }
        }

        protected unsafe override void DestroyNativeObject()
        {
            // A zero MPtr maps to null and skips teardown.
            global::MbPlacement* ptr = (global::MbPlacement*)((MPtr == IntPtr.Zero) ? null : MPtr.ToPointer());
            if (ptr != null)
            {
                // Module1.olo runs before Module1.oln on the same pointer, and this class issues
                // no Module1.delete of its own.
                Module1.olo(ptr);
                Module1.oln(ptr);
            }
            GC.KeepAlive(this);
        }

        internal unsafe global::MbPlacement* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbPlacement*)mptr.ToPointer();
            }
        }

        internal unsafe global::MbPlacement* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbPlacement*)mptr.ToPointer();
            }
        }

        internal unsafe override IntPtr SysIntPtr
        {
            get
            {
                return base.MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbPlacement* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
