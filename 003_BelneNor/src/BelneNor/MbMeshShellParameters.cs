/*
 * Wraps a native MbMeshShellParameters through the MbPrecision base, which stores it as a base
 * pointer.
 */
using System;

namespace BelneNor
{
    public class MbMeshShellParameters : MbPrecision
    {
        internal unsafe MbMeshShellParameters(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        /// <summary>
        /// The cast assumes the stored object really is an MbMeshShellParameters; nothing checks
        /// this.
        /// </summary>
        internal unsafe global::MbMeshShellParameters* NPtr { get { return (global::MbMeshShellParameters*)RootNPtr; } }
        internal unsafe global::MbMeshShellParameters* NRef { get { return (global::MbMeshShellParameters*)RootNPtr; } }
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbPrecision*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
