/*
 * Wraps a native item as an MbTopItem from a managed or raw item pointer. Dispose passes its flag
 * to the base, and the disposing path runs that call inside a finally block so a thread abort
 * cannot interrupt it.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
    public partial class MbLoop : MbTopItem
    {
        public MbLoop(MbRefItemPtr ptr) : base( ptr ) {}
        public unsafe MbLoop(global::MbRefItem* ptr) : base( ptr ) {}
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
