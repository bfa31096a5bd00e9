/*
 * Gives typed access to the pointer stored by WrappedObject, cast to the unmanaged
 * NurbsBlockValues struct. NPtr and NRef cast the same MPtr, and SysIntPtr returns it unchanged,
 * so all three always point at one object.
 */
namespace BelneNor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class NurbsBlockValues : WrappedObject
    {
        public NurbsBlockValues(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : base(ptr, autodelete)
        {
        }

        public NurbsBlockValues(IntPtr ptr) : base(ptr)
        {
        }

        /// <summary>
        /// Unlike the other value wrappers, hands MPtr straight to Module1.delete with no cleanup
        /// call or null test beforehand; GC.KeepAlive then holds this wrapper reachable until that
        /// call returns.
        /// </summary>
        unsafe protected override void DestroyNativeObject()
        {
            Module1.delete(MPtr.ToPointer(), 0x60L);
            GC.KeepAlive(this);
        }

        internal unsafe global::NurbsBlockValues* NPtr
        {
            get
            {
                return (global::NurbsBlockValues*) MPtr.ToPointer();
            }
        }

        internal unsafe global::NurbsBlockValues* NRef
        {
            get
            {
                return (global::NurbsBlockValues*) MPtr.ToPointer();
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
        /// Converts the typed pointer to an IntPtr and lets the base apply the ownership and
        /// delete-existing flags.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::NurbsBlockValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }
    }
}
