/*
 * Another MbSpiral subclass with no state of its own; both constructors forward the item pointer
 * to the base.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbCurveSpiral : MbSpiral
    {
        public MbCurveSpiral(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbCurveSpiral(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
