/*
 * Wraps a native MbAnnotationEdgeVestige through MbBaseVestige, adding only typed views of the
 * stored address and a typed pointer replacement. Construction and disposal pass unchanged to the
 * base. No teardown override is declared here, so native cleanup is whatever the base chain does.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbAnnotationEdgeVestige : MbBaseVestige
    {
        public MbAnnotationEdgeVestige(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public MbAnnotationEdgeVestige(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// NPtr and NRef read the same MPtr and return identical pointers; a zero address gives
        /// null.
        /// </summary>
        internal unsafe global::MbAnnotationEdgeVestige* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbAnnotationEdgeVestige*)mptr.ToPointer();
            }
        }

        internal unsafe global::MbAnnotationEdgeVestige* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::MbAnnotationEdgeVestige*)mptr.ToPointer();
            }
        }

        internal unsafe override IntPtr SysIntPtr
        {
            get
            {
                return base.MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbAnnotationEdgeVestige* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // The call goes through WrappedObject's IntPtr overload, which handles ownership and
            // deletion of the old object.
            IntPtr ptr2 = new IntPtr(ptr);
            ((WrappedObject)this).ReplaceNPtr(ptr2, isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches forward the same flag, so disposal is exactly the base's.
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
