/*
 * Wraps a native MIProperties object in the WrappedObject pattern. The constructors forward the
 * raw pointer and the autodelete flag to the base, and NPtr and NRef cast the stored MPtr back to
 * the native type. ReplaceNPtr swaps the pointer through the inherited IntPtr overload, and
 * DestroyNativeObject frees the native memory.
 */
using BelneNor;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MIProperties : WrappedObject
    {
        public MIProperties(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public MIProperties(IntPtr ptr) : base(ptr)
        {
        }

        protected unsafe override void DestroyNativeObject()
        {
            IntPtr ptr = MPtr;
            // Uses the count 96 for this type, where MI3DProperties uses 168. GC.KeepAlive keeps
            // the wrapper reachable until delete returns.
            Module1.delete(ptr.ToPointer(), 96uL);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// NPtr and NRef return the same cast of MPtr; a zero MPtr yields a null pointer rather
        /// than an error.
        /// </summary>
        internal unsafe global::MIProperties* NPtr
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MIProperties*)ptr.ToPointer();
            }
        }

        internal unsafe global::MIProperties* NRef
        {
            get
            {
                IntPtr ptr = MPtr;
                return (global::MIProperties*)ptr.ToPointer();
            }
        }

        internal override IntPtr SysIntPtr => MPtr;

        internal unsafe void ReplaceNPtr(global::MIProperties* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
