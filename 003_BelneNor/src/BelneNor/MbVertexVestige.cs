/*
 * Wraps a native MbVertexVestige object as an MbBaseVestige subclass and adds no native cleanup of
 * its own. The constructors hand the pointer and the autodelete flag to the base. NPtr and NRef
 * expose MPtr as the native vertex type, and Dispose forwards its flag to the base.
 */
using BelneNor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbVertexVestige : MbBaseVestige
    {
        public MbVertexVestige(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public MbVertexVestige(IntPtr ptr) : base(ptr)
        {
        }

        internal unsafe global::MbVertexVestige* NPtr
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MbVertexVestige*)ptr.ToPointer();
            }
        }

        internal unsafe global::MbVertexVestige* NRef
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MbVertexVestige*)ptr.ToPointer();
            }
        }

        internal override IntPtr SysIntPtr => MPtr;

        /// <summary>
        /// Converts the typed pointer to an IntPtr and passes isPointerOwner and
        /// needDeleteExistingObj unchanged to the inherited IntPtr overload. This overload adds no
        /// checks of its own.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbVertexVestige* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
