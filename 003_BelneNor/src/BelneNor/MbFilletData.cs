/*
 * Wraps a native MbFilletData stored through the MbPrecision base; NPtr and NRef cast the base
 * pointer to the derived type, so it must really point at one.
 */
using System;

namespace BelneNor
{
    public class MbFilletData : MbPrecision
    {
        internal unsafe MbFilletData(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbFilletData* NPtr { get { return (global::MbFilletData*)RootNPtr; } }
        internal unsafe global::MbFilletData* NRef { get { return (global::MbFilletData*)RootNPtr; } }
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbPrecision*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
