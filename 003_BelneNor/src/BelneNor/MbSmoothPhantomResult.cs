/*
 * Exposes the native MbSmoothPhantomResult held by SmoothPhantomResultWrapperBase;
 * MbSmoothSequenceResult derives from it.
 */
using System;

namespace BelneNor
{
    public class MbSmoothPhantomResult : SmoothPhantomResultWrapperBase
    {
        internal unsafe global::MbSmoothPhantomResult* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbSmoothPhantomResult* NRef { get { return RootNPtr; } }
        /// <summary>
        /// Setting MPtr calls ReplaceNPtr with isPointerOwner and needDeleteExistingObj both false.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbSmoothPhantomResult*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
        internal unsafe MbSmoothPhantomResult(global::MbSmoothPhantomResult* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
}
