/*
 * Derives from MbCurve and adds nothing beyond constructors forwarding a wrapper or raw item
 * pointer to the base class.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbProjCurve : MbCurve
    {
        public MbProjCurve(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbProjCurve(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
