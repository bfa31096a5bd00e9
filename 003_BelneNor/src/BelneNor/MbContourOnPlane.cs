/*
 * Wraps a native contour lying on a plane, one level below MbContourOnSurface. Both constructors
 * pass the pointer straight to the base, and Dispose adds nothing beyond calling the base with the
 * same disposing flag.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// 3D curve on plane.
    /// </summary>
    public class MbContourOnPlane : MbContourOnSurface
    {
        public MbContourOnPlane(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        public unsafe MbContourOnPlane(global::MbRefItem* ptr) : 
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
