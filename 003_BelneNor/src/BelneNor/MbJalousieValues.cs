/*
 * Holds a native jalousie parameter block through the WrappedObject base, which keeps the address
 * in MPtr. NPtr and NRef both return that one address typed for native calls, SysIntPtr returns it
 * untyped, and DestroyNativeObject frees it.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary> Parameters for jalousie creation. </summary>
    public partial class MbJalousieValues : WrappedObject
    {
        public MbJalousieValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : 
                base(ptr, autodelete)
        {
        }
        public MbJalousieValues(System.IntPtr ptr) : 
                base(ptr)
        {
        }

        /// DestroyNativeObject()
        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::MbJalousieValues* tempThis = (global::MbJalousieValues*)this.MPtr.ToPointer();
                // The block is freed directly by the module's delete routine; no separate destroy
                // routine runs first and the address is not checked for null here.
                Module1.@delete(tempThis, (ulong)40);
                // Keeps this wrapper reachable until the delete has returned.
                System.GC.KeepAlive(this);
            }
        }
    
        internal unsafe global::MbJalousieValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbJalousieValues*)this.MPtr.ToPointer();
                }
            }
        }

        internal unsafe global::MbJalousieValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbJalousieValues*)this.MPtr.ToPointer();
                }
            }
        }

        internal override System.IntPtr SysIntPtr
        {
            get
            {
                return this.MPtr;
            }
        }
        
        internal unsafe void ReplaceNPtr(global::MbJalousieValues* /* RPC_IN_Opt*/ ptr, [MarshalAs(UnmanagedType.U1)]  bool isPointerOwner,  [MarshalAs(UnmanagedType.U1)]  bool needDeleteExistingObj)
        {
            System.IntPtr newPtr__ = new System.IntPtr(ptr);
            // Converts the typed native pointer to an IntPtr so the base can store it; both flags
            // are passed through unchanged.
            base.ReplaceNPtr(
                newPtr__,
                isPointerOwner,
                needDeleteExistingObj);
        }
 
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]  bool disposing)
        {
            // Both branches call the base with the same flag; on the disposing path the base call
            // sits in a finally block, so it runs once the empty try completes.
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
