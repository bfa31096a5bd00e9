/*
 * Records a drawing object's id, its erased, modified and accessible flags and an optional
 * bounding box, and tests a query box against that box.
 */
using Teigha.DatabaseServices;
using Teigha.Geometry;

namespace HostCSUtils;

    public struct ObjectInfo
    {
        public ObjectId objID;
        public bool isErased;
        public bool isModified;
        public bool isAccessible;
        public bool hasBounds;
        public Point3d minPoint;
        public Point3d maxPoint;
        /// <summary>
        /// Without bounds every query passes. Otherwise the result is true when minPt or maxPt lies
        /// inside the stored box in X and Y, edges included, and Z is ignored. Example: stored
        /// (0,0)-(10,10), minPt (12,12) and maxPt (5,5) give true through maxPt.
        /// </summary>
        public bool IsInBBounds(Point3d minPt, Point3d maxPt)
        {
            if (hasBounds)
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
