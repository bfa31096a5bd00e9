/*
 * Derives from MbGrid, forwarding either an MbRefItemPtr or a raw native MbRefItem pointer to the
 * base constructor, and passing both disposal paths straight to MbGrid.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public class MbFloatGrid : MbGrid
    {
        public MbFloatGrid(MbRefItemPtr ptr) : base(ptr)
        {
        }

        public unsafe MbFloatGrid(global::MbRefItem* ptr)
            : base(ptr)
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (!disposing)
            {
                base.Dispose(false);
            }
            else
            {
                base.Dispose(true);
            }
        }
    }
}
