/*
 * Extends MbPlaneItem with only constructors, which pass a reference item pointer to the base, and
 * a Dispose override that leaves all release work to the base class.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// Замкнутая или разомкнутая ломаная
    public class MbMultiline : MbPlaneItem
    {
        public MbMultiline(MbRefItemPtr ptr)
            : base(ptr) { }

                                      public unsafe MbMultiline(global::MbRefItem* ptr)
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
                    // Both branches end in base.Dispose; in the disposing branch it sits in
                    // finally so it runs even if the try block throws.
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
