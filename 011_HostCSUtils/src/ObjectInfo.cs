/*
 * Records an entity's ObjectId, status flags and optional bounding box, and tests a query box
 * against that box.
 */
using Teigha.DatabaseServices;
using Teigha.Geometry;

namespace HostCSUtils
{
    public struct ObjectInfo
    {
        public ObjectId objID;
        public bool isErased;
        public bool isModified;
        public bool isAccessible;
        public bool hasBounds;
        //corners of bound box for each object
        public Point3d minPoint;
        public Point3d maxPoint;

        /// <summary>
        /// True when minPt or maxPt lies inside the stored box in X and Y, edges included, with Z
        /// ignored; an object without bounds always matches. Box (0,0)-(10,10), minPt (12,3), maxPt
        /// (5,5): maxPt is inside, so true.
        /// </summary>
        public bool IsInBBounds(Point3d minPt, Point3d maxPt)
        {
            if (this.hasBounds)
            {
                if (minPt.X <= maxPoint.X && minPt.X >= minPoint.X &&
                    minPt.Y <= maxPoint.Y && minPt.Y >= minPoint.Y)
                {
                    return true;
                }
                if (maxPt.X <= maxPoint.X && maxPt.X >= minPoint.X &&
                    maxPt.Y <= maxPoint.Y && maxPt.Y >= minPoint.Y)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }
    }
}
