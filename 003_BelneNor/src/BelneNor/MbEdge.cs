/*
 * Wraps a native topological edge as an MbTopologyItem and is the base of MbCurveEdge. Both
 * constructors only forward the pointer, and Dispose passes the disposing flag to the base, where
 * any release takes place.
 */
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;

namespace BelneNor
{
    /// <summary>
    /// Abstract 3D-mesh topologic item.
    /// </summary>
    public partial class MbEdge : MbTopologyItem
    {
        public MbEdge(MbRefItemPtr ptr) : 
                base(ptr)
        {
        }
        public unsafe MbEdge(global::MbRefItem* ptr) : 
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
