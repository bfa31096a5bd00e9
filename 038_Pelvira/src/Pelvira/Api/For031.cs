// Geometry members called by 031_Action3D (3D-modelling test commands).

namespace Pelvira.Geometry
{
    public partial struct Point3d
    {
        /// <summary>A point from its coordinates {x, y, z}.</summary>
        public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }

        /// <summary>Coordinate by index: 0 is X, 1 is Y, 2 is Z.</summary>
        public double this[int i] => i == 0 ? X : i == 1 ? Y : i == 2 ? Z : throw new System.IndexOutOfRangeException();

        public double[] ToArray() => new[] { X, Y, Z };
    }
}
