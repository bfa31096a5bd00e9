/*
 * Keeps a raw MbSpatialOffsetCurveParams pointer together with an ownership flag in an abstract
 * base, and exposes it through a concrete wrapper. The base deletes the native object only when it
 * owns a non-null pointer, but clears the pointer every time it tries, so IsEmptyWrapper reports
 * true after Dispose. ReplaceNPtr lets the caller decide whether the current object is deleted
 * before the new pointer and flag are stored. The derived class adds typed access, an nint MPtr
 * property and one native query.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public abstract partial class NativeObjectBase : IDisposable
    {
        private unsafe global::MbSpatialOffsetCurveParams* m_ptr;

        private bool m_pointerOwner;
        /// <summary>
        /// m_ptr is cleared even when nothing is deleted: with the flag false the native object is
        /// left alone, yet the wrapper still ends up empty, and a second call finds null and does
        /// nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbSpatialOffsetCurveParams(m_ptr); m_ptr = null; }

        protected unsafe global::MbSpatialOffsetCurveParams* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::MbSpatialOffsetCurveParams* RootNRef
        {
            get
            {
                return m_ptr;
            }
        }

        internal bool IsPointerOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_pointerOwner;
            }
        }

        protected unsafe NativeObjectBase(global::MbSpatialOffsetCurveParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        /// <summary>
        /// Becomes true once TryDeleteNObj has run or a null pointer has been stored.
        /// </summary>
        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        internal unsafe void ReplaceNPtr(global::MbSpatialOffsetCurveParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Deletion has to come before the two assignments: TryDeleteNObj reads m_ptr and
            // m_pointerOwner, so running it afterwards would delete the new object under the new
            // flag instead of the old one.
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }

            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Both branches make the same TryDeleteNObj call, so a finalizer-driven dispose also
        /// deletes an owned object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                TryDeleteNObj();
            }
            else
            {
                TryDeleteNObj();
            }
        }

        /// <summary>
        /// SuppressFinalize follows Dispose(true) so the runtime skips finalizing an instance that
        /// has already been cleared.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class MbSpatialOffsetCurveParams : NativeObjectBase
    {
        internal unsafe MbSpatialOffsetCurveParams(global::MbSpatialOffsetCurveParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbSpatialOffsetCurveParams* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        internal unsafe global::MbSpatialOffsetCurveParams* NRef
        {
            get
            {
                return RootNPtr;
            }
        }

        public unsafe nint MPtr
        {
            get
            {
                return new IntPtr(RootNPtr);
            }

            set
            {
                // Takes the new pointer as not owned and keeps the current one, so Dispose will
                // not delete the object set here.
                ReplaceNPtr((global::MbSpatialOffsetCurveParams*)((IntPtr)value).ToPointer(), false, false);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool BySurfaceNormal()
        {
            // Returns lwy's result for the stored pointer unchanged.
            var returnValue = Module1.lwy(RootNPtr);
            GC.KeepAlive(this);
            return returnValue;
        }
    }
}
