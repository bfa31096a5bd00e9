/*
 * Wraps a native item as an MbRefItem, constructed from a managed or a raw item pointer. Dispose
 * adds no cleanup of its own: it forwards the flag to the base, and on the disposing path it makes
 * that call from a finally block so a thread abort cannot interrupt it.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// The class M3d_patch Bezier curve finite object
    /// </summary>
    public class MbPatchCurve : MbRefItem
    {
        public unsafe MbPatchCurve(MbRefItemPtr ptr) : 
                base( ptr )
        { 
        }
        public unsafe MbPatchCurve(global::MbRefItem* ptr) : 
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
