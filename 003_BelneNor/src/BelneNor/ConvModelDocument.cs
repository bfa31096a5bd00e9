/*
 * Exposes a native C3dModelDocument through the WrappedObject base, which holds the raw pointer as
 * MPtr; the typed accessors here only cast that value, and disposal is left entirely to the base.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class ConvModelDocument : WrappedObject
    {
        /// <summary>
        /// Wrapper for pointer on C3dModelDocument structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        /// <param name="autodelete">Take ownership for pointer</param>
        public ConvModelDocument(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        /// <summary>
        /// Wrapper for pointer on C3dModelDocument structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        public ConvModelDocument(nint ptr) : base(ptr)
        {
        }

        /// <returns>C3dModelDocument*</returns>
        internal unsafe C3dModelDocument* NPtr
        {
            get
            {
                var nPtr = MPtr;
                // NPtr and NRef both return this same cast of MPtr, so when the base holds a zero
                // pointer the result is a null C3dModelDocument*.
                return (C3dModelDocument*)nPtr;
            }
        }

        internal unsafe C3dModelDocument* NRef 
        { 
            get 
            {
                var nPtr = MPtr;
                return (C3dModelDocument*)nPtr;
            }
        }

        /// <returns>SystemPointer</returns>
        internal override nint SysIntPtr 
        { 
            get 
            {
                return MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(C3dModelDocument* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // This overload only converts the typed pointer to nint; the base uses the two flags
            // to decide whether the old object is deleted and who owns the new one.
            base.ReplaceNPtr((nint)ptr, isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches pass the received disposing flag to the base; the finally block means
            // the base call still runs even if the empty try is later given work that throws.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }
}
