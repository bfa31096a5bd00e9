/*
 * MbCurve subclass with no state; each of its constructors hands the received item pointer to the
 * base unchanged.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbReparamCurve : MbCurve
    {
        public MbReparamCurve(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbReparamCurve(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
