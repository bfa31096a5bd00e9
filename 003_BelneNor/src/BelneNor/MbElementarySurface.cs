/*
 * Wraps a native elementary surface as an MbSurface and is the base of MbPlane. The constructors
 * forward the pointer to the base, and Dispose has no work of its own beyond calling the base with
 * the same flag.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// Elementary surface.
    /// </summary>
    public class MbElementarySurface : MbSurface
    {
        public MbElementarySurface(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        public unsafe MbElementarySurface(global::MbRefItem* ptr) : 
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
