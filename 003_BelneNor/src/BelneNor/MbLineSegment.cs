/*
 * Wraps a native line segment as an MbCurve. Both constructors forward the pointer to the base,
 * and Dispose calls the base with the same disposing flag, with the disposing path placing that
 * call in a finally block.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// line segment.
    /// </summary>
    public partial class MbLineSegment : MbCurve
    {
        public MbLineSegment(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        public unsafe MbLineSegment(global::MbRefItem* ptr) : 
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
