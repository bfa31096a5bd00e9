/*
 * Derives from MbCurve rather than MbCurve3D; its two constructors forward a wrapper or raw
 * MbRefItem pointer to that base.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbPointCurve : MbCurve
    {
        public MbPointCurve(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbPointCurve(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
