/*
 * Gives typed access to a native MbSmoothSequenceParams held as an MbSmoothPhantomParams pointer.
 */
using System;

namespace BelneNor
{
    public partial class MbSmoothSequenceParams : MbSmoothPhantomParams
    {
        internal unsafe MbSmoothSequenceParams(global::MbSmoothPhantomParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// Because the cast has no check, the stored object must be an MbSmoothSequenceParams.
        /// </summary>
        internal unsafe global::MbSmoothSequenceParams* NPtr { get { return (global::MbSmoothSequenceParams*)RootNPtr; } }
        internal unsafe global::MbSmoothSequenceParams* NRef { get { return (global::MbSmoothSequenceParams*)RootNPtr; } }
        /// <summary>
        /// MPtr behaves like the base class's version and stores a borrowed base pointer.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbSmoothPhantomParams*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
