/*
 * Exposes the native MbSmoothPhantomParams held by SmoothPhantomParamsWrapperBase, and is itself
 * the base of MbSmoothPositionDataParams and MbSmoothSequenceParams.
 */
using System;

namespace BelneNor
{
    public class MbSmoothPhantomParams : SmoothPhantomParamsWrapperBase
    {
        internal unsafe global::MbSmoothPhantomParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbSmoothPhantomParams* NRef { get { return RootNPtr; } }
        /// <summary>
        /// The setter borrows the new address and does not free the old one.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbSmoothPhantomParams*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
        internal unsafe MbSmoothPhantomParams(global::MbSmoothPhantomParams* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
}
