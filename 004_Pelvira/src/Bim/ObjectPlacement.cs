/*
 * Describes where an object sits as an origin point plus X and Z axis vectors, fixed at
 * construction and exposed read-only.
 */
namespace Pelvira.Bim
{
    using Pelvira.Geometry;

    public class ObjectPlacement
    {
        private Point3d _ptOrigin;
        private Vector3d _vX;
        private Vector3d _vZ;

        public ObjectPlacement(Point3d ptOrigin, Vector3d vX, Vector3d vZ)
        {
            this._ptOrigin = ptOrigin;
            this._vX = vX;
            this._vZ = vZ;
        }

        /// <summary>
        /// Defaults to the world origin with the standard X and Z axes. The other constructor
        /// stores its arguments as given, without normalizing them or checking them against each
        /// other.
        /// </summary>
        public ObjectPlacement()
        {
            Point3d origin = Point3d.Origin;
            this._ptOrigin = origin;
            Vector3d xAxis = Vector3d.XAxis;
            this._vX = xAxis;
            Vector3d zAxis = Vector3d.ZAxis;
            this._vZ = zAxis;
        }

        public Point3d Origin
        {
            get
            {
                return this._ptOrigin;
            }
        }

        public Vector3d AxisX
        {
            get
            {
                return this._vX;
            }
        }

        public Vector3d AxisZ
        {
            get
            {
                return this._vZ;
            }
        }
    }
}
