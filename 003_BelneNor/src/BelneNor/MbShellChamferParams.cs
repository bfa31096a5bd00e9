/*
 * Wraps a native MbShellChamferParams and can copy its curve-edge array into a managed list.
 */
using System;

namespace BelneNor
{
    public sealed partial class MbShellChamferParams : ChamferParamsWrapperBase
    {
        internal unsafe MbShellChamferParams(global::MbShellChamferParams* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbShellChamferParams* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbShellChamferParams* NRef { get { return RootNPtr; } }
        public unsafe IntPtr MPtr { set { ReplaceNPtr((global::MbShellChamferParams*)value.ToPointer(), false, false); } get { return new IntPtr(RootNPtr); } }
        /// <summary>
        /// Builds a new list on each call and wraps, as an MbCurveEdge, the pointer that
        /// CurveEdgeSPtrGet returns for each element; an empty native array gives an empty list.
        /// </summary>
        public unsafe System.Collections.Generic.ICollection<MbCurveEdge> GetCurves()
        {
            Native.LayoutRecord91* curves = Module1.GetChamferCurves(RootNPtr);
            System.Collections.Generic.ICollection<MbCurveEdge> result = new System.Collections.Generic.List<MbCurveEdge>();
            for (ulong index = 0ul; index < Module1.CurveEdgeArraySize(curves); index++)
            {
                result.Add(new MbCurveEdge((global::MbRefItem*)Module1.CurveEdgeSPtrGet(Module1.CurveEdgeArrayAt(curves, index))));
            }
            // Keeps this wrapper reachable until the native array is no longer being read.
            GC.KeepAlive(this);
            return result;
        }
    }
}
