/*
 * Wraps a native MbMapViewInfo that WrappedObject stores as an IntPtr. Typed NPtr and NRef views
 * let internal code reach the object, and DestroyNativeObject tears it down with two Module1
 * calls. Disposal itself is forwarded unchanged to WrappedObject.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbMapViewInfo : WrappedObject
    {
        public MbMapViewInfo(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MbMapViewInfo(IntPtr ptr)
            : base(ptr)
        {
        }

        protected unsafe override void DestroyNativeObject()
        {
            // A zero MPtr maps to null, so an empty wrapper skips teardown entirely.
            global::MbMapViewInfo* ptr = (global::MbMapViewInfo*)((MPtr == IntPtr.Zero) ? null : MPtr.ToPointer());
            if (ptr != null)
            {
                // Module1.olc runs first, while the object is still allocated, and Module1.delete
                // then releases it, so the two calls cannot be swapped.
                Module1.olc(ptr);
                Module1.delete(ptr, 120UL);
            }
            // Keeps this wrapper reachable until teardown has returned.
            GC.KeepAlive(this);
        }

        internal unsafe global::MbMapViewInfo* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbMapViewInfo*)mptr.ToPointer();
            }
        }

        internal unsafe global::MbMapViewInfo* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbMapViewInfo*)mptr.ToPointer();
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
        /// This only converts the pointer; ownership and deletion are decided by the base.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbMapViewInfo* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
