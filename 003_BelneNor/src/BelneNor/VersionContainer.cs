/*
 * Wraps a native VersionContainer whose address WrappedObject stores as an IntPtr, exposing it to
 * internal callers as a typed pointer through NPtr and NRef. Construction, pointer replacement and
 * disposal all pass straight to WrappedObject. No native teardown is declared in this class.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class VersionContainer : WrappedObject
    {
        public VersionContainer(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public VersionContainer(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Both views read the same base address, so they are interchangeable; a zero MPtr yields
        /// null.
        /// </summary>
        internal unsafe global::VersionContainer* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::VersionContainer*)mptr.ToPointer();
            }
        }

        internal unsafe global::VersionContainer* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (global::VersionContainer*)mptr.ToPointer();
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
        /// Converts the typed pointer to an IntPtr before the base decides about ownership and
        /// deletion.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::VersionContainer* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
