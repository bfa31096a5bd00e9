/*
 * Typed view over the MbRuledShellGapCalc pointer kept by RuledShellGapCalcBase, which also
 * handles ownership and deletion. It adds an MPtr property that reads the pointer as an nint and
 * can swap in a different one.
 */
namespace BelneNor
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;

    public class MbRuledShellGapCalc : RuledShellGapCalcBase
    {
        internal unsafe MbRuledShellGapCalc(global::MbRuledShellGapCalc* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbRuledShellGapCalc* NPtr
        {
            get
            {
                // NPtr and NRef both return the base's RootNPtr unchanged.
                return RootNPtr;
            }
        }

        internal unsafe global::MbRuledShellGapCalc* NRef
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
                // A null native pointer comes back as a zero nint.
                return new IntPtr(RootNPtr);
            }

            set
            {
                // Stores the new pointer as not owned without deleting the current one, so a later
                // Dispose deletes neither the old object nor the new one.
                ReplaceNPtr((global::MbRuledShellGapCalc*)((IntPtr)value).ToPointer(), false, false);
            }
        }
    }
}
