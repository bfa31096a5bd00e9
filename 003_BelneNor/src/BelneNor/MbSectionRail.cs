/*
 * Exposes the native MbSectionRail held by SectionRailWrapperBase; the internal constructor only
 * forwards the pointer and the ownership flag.
 */
using System;

namespace BelneNor
{
    public class MbSectionRail : SectionRailWrapperBase
    {
        internal unsafe global::MbSectionRail* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbSectionRail* NRef { get { return RootNPtr; } }
        /// <summary>
        /// Setting MPtr leaves ownership with the caller.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbSectionRail*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
        internal unsafe MbSectionRail(global::MbSectionRail* ptr, bool pointerOwner) : base(ptr, pointerOwner)
        {
        }
    }
}
