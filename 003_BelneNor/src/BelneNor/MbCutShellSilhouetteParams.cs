/*
 * Exposes a native MbCutShellSilhouetteParams held through the MbPrecision base; NPtr and NRef
 * reinterpret the base pointer as the derived type.
 */
using System;

namespace BelneNor
{
    public class MbCutShellSilhouetteParams : MbPrecision
    {
        internal unsafe MbCutShellSilhouetteParams(global::MbPrecision* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbCutShellSilhouetteParams* NPtr { get { return (global::MbCutShellSilhouetteParams*)RootNPtr; } }
        internal unsafe global::MbCutShellSilhouetteParams* NRef { get { return (global::MbCutShellSilhouetteParams*)RootNPtr; } }
        /// <summary>
        /// Setting MPtr passes the address to ReplaceNPtr with both flags false, and the getter
        /// returns the base pointer as an IntPtr.
        /// </summary>
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbPrecision*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
    }
}
