/*
 * Wraps a native cdet_query_result as a cdet_query subclass, using the address kept in the
 * inherited MPtr. DestroyNativeObject runs the native destructor and then frees 16 bytes at that
 * address. NPtr and NRef reinterpret the address as the native result type, and Dispose forwards
 * to the base class with no cleanup of its own.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public class cdet_query_result : cdet_query
    {
        public cdet_query_result(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
        {
        }
            
        public cdet_query_result(IntPtr ptr) : base(ptr)
        {

        }

        #region Destructor

        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::cdet_query_result*      nativePtr     = (global::cdet_query_result*) MPtr.ToPointer();
                if (null != nativePtr)
                {
                    // The destructor runs first because delete releases the memory it works on; a
                    // null address skips both calls.
                    Module1.DestructCdetQueryResult(nativePtr);
                    Module1.delete(nativePtr, 16ul);
                }
            }
            GC.KeepAlive(this);
        }

        #endregion Constructor/Destructor/Dispose

        /// <summary> Standard Dispose method</summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // The empty try places base.Dispose in finally, which a thread abort cannot interrupt
            // on .NET Framework.
            if (true == disposing)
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
      #region Data members
      internal unsafe global::cdet_query_result*        NPtr
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::cdet_query_result*) nativePointer.ToPointer();
        }
      }
      internal unsafe global::cdet_query_result*        NRef
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::cdet_query_result*) nativePointer.ToPointer();
        }
      }
      
        internal override        nint              SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }


      internal unsafe            void              ReplaceNPtr(global::cdet_query_result* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
          // The cast on the next line routes the call to WrappedObject's nint overload rather than
          // the typed pointer overloads on this class and cdet_query.
          nint                      @new         = new IntPtr(ptr);
          ((WrappedObject)this).ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
        }
        #endregion Data members
    }
}
