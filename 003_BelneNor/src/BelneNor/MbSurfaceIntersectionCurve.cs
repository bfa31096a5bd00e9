/*
 * Subclass of MbCurve3D with no members of its own besides two constructors that pass either
 * pointer form straight to the base.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbSurfaceIntersectionCurve : MbCurve3D
    {
        public MbSurfaceIntersectionCurve(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbSurfaceIntersectionCurve(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
