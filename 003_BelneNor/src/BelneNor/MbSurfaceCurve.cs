/*
 * Base of MbSilhouetteCurve; derives from MbCurve3D and adds only two constructors forwarding the
 * item pointer upward.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbSurfaceCurve : MbCurve3D
    {
        public MbSurfaceCurve(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbSurfaceCurve(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
