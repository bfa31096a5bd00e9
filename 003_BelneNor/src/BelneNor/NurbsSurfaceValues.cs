/*
 * Gives typed access to a pointer held by the WrappedObject base as the unmanaged
 * NurbsSurfaceValues struct. Construction passes the pointer and optional autodelete flag to the
 * base. NPtr, NRef and SysIntPtr all read the same MPtr, so swapping it through ReplaceNPtr
 * changes what every accessor returns.
 */
namespace BelneNor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class NurbsSurfaceValues : WrappedObject
    {
        public NurbsSurfaceValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public NurbsSurfaceValues(IntPtr ptr) : base(ptr)
        {
        }

        /// <summary>
        /// When the pointer is not null, Module1.nxt runs on it before Module1.delete frees it, so
        /// that order must stay; GC.KeepAlive stops this wrapper from being collected while those
        /// calls are still running.
        /// </summary>
        unsafe protected override void DestroyNativeObject()
        {
            global::NurbsSurfaceValues* nativePtr = (global::NurbsSurfaceValues*) MPtr.ToPointer();
            if (nativePtr != null)
            {
                Module1.nxt(nativePtr);
                Module1.delete(nativePtr, 0xc8L);
            }
            GC.KeepAlive(this);
        }

        internal unsafe global::NurbsSurfaceValues* NPtr
        {
            get
            {
                return (global::NurbsSurfaceValues*) MPtr.ToPointer();
            }
        }

        internal unsafe global::NurbsSurfaceValues* NRef
        {
            get
            {
                return (global::NurbsSurfaceValues*) MPtr.ToPointer();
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
        /// Boxes the typed pointer as an IntPtr and hands both flags to the base, which decides
        /// ownership and whether the current object is deleted.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::NurbsSurfaceValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }
    }
}
