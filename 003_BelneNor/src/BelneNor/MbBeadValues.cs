using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary> Parameters for bead creation. </summary>
    public partial class MbBeadValues : WrappedObject
    {
        /// <summary> Types of bead profiles. </summary>
        public enum MbeBeadType
        { 
            /// <summary> Round. .</summary>
            btRound,

            /// <summary> V-shaped. </summary>
            btVType,

            /// <summary> U-shaped. </summary>
            btUType,

            /// <summary> Half round. </summary>
            btHalfRound,

            /// <summary> Chosen by the kernel. </summary>
            bbAuto,

            /// <summary> Tetragonal. </summary>
            bbTetragonal,
        }

        /// <summary> Types of endings. </summary>
        public enum MbeBeadEndType
        { 
            /// <summary> The bead profile one-sidedly covers a sheet. </summary>
            betClosed,

            /// <summary> Bend profile is chopped at a predetermined distance. </summary>
            betChopped,
        }

        public MbBeadValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : 
                base(ptr, autodelete)
        {
        }
        public MbBeadValues(System.IntPtr ptr) : 
                base(ptr)
        {
        }

        /// DestroyNativeObject()
        protected override void DestroyNativeObject()
        {
            unsafe
            {
                // There is no null check here, unlike the corner values class, so a null pointer
                // goes straight to delete.
                global::MbBeadValues* tempThis = (global::MbBeadValues*)this.MPtr.ToPointer();
                // The sized delete must match the native object's size; the number has to change
                // whenever the native layout does.
                Module1.@delete(tempThis, (ulong)64);
                System.GC.KeepAlive(this);
            }
        }
    
        internal unsafe global::MbBeadValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbBeadValues*)this.MPtr.ToPointer();
                }
            }
        }

        internal unsafe global::MbBeadValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbBeadValues*)this.MPtr.ToPointer();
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
        /// Use needDeleteExistingObj only when this wrapper owns the current pointer; otherwise
        /// another owner's object would be freed.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbBeadValues* /* RPC_IN_Opt*/ ptr, [MarshalAs(UnmanagedType.U1)]  bool isPointerOwner,  [MarshalAs(UnmanagedType.U1)]  bool needDeleteExistingObj)
        {
            System.IntPtr newPtr__ = new System.IntPtr(ptr);
            base.ReplaceNPtr(
                newPtr__,
                isPointerOwner,
                needDeleteExistingObj);
        }
 
        /// <summary>
        /// Disposal is delegated to the base class in both the disposing and the finalizer paths.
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
