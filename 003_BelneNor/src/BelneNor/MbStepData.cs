/*
 * Wraps a native MbStepData held in MPtr, with typed accessors for that pointer and a teardown
 * that destroys the native object. DestroyNativeObject runs the native destructor first and then
 * releases the memory through the native delete, skipping both when the pointer is null.
 * ReplaceNPtr turns a raw pointer into an IntPtr and hands it, together with the ownership and
 * delete flags, to the base replacement logic. Dispose forwards its flag to the base, and on the
 * disposing path it makes that call inside a finally block.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// Step data
    /// </summary>
    public partial class MbStepData : WrappedObject
    {
        public MbStepData(IntPtr ptr, bool autodelete) : base( ptr, autodelete ) {}
        public MbStepData(IntPtr ptr) : base( ptr) {}
        protected override unsafe void DestroyNativeObject()
        {
            global::MbStepData* ptr = (global::MbStepData*)MPtr.ToPointer();
            if (ptr != null)
            {
                // The destructor must run before delete, because it works on memory that delete
                // then frees.
                global::Module1.__dtor(ptr);
                global::Module1.delete(ptr, 48);
            }
                        // Keeps this wrapper reachable until the native teardown has returned.
                        GC.KeepAlive(this);
        }
        /// <summary>
        /// NPtr and NRef are identical views of MPtr cast to the native type; neither checks for
        /// null.
        /// </summary>
        internal unsafe global::MbStepData* NPtr { get { return (global::MbStepData*)MPtr.ToPointer(); } }
        internal unsafe global::MbStepData* NRef { get { return (global::MbStepData*)MPtr.ToPointer(); } }
        internal override IntPtr SysIntPtr { get { return MPtr; } }
        internal unsafe void ReplaceNPtr(global::MbStepData* ptr, bool isPointerOwner, bool needDeleteExistingObj)
        {
            System.IntPtr newPtr = new System.IntPtr(ptr); base.ReplaceNPtr(newPtr, isPointerOwner, needDeleteExistingObj);
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            if (disposing)
            {
                try { }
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
