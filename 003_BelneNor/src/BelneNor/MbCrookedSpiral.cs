/*
 * Spiral subclass adding no state: each constructor forwards its MbRefItemPtr or raw MbRefItem
 * pointer to MbSpiral.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbCrookedSpiral : MbSpiral
    {
        public MbCrookedSpiral(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbCrookedSpiral(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
