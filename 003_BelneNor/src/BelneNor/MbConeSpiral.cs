/*
 * Specializes MbSpiral with a ConeSpiralType enumeration of three explicitly numbered kinds, plus
 * two constructors that pass the item pointer to the base unchanged.
 */
namespace BelneNor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    public class MbConeSpiral : MbSpiral
    {
        public enum ConeSpiralType : int
        {
            Plane = 0,
            Cylindrical = 1,
            Conical = 2
        }

        public MbConeSpiral(MbRefItemPtr ptr) : base(ptr)
        {
        }

        unsafe public MbConeSpiral(global::MbRefItem* ptr) : base(ptr)
        {
        }
    }
}
