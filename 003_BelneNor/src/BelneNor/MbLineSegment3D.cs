/*
 * Wraps a native item as an MbCurve3D, built from either a managed or a raw item pointer. Dispose
 * forwards the flag unchanged to the base, and on the disposing path it places that call in a
 * finally block, so a thread abort cannot cut it off.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    public partial class MbLineSegment3D : MbCurve3D
    {
        public MbLineSegment3D(MbRefItemPtr ptr) : 
                base( ptr )
        { 
        }
        public unsafe MbLineSegment3D(global::MbRefItem* ptr) : 
                base( ptr )
        { 
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            if (disposing)
            {
                try { }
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
