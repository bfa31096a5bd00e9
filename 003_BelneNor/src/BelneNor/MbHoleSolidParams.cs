/*
 * Sealed wrapper that exposes the native MbHoleSolidParams pointer, internally as NPtr and NRef
 * and publicly as MPtr.
 */
using System;

namespace BelneNor
{
    public sealed partial class MbHoleSolidParams : HoleSolidParamsWrapperBase
    {
        internal unsafe MbHoleSolidParams(global::MbHoleSolidParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbHoleSolidParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbHoleSolidParams* NRef { get { return RootNPtr; } }
        /// <summary>
        /// Setting MPtr borrows the address without deleting the current object; reading it gives
        /// IntPtr.Zero for an empty wrapper.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbHoleSolidParams*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
