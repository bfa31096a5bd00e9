/*
 * Wraps a native contour on a surface as an MbCurve3D and is the base of MbContourOnPlane. Its
 * constructors only forward the pointer, and Dispose forwards the disposing flag to the base
 * without freeing anything itself.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// 3D curve on surface.
    /// </summary>
    public class MbContourOnSurface : MbCurve3D
    {
        public MbContourOnSurface(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        public unsafe MbContourOnSurface(global::MbRefItem* ptr) : 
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
