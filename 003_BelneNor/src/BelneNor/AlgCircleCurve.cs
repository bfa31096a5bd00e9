/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace BelneNor
{
    public class AlgCircleCurve
    {
        public AlgCircleCurve()
        {
        }
    }
}
