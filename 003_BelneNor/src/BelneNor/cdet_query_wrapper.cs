/*
 * Wraps a native query that carries a callback function pointer. The internal constructor asks
 * native code to build the query around the given pointer and marks the result as owned, so
 * disposing the wrapper destroys it. DestroyNativeObject calls the destructor through the
 * cdet_query base type and then frees 8 bytes at the address. NPtr and NRef reinterpret the
 * inherited MPtr as the wrapper type.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public class cdet_query_wrapper : cdet_query
    {
        
        internal unsafe cdet_query_wrapper(IntPtr callback) : this(new IntPtr(Module1.NewQueryWrapper(callback.ToPointer())), true) { } // a new owned native query around the dispatch callback
        /// <summary>
        /// Protected, so outside code gets instances only through the internal callback constructor
        /// or a subclass.
        /// </summary>
        protected cdet_query_wrapper(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
        {
        }

        #region Destructor

        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::cdet_query_wrapper*      nativePtr     = (global::cdet_query_wrapper*) MPtr.ToPointer();
                if (null != nativePtr)
                {
                    // The native destructor is reached through the base query type; a null address
                    // skips both destruction and delete.
                    global::cdet_query* nptr = (global::cdet_query*)nativePtr;
                    Module1.DestructCdetQuery(nptr);
                    Module1.delete(nativePtr, 8ul);
                }
            }
            GC.KeepAlive(this);
        }

        #endregion Constructor/Destructor/Dispose

        /// <summary> Standard Dispose method</summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // base.Dispose runs inside finally behind an empty try, which a thread abort cannot
            // interrupt on .NET Framework.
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
      internal unsafe global::cdet_query_wrapper*        NPtr
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::cdet_query_wrapper*) nativePointer.ToPointer();
        }
      }
      internal unsafe global::cdet_query_wrapper*        NRef
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::cdet_query_wrapper*) nativePointer.ToPointer();
        }
      }
      
        internal override        nint              SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }


      internal unsafe            void              ReplaceNPtr(global::cdet_query_wrapper* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
          nint                      @new         = new IntPtr(ptr);
          ((WrappedObject)this).ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
        }
        #endregion Data members
    }
}
