/*
 * Wraps a native plane as an MbElementarySurface. Its constructors only hand the pointer to the
 * base class, and Dispose forwards the disposing flag, so any native release happens in the base
 * chain.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// Plane.
    /// </summary>
    public partial class MbPlane : MbElementarySurface
    {
        public MbPlane(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        public unsafe MbPlane(global::MbRefItem* ptr) : 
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
