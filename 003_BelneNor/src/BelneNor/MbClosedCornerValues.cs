using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary> Parameters for "Close Corner" operation. </summary>
    public partial class MbClosedCornerValues : WrappedObject
    {
        /// <summary>
        ///  One of the three ways of creating a close corner.
        /// </summary>
        public enum MbeCloseCornerWay
        {
            /// <summary> Corner is closed to overlaps of edges of two bend lines. One corner tip is left free. " Closing " corner of one bend lines looks like this: "]D" or D]. </summary>
            ccRip,

            /// <summary> Corners are closed to overlaps of edges. They do not overlap each other ("].[") Turn direction is determined with the second parameter of closing angle. </summary>
            ccOverlap,

            /// <summary> Closing corners have ribbed surface ("]I["). For each ribbed surface, parameter values are set independently. </summary>
            ccTight,

            /// <summary> The corner is not closed. </summary>
            e3CCW_NotClosed,

            /// <summary> The corner is extended to the body. </summary>
            ccwExtendToBody,

            /// <summary> The corner is added to the angle. </summary>
            ccwAddToAngleDraw,

            /// <summary> The corner is closed by an ellipse. </summary>
            ccwEllipse,
        }

        /// <summary> One of the three ways of defining point of origin from which height is measured. </summary>
        public enum MbeCloseBendsCirclePos
        {
            /// <summary>To the point lying on the edge of one of the bends.</summary>
            cpBend,

            /// <summary>To the extension of one of the bend faces.</summary>
            cpAngle,

            /// <summary>To the point lying in a space.</summary>
            cpPoint,

            /// <summary>The sheet-metal features' (012) fixed position.</summary>
            e3CBCP_tewWindow,

            /// <summary>Outside the bends.</summary>
            bcpOutside,
        }

        /// <summary> One of the four ways of overlap formatting. </summary>
        public enum MbeCloseBendsWay
        {
            /// <summary>Is not folded..</summary>
            cbNone,

            /// <summary>On the line passing through the base points of closing edges.</summary>
            cbChord,

            /// <summary>On the line passing through the edges of close corner bends.</summary>
            cbEdge,

            /// <summary>On the line passing through the edges of close corner bends. This line has the shape of an arc of a circle centered at a specified point.</summary>
            cbCircle,

            /// <summary>The same points are kept.</summary>
            e3CBW_KeepSamePoints,

            /// <summary>The points of the contour are calculated again.</summary>
            e3CBW_RecalcContourPoints,

            /// <summary>On the body.</summary>
            cbwOnBody,

            /// <summary>On an ellipse sector.</summary>
            cbwEllipseSector,
        }

        public MbClosedCornerValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete) : 
                base(ptr, autodelete)
        {
        }
        public MbClosedCornerValues(System.IntPtr ptr) : 
                base(ptr)
        {
        }

        /// DestroyNativeObject()
        protected override void DestroyNativeObject()
        {
            unsafe
            {
                global::MbClosedCornerValues* tempThis = (global::MbClosedCornerValues*)this.MPtr.ToPointer();
                // A null pointer is skipped, so a wrapper left empty by ReplaceNPtr can be
                // destroyed without a native call.
                if (tempThis != null)
                {
                    // The native contents are destroyed first and the storage is freed afterwards;
                    // doing it the other way round would touch freed memory.
                    Module1.DestroyClosedCornerValues(tempThis);
                    // The size passed here must match the native object's size.
                    Module1.@delete(tempThis, (ulong)96);
                }
                
                System.GC.KeepAlive(this);
            }
        }
    
        internal unsafe global::MbClosedCornerValues* NPtr
        {
            get
            {
                unsafe
                {
                    return (global::MbClosedCornerValues*)this.MPtr.ToPointer();
                }
            }
        }

        internal unsafe global::MbClosedCornerValues* NRef
        {
            get
            {
                unsafe
                {
                    return (global::MbClosedCornerValues*)this.MPtr.ToPointer();
                }
            }
        }

        internal override System.IntPtr SysIntPtr
        {
            get
            {
                return this.MPtr;
            }
        }
        
        /// <summary>
        /// The pointer is turned into an IntPtr and the base class does the ownership bookkeeping.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbClosedCornerValues* /* RPC_IN_Opt*/ ptr, [MarshalAs(UnmanagedType.U1)]  bool isPointerOwner,  [MarshalAs(UnmanagedType.U1)]  bool needDeleteExistingObj)
        {
            System.IntPtr newPtr__ = new System.IntPtr(ptr);
            base.ReplaceNPtr(
                newPtr__,
                isPointerOwner,
                needDeleteExistingObj);
        }
 
        /// <summary>
        /// The base Dispose is always reached, whether the object is disposed explicitly or
        /// finalized.
        /// </summary>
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
