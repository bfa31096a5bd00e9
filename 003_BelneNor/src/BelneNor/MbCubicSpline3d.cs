/*
 * Derives from MbPolyCurve3D; its two constructors accept either pointer form and pass it straight
 * to the base class.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbCubicSpline3D : MbPolyCurve3D
    {
        public MbCubicSpline3D(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbCubicSpline3D(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
