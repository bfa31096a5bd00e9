/*
 * Gives typed access to a native MbNurbsSurfacesShellParams held as an MbPrecision pointer by the
 * base wrapper.
 */
using System;

namespace BelneNor
{
    public class MbNurbsSurfacesShellParams : MbPrecision
    {
        internal unsafe MbNurbsSurfacesShellParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbNurbsSurfacesShellParams* NPtr { get { return (global::MbNurbsSurfacesShellParams*)RootNPtr; } }
        internal unsafe global::MbNurbsSurfacesShellParams* NRef { get { return (global::MbNurbsSurfacesShellParams*)RootNPtr; } }
        /// <summary>
        /// MPtr converts both ways between IntPtr and the base pointer, and passes false for both
        /// ReplaceNPtr flags.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbPrecision*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
