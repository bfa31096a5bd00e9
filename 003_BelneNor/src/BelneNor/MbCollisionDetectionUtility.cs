/*
 * Wraps a native collision-detection object using the address kept in the inherited MPtr. NPtr and
 * NRef both reinterpret that address as the native type. DestroyNativeObject runs the native
 * destructor before freeing the storage. Dispose adds no cleanup of its own and forwards to the
 * base class.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
// classes
using BelneNor;
using TelvoVel;

#pragma warning disable 1591

namespace BelneNor
{
    public partial class MbCollisionDetectionUtility : WrappedObject
    {
        public MbCollisionDetectionUtility(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
        {
        }
            
        public MbCollisionDetectionUtility(IntPtr ptr) : base(ptr)
        {

        }

        #region Destructor

        protected override void DestroyNativeObject()
        {
            unsafe
            {
                CdCollisionDetection*      nativePtr     = (CdCollisionDetection*) MPtr.ToPointer();
                if (null != nativePtr)
                {
                    // The destructor must run before delete, which releases the memory it works
                    // on; a null address skips both calls.
                    Module1.DestructCollisionDetection(nativePtr);
                    Module1.delete(nativePtr, 8ul);
                }
            }
            // Keeps this wrapper reachable until the native calls above have returned.
            GC.KeepAlive(this);
        }

        #endregion Constructor/Destructor/Dispose

        /// <summary> Standard Dispose method</summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (true == disposing)
            {
                // The try is empty so that base.Dispose runs inside finally, which a thread abort
                // cannot interrupt on .NET Framework.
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
      internal unsafe CdCollisionDetection*        NPtr
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (CdCollisionDetection*) nativePointer.ToPointer();
        }
      }
      internal unsafe CdCollisionDetection*        NRef
      {
        get
        {
            IntPtr nativePointer    = MPtr;
            return (CdCollisionDetection*) nativePointer.ToPointer();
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
      /// Installs a different native object; the base class uses the two flags to decide ownership
      /// of the new one and whether the old one is deleted.
      /// </summary>
      internal unsafe            void              ReplaceNPtr(CdCollisionDetection* ptr, [MarshalAs(UnmanagedType.U1)]bool isPointerOwner, [MarshalAs(UnmanagedType.U1)]bool needDeleteExistingObj)
        {
          nint                      @new         = new IntPtr(ptr);
          base.ReplaceNPtr(@new,isPointerOwner,needDeleteExistingObj);
        }
        #endregion Data members
    }
}
