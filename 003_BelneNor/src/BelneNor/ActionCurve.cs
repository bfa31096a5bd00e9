/*
 * Declares an empty public class holding only a parameterless constructor.
 */
namespace BelneNor
{
    public class ActionCurve
    {
        public ActionCurve()
        {
        }
    }
}
