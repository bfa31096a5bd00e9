/*
 * Abstract owner of a raw MbRuledShellGapCalc pointer plus a flag saying whether this wrapper must
 * delete it. Deletion goes through DeleteMbRuledShellGapCalc only when the flag is set and the
 * pointer is non-null, and the pointer is cleared on every attempt. ReplaceNPtr and Dispose both
 * run through that single step, and derived classes such as MbRuledShellGapCalc read the pointer
 * through RootNPtr.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public abstract partial class RuledShellGapCalcBase : IDisposable
    {
        private unsafe global::MbRuledShellGapCalc* m_ptr;

        private bool m_pointerOwner;
        /// <summary>
        /// m_ptr is cleared even when the wrapper is not the owner, so after one call
        /// IsEmptyWrapper is true and a repeated call deletes nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbRuledShellGapCalc(m_ptr); m_ptr = null; }

        protected unsafe global::MbRuledShellGapCalc* RootNPtr
        {
            get
            {
                return m_ptr;
            }
        }

        protected unsafe global::MbRuledShellGapCalc* RootNRef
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

        /// <summary>
        /// Stores the pointer and ownership flag as given, with no null check.
        /// </summary>
        protected unsafe RuledShellGapCalcBase(global::MbRuledShellGapCalc* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
        {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public bool IsEmptyWrapper
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { unsafe { return m_ptr == null; } }
        }

        internal unsafe void ReplaceNPtr(global::MbRuledShellGapCalc* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
        {
            // Must run before the assignments below: TryDeleteNObj acts on the current m_ptr and
            // m_pointerOwner, so delaying it would delete the new object under the new flag.
            if (needDeleteExistingObj)
            {
                TryDeleteNObj();
            }

            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        /// <summary>
        /// Both branches make the same TryDeleteNObj call, so an owned object is deleted whether or
        /// not disposal was explicit.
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
        /// SuppressFinalize follows Dispose(true) so the runtime skips finalizing an already
        /// cleared instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
