/*
 * Derives from MbSweptSurface and has no members besides two constructors handing a wrapper or raw
 * pointer upward.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbSectorSurface : MbSweptSurface
    {
        public MbSectorSurface(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbSectorSurface(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
