/*
 * Polycurve subclass of MbPolyCurve3D whose constructors do nothing but hand a wrapper or raw item
 * pointer upward.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbHermit3D : MbPolyCurve3D
    {
        public MbHermit3D(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbHermit3D(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
