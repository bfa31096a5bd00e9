/*
 * Wraps a native 3D placement using the address kept in the inherited MPtr. The address can be
 * given as an IntPtr, a 64-bit integer or a typed native pointer. NPtr and NRef reinterpret it as
 * the native placement type, and DestroyNativeObject hands it to the native delete routine.
 * Dispose forwards to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace BelneNor
{
    public partial class MbPlacement3D : WrappedObject
    {
        public MbPlacement3D(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
        {
        }
            
        /// <summary>
        /// Accepts the address as a long and converts it to IntPtr.
        /// </summary>
        internal MbPlacement3D(long ptr, bool autodelete) : this(new IntPtr(ptr), autodelete) { }
        /// <summary>
        /// The owner flag becomes the base class's autodelete setting.
        /// </summary>
        internal unsafe MbPlacement3D(global::MbPlacement3D* ptr, bool owner) : this(new IntPtr(ptr), owner) { }
        public MbPlacement3D(IntPtr ptr) : base(ptr)
        {

        }

        #region Destructor

        protected override void DestroyNativeObject()
        {
            unsafe
            {
                var nativePtr = MPtr.ToPointer();
                // The address goes to DeletePlacement3D without a null check here, so the null
                // case is left to that routine.
                Module1.DeletePlacement3D(nativePtr);
            }
            GC.KeepAlive(this);
        }

        #endregion Constructor/Destructor/Dispose

        /// <summary> Standard Dispose method</summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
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
      internal unsafe global::MbPlacement3D*        NPtr
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::MbPlacement3D*) nativePointer.ToPointer();
        }
      }
      internal unsafe global::MbPlacement3D*        NRef
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (global::MbPlacement3D*) nativePointer.ToPointer();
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
      /// Installs a different native placement; the base class applies the two flags to the new
      /// pointer and the old one.
      /// </summary>
      internal unsafe            void              ReplaceNPtr(global::MbPlacement3D* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
          nint                      @new         = new IntPtr(ptr);
          base.ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
        }
        #endregion Data members
    }
}
