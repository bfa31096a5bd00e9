/*
 * One constraint target: object, subentity, polyline segment index and reference point; only
 * ObjectId and the point are settable.
 */
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices.Constraints
{
    public interface IConstraintObjectInfo
    {
        McObjectId ObjectId { get; set; }
        McObjectId SubentId { get; }
        int PolylineSegmentIndex { get; }
        Point3d PointRefOnObject { get; set; }
    }
}
