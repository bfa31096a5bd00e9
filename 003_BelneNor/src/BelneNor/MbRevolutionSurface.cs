/*
 * One of the MbSweptSurface subclasses shown; both constructors pass an MbRefItemPtr or raw
 * MbRefItem pointer straight to that base.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbRevolutionSurface : MbSweptSurface
    {
        public MbRevolutionSurface(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbRevolutionSurface(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
