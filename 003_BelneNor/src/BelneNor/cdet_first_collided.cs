/*
 * Wraps a native cdet_first_collided query as a cdet_query subclass, using the address kept in the
 * inherited MPtr. DestroyNativeObject runs the native destructor and then frees 24 bytes at that
 * address. NPtr and NRef reinterpret the address as the native type, and Dispose adds no cleanup
 * of its own.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public class cdet_first_collided : cdet_query
    {
        public cdet_first_collided(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
        {
        }
            
        public cdet_first_collided(IntPtr ptr) : base(ptr)
        {

        }

        #region Destructor

        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::cdet_first_collided*      nativePtr     = (global::cdet_first_collided*) MPtr.ToPointer();
                if (null != nativePtr)
                {
                    // Destruction comes before delete because delete releases the memory the
                    // destructor works on; a null address skips both.
                    Module1.DestructFirstCollided(nativePtr);
                    Module1.delete(nativePtr, 24ul);
                }
            }
            GC.KeepAlive(this);
        }

        #endregion Constructor/Destructor/Dispose

        /// <summary> Standard Dispose method</summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // base.Dispose sits in finally behind an empty try, which a thread abort cannot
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
      internal unsafe global::cdet_first_collided*        NPtr
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::cdet_first_collided*) nativePointer.ToPointer();
        }
      }
      internal unsafe global::cdet_first_collided*        NRef
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::cdet_first_collided*) nativePointer.ToPointer();
        }
      }
      
        internal override        nint              SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }


      internal unsafe            void              ReplaceNPtr(global::cdet_first_collided* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
          // The cast on the next line sends the call to WrappedObject's nint overload instead of
          // the typed pointer overloads on this class and cdet_query.
          nint                      @new         = new IntPtr(ptr);
          ((WrappedObject)this).ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
        }
        #endregion Data members
    }
}
