/*
 * Wraps a native MbJointBendUtils held by WrappedObject as an nint and adds typed pointer access
 * and a nested construction-method enum. Its destroy step guards against a null pointer and makes
 * two native calls in a fixed order; construction, replacement and Dispose defer to the base.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public class MbJointBendUtils : WrappedObject
    {
        public MbJointBendUtils(nint ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        protected override unsafe void DestroyNativeObject()
        {
            // For a non-null pointer, map runs before delete gets the pointer with the count 32,
            // so map never receives a pointer that delete has already taken; a null pointer skips
            // both calls.
            var ptr = (global::MbJointBendUtils*)MPtr.ToPointer();
            if (ptr != null)
            {
                Module1.map(ptr);
                Module1.delete(ptr, 32uL);
            }

            GC.KeepAlive(this);
        }

        internal unsafe global::MbJointBendUtils* NPtr
        {
            get
            {
                return (global::MbJointBendUtils*)MPtr.ToPointer();
            }
        }

        internal unsafe global::MbJointBendUtils* NRef
        {
            get
            {
                return (global::MbJointBendUtils*)MPtr.ToPointer();
            }
        }

        internal override nint SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }

        internal unsafe void ReplaceNPtr(global::MbJointBendUtils* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Wraps the typed pointer in an IntPtr and forwards both flags unchanged.
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        /// <summary>
        /// Both branches forward the disposing value to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Values are fixed explicitly at 0, 1 and 2, so reordering the members does not change the
        /// integer behind each one.
        /// </summary>
        public enum MbeConstructionMethod : int
        {
            cmToEnd = 0,

            cmByWidth = 1,

            cmByManyEdges = 2
        }
    }
}
