/*
 * Wraps a native curve-based edge as an MbEdge, either around an existing item or around one the
 * kernel builds from an intersection curve.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// 3D-mesh edge based on curve.
    /// </summary>
    public partial class MbCurveEdge : MbEdge
    {
        public MbCurveEdge(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        /// <summary>
        /// The kernel builds the edge from the curve and the sense flag, and the result is wrapped
        /// by the raw-pointer constructor; a null curve goes to the native call as a null pointer
        /// rather than throwing here.
        /// </summary>
        public unsafe MbCurveEdge(MbSurfaceIntersectionCurve curve, bool sense) : this((global::MbRefItem*)Module1.CreateCurveEdge(curve == null ? null : curve.RootNPtr, sense)) { }
        public unsafe MbCurveEdge(global::MbRefItem* ptr) : 
                base(ptr)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]  bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
