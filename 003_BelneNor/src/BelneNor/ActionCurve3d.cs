/*
 * One part of a partial class, adding just an empty parameterless constructor.
 */
namespace BelneNor
{
    public partial class ActionCurve3d
    {
        public ActionCurve3d()
        {
        }
    }
}
