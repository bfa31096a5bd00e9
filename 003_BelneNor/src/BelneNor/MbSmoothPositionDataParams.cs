/*
 * Views an MbSmoothPhantomParams pointer as a native MbSmoothPositionDataParams.
 */
using System;

namespace BelneNor
{
    public partial class MbSmoothPositionDataParams : MbSmoothPhantomParams
    {
        internal unsafe MbSmoothPositionDataParams(global::MbSmoothPhantomParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// The cast is unchecked, so the wrapper must only be built over an
        /// MbSmoothPositionDataParams object.
        /// </summary>
        internal unsafe global::MbSmoothPositionDataParams* NPtr { get { return (global::MbSmoothPositionDataParams*)RootNPtr; } }
        internal unsafe global::MbSmoothPositionDataParams* NRef { get { return (global::MbSmoothPositionDataParams*)RootNPtr; } }
        /// <summary>
        /// MPtr stores the address as the base pointer type.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbSmoothPhantomParams*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
