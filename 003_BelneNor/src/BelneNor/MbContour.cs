/*
 * An MbCurve subclass that adds only constructors, which forward a pointer to the base, and a
 * Dispose override that hands release to the base class.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// Контур
    public partial class MbContour : MbCurve
    {
        public MbContour(MbRefItemPtr ptr)
            : base(ptr) { }

                                      public unsafe MbContour(global::MbRefItem* ptr)
                : base(ptr) { }

        [ HandleProcessCorruptedStateExceptions]
        override protected void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ( disposing )
            {
                try
                {
                }
                finally
                {
                    // base.Dispose sits in finally so it runs even if the try block throws; both
                    // branches end in the same base call.
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
