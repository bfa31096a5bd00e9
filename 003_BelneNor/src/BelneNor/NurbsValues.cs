/*
 * Gives typed access to the pointer held by WrappedObject as the unmanaged NurbsValues struct.
 * Construction passes the pointer and optional autodelete flag to the base. NPtr, NRef and
 * SysIntPtr all return the same MPtr, so replacing it through ReplaceNPtr redirects every accessor
 * at once.
 */
namespace BelneNor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class NurbsValues : WrappedObject
    {
        public NurbsValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public NurbsValues(IntPtr ptr) : base(ptr)
        {
        }

        /// <summary>
        /// A null pointer skips both calls; otherwise Module1.nyy must run before Module1.delete
        /// frees the memory, and GC.KeepAlive keeps the wrapper alive until both have returned.
        /// </summary>
        unsafe protected override void DestroyNativeObject()
        {
            global::NurbsValues* nativePtr = (global::NurbsValues*) MPtr.ToPointer();
            if (nativePtr != null)
            {
                Module1.nyy(nativePtr);
                Module1.delete(nativePtr, 0xc0L);
            }
            GC.KeepAlive(this);
        }

        internal unsafe global::NurbsValues* NPtr
        {
            get
            {
                return (global::NurbsValues*) MPtr.ToPointer();
            }
        }

        internal unsafe global::NurbsValues* NRef
        {
            get
            {
                return (global::NurbsValues*) MPtr.ToPointer();
            }
        }

        internal override IntPtr SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        /// <summary>
        /// Wraps the typed pointer in an IntPtr and lets the base apply the ownership and
        /// delete-existing flags.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::NurbsValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }
    }
}
