/*
 * Declares three thin managed wrappers over native objects. MbSpaceCurves and MbSpacePoints derive
 * from MbRefItem and accept either an MbRefItemPtr or a raw native MbRefItem pointer.
 * RegularModelDocument derives from WrappedObject, which keeps the native address as an IntPtr,
 * and exposes that address to internal callers as a typed C3dModelDocument pointer. None of the
 * three adds behavior: construction and disposal are forwarded unchanged to the base.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbSpaceCurves : MbRefItem
    {
        /// <summary>
        /// op_Implicit turns the MbRefItemPtr into a raw pointer before the base constructor runs,
        /// so both constructors leave the base in the same state.
        /// </summary>
        public unsafe MbSpaceCurves(MbRefItemPtr ptr) : base(ptr.op_Implicit())
        {
        }

        public unsafe MbSpaceCurves(global::MbRefItem* ptr)
            : base(ptr)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches pass the same flag to the base, so disposal behaves exactly as in
            // MbRefItem.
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

    public class MbSpacePoints : MbRefItem
    {
        public unsafe MbSpacePoints(MbRefItemPtr ptr) : base(ptr.op_Implicit())
        {
        }

        public unsafe MbSpacePoints(global::MbRefItem* ptr)
            : base(ptr)
        {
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

    public class RegularModelDocument : WrappedObject
    {
        public RegularModelDocument(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        public RegularModelDocument(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// NPtr and NRef reinterpret the same base address, so they always return one and the same
        /// pointer; a zero MPtr yields null.
        /// </summary>
        internal unsafe C3dModelDocument* NPtr
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (C3dModelDocument*)mptr.ToPointer();
            }
        }

        internal unsafe C3dModelDocument* NRef
        {
            get
            {
                IntPtr mptr = base.MPtr;
                return (C3dModelDocument*)mptr.ToPointer();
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
        /// This only converts the typed pointer to an IntPtr; ownership and deletion of the old
        /// object are decided by WrappedObject.ReplaceNPtr.
        /// </summary>
        internal unsafe void ReplaceNPtr(C3dModelDocument* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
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
