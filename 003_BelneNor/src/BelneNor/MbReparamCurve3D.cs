/*
 * The MbCurve3D counterpart of MbReparamCurve; its two constructors forward either pointer form to
 * the base without further work.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbReparamCurve3D : MbCurve3D
    {
        public MbReparamCurve3D(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbReparamCurve3D(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
