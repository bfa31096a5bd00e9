/*
 * Wraps a native 3D contour as an MbCurve3D; both constructors hand the pointer to the base class,
 * which holds it. Dispose has no cleanup of its own and passes the disposing flag on to the base.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// 3D contour.
    /// </summary>
    public class MbContour3D : MbCurve3D
    {
        public MbContour3D(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        public unsafe MbContour3D(global::MbRefItem* ptr) : 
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
