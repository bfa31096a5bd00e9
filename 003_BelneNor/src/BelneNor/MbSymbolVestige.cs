/*
 * Wraps a native MbSymbolVestige object, deriving from MbBaseVestige rather than directly from
 * WrappedObject. It declares no DestroyNativeObject of its own, so release of the native object
 * comes from the inherited chain. The constructors forward the pointer and the autodelete flag to
 * the base, and NPtr and NRef give typed views of MPtr. ReplaceNPtr swaps the wrapped pointer
 * through the inherited IntPtr overload.
 */
using BelneNor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbSymbolVestige : MbBaseVestige
    {
        public MbSymbolVestige(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public MbSymbolVestige(IntPtr ptr) : base(ptr)
        {
        }

        internal unsafe global::MbSymbolVestige* NPtr
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MbSymbolVestige*)ptr.ToPointer();
            }
        }

        internal unsafe global::MbSymbolVestige* NRef
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MbSymbolVestige*)ptr.ToPointer();
            }
        }

        internal override IntPtr SysIntPtr => MPtr;

        internal unsafe void ReplaceNPtr(global::MbSymbolVestige* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        /// <summary>
        /// Both branches pass the flag through unchanged. base.Dispose(true) sits in a finally
        /// block, so on .NET Framework a thread abort is held back until that call finishes.
        /// </summary>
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
