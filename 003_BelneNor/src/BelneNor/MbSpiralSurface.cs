/*
 * Another MbSweptSurface subclass that adds no state; each constructor forwards its MbRefItemPtr
 * or raw MbRefItem pointer.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbSpiralSurface : MbSweptSurface
    {
        public MbSpiralSurface(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbSpiralSurface(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
