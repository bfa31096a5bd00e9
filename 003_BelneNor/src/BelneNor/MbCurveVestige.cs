/*
 * Wraps a native MbCurveVestige whose address WrappedObject stores as an IntPtr. It adds typed
 * NPtr and NRef views and a typed ReplaceNPtr for internal callers. Construction and disposal are
 * forwarded unchanged to WrappedObject, and no teardown override is declared here.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbCurveVestige : WrappedObject
    {
        public MbCurveVestige(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MbCurveVestige(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Both properties reinterpret the same base address, so they always agree; a zero MPtr
        /// yields null.
        /// </summary>
        internal unsafe global::MbCurveVestige* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbCurveVestige*)mptr.ToPointer();
            }
        }

        internal unsafe global::MbCurveVestige* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbCurveVestige*)mptr.ToPointer();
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
        /// Converts the typed pointer to an IntPtr and leaves ownership and deletion to the base
        /// overload.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbCurveVestige* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Either branch hands the same flag to WrappedObject.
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
