/*
 * Derives from MbPolyCurve3D and adds only two constructors, each handing the wrapper or raw item
 * pointer to the base.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbNurbs3D : MbPolyCurve3D
    {
        public MbNurbs3D(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbNurbs3D(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
