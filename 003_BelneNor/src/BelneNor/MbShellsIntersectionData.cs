/*
 * Wraps a native MbShellsIntersectionData through WrappedObject, which keeps the address as MPtr;
 * NPtr and NRef both cast that same IntPtr. GetFaceNumbers passes the first flag and the native
 * storage of a SizeT_StdVector to Module1.mfa. DestroyNativeObject runs Module1.mfm and then
 * Module1.delete, but only when the pointer is not null.
 */
using System;
using System.Runtime.InteropServices;
using TelvoVel;

namespace BelneNor
{
    public class MbShellsIntersectionData : WrappedObject
    {
        public MbShellsIntersectionData(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
            : base(ptr, autodelete)
        {
        }

        /// <summary>
        /// This long overload converts the number to an IntPtr so that internal callers holding the
        /// address as a number reach the same constructor.
        /// </summary>
        internal MbShellsIntersectionData(long ptr, bool autodelete) : this(new IntPtr(ptr), autodelete) { }
        public MbShellsIntersectionData(IntPtr ptr)
            : base(ptr)
        {
        }

        public unsafe void GetFaceNumbers([MarshalAs(UnmanagedType.U1)] bool first, SizeT_StdVector numbers)
        {
            // If numbers is null, this throws NullReferenceException before Module1.mfa is
            // reached.
            Module1.mfa((global::MbShellsIntersectionData*)MPtr.ToPointer(), first, numbers.SizeT_StdVectorNRef());
            GC.KeepAlive(this);
        }

        private void ReleaseManagedResources()
        {
        }

        protected override unsafe void DestroyNativeObject()
        {
            global::MbShellsIntersectionData* ptr = (global::MbShellsIntersectionData*)MPtr.ToPointer();
            // A null MPtr skips both native calls, so destroying an empty wrapper does nothing
            // beyond KeepAlive.
            if (ptr != null)
            {
                // mfm is called while the object is still allocated, and delete comes last.
                Module1.mfm(ptr);
                Module1.delete(ptr, 96uL);
            }
            GC.KeepAlive(this);
        }

        internal unsafe global::MbShellsIntersectionData* NPtr => (global::MbShellsIntersectionData*)MPtr.ToPointer();

        internal unsafe global::MbShellsIntersectionData* NRef => (global::MbShellsIntersectionData*)MPtr.ToPointer();

        internal override IntPtr SysIntPtr => MPtr;

        internal unsafe void ReplaceNPtr(global::MbShellsIntersectionData* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Converts the typed pointer to an IntPtr and defers to WrappedObject's ReplaceNPtr
            // with the same two flags.
            base.ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseManagedResources();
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
