/*
 * Derives from MbPolySurface rather than MbSurface directly; both constructors hand a wrapper or
 * raw pointer to that base.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbSplineSurface : MbPolySurface
    {
        public MbSplineSurface(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbSplineSurface(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
