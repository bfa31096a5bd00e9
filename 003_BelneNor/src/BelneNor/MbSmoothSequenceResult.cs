/*
 * Gives typed access to a native MbSmoothSequenceResult held as an MbSmoothPhantomResult pointer
 * by the base chain.
 */
using System;

namespace BelneNor
{
    public partial class MbSmoothSequenceResult : MbSmoothPhantomResult
    {
        internal unsafe MbSmoothSequenceResult(global::MbSmoothPhantomResult* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// The unchecked cast needs the stored object to be an MbSmoothSequenceResult.
        /// </summary>
        internal unsafe global::MbSmoothSequenceResult* NPtr { get { return (global::MbSmoothSequenceResult*)RootNPtr; } }
        internal unsafe global::MbSmoothSequenceResult* NRef { get { return (global::MbSmoothSequenceResult*)RootNPtr; } }
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbSmoothPhantomResult*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
