/*
 * Holds a native sheet-metal parameter block through the WrappedObject base. NPtr and NRef both
 * return the stored MPtr cast to the native type, SysIntPtr returns it untyped, and
 * DestroyNativeObject runs the native destroy routine and then frees the storage.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary> Parameters for amendment of sheet. </summary>
    public partial class MbSheetMetalValues : WrappedObject
    {
        public MbSheetMetalValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : 
                base(ptr, autodelete)
        {
        }
        public MbSheetMetalValues(System.IntPtr ptr) : 
                base(ptr)
        {
        }

        /// DestroyNativeObject()
        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::MbSheetMetalValues* tempThis = (global::MbSheetMetalValues*)this.MPtr.ToPointer();
                // An empty wrapper with a null address skips both native calls, so destroying it
                // does nothing.
                if (tempThis != null)
                {
                    // The destroy routine must run before delete, because the object cannot be
                    // touched once its storage has been freed.
                    Module1.DestroySheetMetalValues(tempThis);
                    Module1.@delete(tempThis, (ulong)152);
                }
                
                // Keeps the wrapper reachable until both native calls finish.
                System.GC.KeepAlive(this);
            }
        }
    
        internal unsafe global::MbSheetMetalValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbSheetMetalValues*)this.MPtr.ToPointer();
                }
            }
        }

        internal unsafe global::MbSheetMetalValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbSheetMetalValues*)this.MPtr.ToPointer();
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
        
        /// <summary>
        /// Stores the new typed address as an IntPtr in the base; the ownership and delete flags
        /// are passed through unchanged.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbSheetMetalValues* /* RPC_IN_Opt*/ ptr, [MarshalAs(UnmanagedType.U1)]  bool isPointerOwner,  [MarshalAs(UnmanagedType.U1)]  bool needDeleteExistingObj)
        {
            System.IntPtr newPtr__ = new System.IntPtr(ptr);
            base.ReplaceNPtr(
                newPtr__,
                isPointerOwner,
                needDeleteExistingObj);
        }
 
        /// <summary>
        /// Whether disposing or finalizing, the base receives the same flag; on the disposing path
        /// the call is made in a finally block.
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
