/*
 * Polyline wrapper derived from MbPolyCurve3D. Each constructor hands its pointer to the base.
 * Dispose passes the disposing flag unchanged to the MbPolyCurve3D override, which forwards it in
 * turn to MbCurve3D.
 */
using System.Runtime.InteropServices;

namespace BelneNor {
	public partial class MbPolyline3D : MbPolyCurve3D {
        public MbPolyline3D(MbRefItemPtr ptr) : base(ptr) {}
        public unsafe MbPolyline3D(global::MbRefItem* ptr) : base(ptr) {}
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool disposing
            ) {
            if (disposing) {
                base.Dispose(true);
            } else {
                base.Dispose(false);
            }
        }
    }
}
