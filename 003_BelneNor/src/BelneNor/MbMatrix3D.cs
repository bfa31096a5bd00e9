/*
 * Wraps a native 3D matrix using the address kept in the inherited MPtr. NPtr and NRef both
 * reinterpret that address as the native matrix type. DestroyNativeObject releases the matrix with
 * a single native call, and Dispose forwards to the base class with no cleanup of its own.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public partial class MbMatrix3D : WrappedObject
    {
        public MbMatrix3D(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
        {
        }
            
        public MbMatrix3D(IntPtr ptr) : base(ptr)
        {

        }

        #region Destructor

        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::MbMatrix3D*      nativePtr     = (global::MbMatrix3D*) MPtr.ToPointer();
                if (null != nativePtr)
                {
                    // One call releases the matrix. Unlike the wrappers that call delete, no
                    // separate free follows, and a null address skips it.
                    Module1.DestroyMatrix3D(nativePtr, 1u);
                }
            }
            GC.KeepAlive(this);
        }

        #endregion Constructor/Destructor/Dispose

        /// <summary> Standard Dispose method</summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // The empty try puts base.Dispose inside finally, which a thread abort cannot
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
      internal unsafe global::MbMatrix3D*        NPtr
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::MbMatrix3D*) nativePointer.ToPointer();
        }
      }
      internal unsafe global::MbMatrix3D*        NRef
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::MbMatrix3D*) nativePointer.ToPointer();
        }
      }
      
        internal override        nint              SysIntPtr
        {
            get
            {
                return MPtr;
            }
        }


      /// <summary>
      /// Installs a different native matrix; the base class uses the flags to decide ownership of
      /// the new one and whether the old one is deleted.
      /// </summary>
      internal unsafe            void              ReplaceNPtr(global::MbMatrix3D* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
          nint                      @new         = new IntPtr(ptr);
          base.ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
        }
        #endregion Data members
    }
}
