/*
 * Derives from MbElementarySurface, like MbSphereSurface; both constructors forward a wrapper or
 * raw MbRefItem pointer without extra work.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbTorusSurface : MbElementarySurface
    {
        public MbTorusSurface(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbTorusSurface(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
