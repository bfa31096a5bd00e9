/*
 * Derives from MbSurfaceCurve, not directly from MbCurve3D; both constructors pass the item
 * pointer up that chain unchanged.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbSilhouetteCurve : MbSurfaceCurve
    {
        public MbSilhouetteCurve(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbSilhouetteCurve(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
