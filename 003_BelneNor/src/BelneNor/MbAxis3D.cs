using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// 3D axis
    /// </summary>
    public class MbAxis3D : WrappedObject
    {
        /// <summary>
        ///     <para>
        ///     Global X-axis of the rectangle coordinate system of the 3D space. Is not bound to the current interpretation.</para>
        ///   </summary>

        public static readonly MbAxis3D xAxis = new MbAxis3D(Module1.Axis3D_xAxis(), false);

        /// <summary>
        ///     <para>
        ///     Global Y-axis of the rectangle coordinate system of the 3D space. Is not bound to the current interpretation.</para>
        ///   </summary>

        public static readonly MbAxis3D yAxis = new MbAxis3D(Module1.Axis3D_yAxis(), false);

        /// <summary>
        ///     <para>
        ///     Global Z-axis of the rectangle coordinate system of the 3D space. Is not bound to the current interpretation.</para>
        ///   </summary>

        public static readonly MbAxis3D zAxis = new MbAxis3D(Module1.Axis3D_zAxis(), false);

        /// <summary>
        /// With autodelete set, the wrapper frees the native axis through DestroyNativeObject when
        /// it is disposed.
        /// </summary>
        public MbAxis3D(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : 
                base(ptr, autodelete)
        {
        }
        public MbAxis3D(System.IntPtr ptr) : 
                base(ptr)
        {
        }

        /// DestroyNativeObject()
        protected override void DestroyNativeObject()
        {
            unsafe
            {
                // This runs only for an owned pointer; the kernel's own delete routine is used
                // instead of a raw delete.
                global::MbAxis3D* tempThis = (global::MbAxis3D*)this.MPtr.ToPointer();
                Module1.DeleteAxis3D(tempThis);
                // Keeps the wrapper reachable until the native delete has returned, so the
                // finalizer cannot run during the call.
                System.GC.KeepAlive(this);
            }
        }
    
        internal unsafe global::MbAxis3D* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbAxis3D*)this.MPtr.ToPointer();
                }
            }
        }

        internal unsafe global::MbAxis3D* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbAxis3D*)this.MPtr.ToPointer();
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
        /// With needDeleteExistingObj set, the old native object is freed before the new pointer is
        /// stored; otherwise the old pointer is simply dropped.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbAxis3D* /* RPC_IN_Opt*/ ptr, [MarshalAs(UnmanagedType.U1)]  bool isPointerOwner,  [MarshalAs(UnmanagedType.U1)]  bool needDeleteExistingObj)
        {
            System.IntPtr newPtr__ = new System.IntPtr(ptr);
            base.ReplaceNPtr(
                newPtr__,
                isPointerOwner,
                needDeleteExistingObj);
        }
 
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]  bool disposing)
        {
            // Both branches end in the base Dispose; the empty try with a finally only ensures the
            // base call always runs.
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
