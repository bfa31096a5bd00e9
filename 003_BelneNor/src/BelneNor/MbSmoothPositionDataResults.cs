/*
 * Exposes the native MbSmoothPositionDataResults that SmoothPositionDataResultsWrapperBase owns or
 * borrows.
 */
using System;

namespace BelneNor
{
    public partial class MbSmoothPositionDataResults : SmoothPositionDataResultsWrapperBase
    {
        internal unsafe MbSmoothPositionDataResults(global::MbSmoothPositionDataResults* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbSmoothPositionDataResults* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbSmoothPositionDataResults* NRef { get { return RootNPtr; } }
        /// <summary>
        /// Assigning MPtr swaps in a borrowed pointer without deleting the current object; reading
        /// it gives IntPtr.Zero when the wrapper is empty.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbSmoothPositionDataResults*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
