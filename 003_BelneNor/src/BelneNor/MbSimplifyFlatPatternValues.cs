/*
 * Holds native flat-pattern simplification parameters through the WrappedObject base, which keeps
 * the address in MPtr. NPtr and NRef return the same address typed for native calls, and SysIntPtr
 * returns it untyped. On release, DestroyNativeObject destroys the object and then frees its
 * storage, skipping both steps when the address is null.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary> Parameters for the flat pattern simplification operation. </summary>
    public  class MbSimplifyFlatPatternValues : WrappedObject
    {
        public MbSimplifyFlatPatternValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : 
                base(ptr, autodelete)
        {
        }
        public MbSimplifyFlatPatternValues(System.IntPtr ptr) : 
                base(ptr)
        {
        }

        /// DestroyNativeObject()
        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::MbSimplifyFlatPatternValues* tempThis = (global::MbSimplifyFlatPatternValues*)this.MPtr.ToPointer();
                // A null address means there is no native object, so neither the destroy routine
                // nor delete is called.
                if (tempThis != null)
                {
                    // The native destroy routine runs first and delete second, since the object
                    // must still exist while it is being destroyed.
                    Module1.DestroySimplifyFlatPatternValues(tempThis);
                    Module1.@delete(tempThis, (ulong)32);
                }
                
                // Prevents collection of this wrapper until the native calls above have returned.
                System.GC.KeepAlive(this);
            }
        }
    
        internal unsafe global::MbSimplifyFlatPatternValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbSimplifyFlatPatternValues*)this.MPtr.ToPointer();
                }
            }
        }

        internal unsafe global::MbSimplifyFlatPatternValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbSimplifyFlatPatternValues*)this.MPtr.ToPointer();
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
        
        internal unsafe void ReplaceNPtr(global::MbSimplifyFlatPatternValues* /* RPC_IN_Opt*/ ptr, [MarshalAs(UnmanagedType.U1)]  bool isPointerOwner,  [MarshalAs(UnmanagedType.U1)]  bool needDeleteExistingObj)
        {
            System.IntPtr newPtr__ = new System.IntPtr(ptr);
            // Converts the typed pointer to an IntPtr for the base; isPointerOwner and
            // needDeleteExistingObj are passed through as given.
            base.ReplaceNPtr(
                newPtr__,
                isPointerOwner,
                needDeleteExistingObj);
        }
 
        /// <summary>
        /// The disposing path calls the base in a finally block after an empty try, and the
        /// finalizer path calls it directly; in both cases the flag is unchanged.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]  bool disposing)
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
