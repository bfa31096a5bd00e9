/*
 * Wraps a native MbPolygon3DSolid that WrappedObject stores as an IntPtr, giving internal callers
 * typed NPtr and NRef views of the same address. DestroyNativeObject performs the native teardown.
 * Construction, pointer replacement and disposal are forwarded unchanged to WrappedObject.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbPolygon3DSolid : WrappedObject
    {
        public MbPolygon3DSolid(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MbPolygon3DSolid(IntPtr ptr)
            : base(ptr)
        {
        }

        protected unsafe override void DestroyNativeObject()
        {
            // A zero MPtr becomes null, so an empty wrapper frees nothing.
            global::MbPolygon3DSolid* ptr = (global::MbPolygon3DSolid*)((MPtr == IntPtr.Zero) ? null : MPtr.ToPointer());
            if (ptr != null)
            {
                // Module1.olb is called on the object first, while it is still allocated, and only
                // then does Module1.delete release it.
                Module1.olb(ptr);
                Module1.delete(ptr, 16UL);
            }
            // Holds this wrapper alive until both native calls have returned.
            GC.KeepAlive(this);
        }

        internal unsafe global::MbPolygon3DSolid* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbPolygon3DSolid*)mptr.ToPointer();
            }
        }

        internal unsafe global::MbPolygon3DSolid* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbPolygon3DSolid*)mptr.ToPointer();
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
        /// Wraps the typed pointer in an IntPtr; whether the old object is deleted depends on
        /// needDeleteExistingObj in the base.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbPolygon3DSolid* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
