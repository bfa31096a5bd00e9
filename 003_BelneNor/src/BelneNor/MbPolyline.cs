/*
 * Subclass of MbPolyCurve whose two constructors pass either an MbRefItemPtr or a raw MbRefItem
 * pointer straight to the base.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbPolyline : MbPolyCurve
    {
        public MbPolyline(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbPolyline(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
