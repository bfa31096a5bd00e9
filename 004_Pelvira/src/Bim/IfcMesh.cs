/*
 * Carries one mesh as plain arrays of position coordinates, normal coordinates and triangle
 * indices. It also holds a color, a transparency value and minimum and maximum bounds for
 * positions, normals and triangle indices. Nothing here fills the arrays or updates the bounds, so
 * callers set them through the properties. The getters hand back the stored arrays themselves, so
 * writing into a returned array changes the mesh. The constructor starts each bound as an empty
 * range, with every minimum above its maximum.
 */
namespace Pelvira.Bim
{
    using System.Drawing;

    public class IfcMesh
    {
        private double[] _PositionCoordinates;
        private double[] _NormalCoordinates;
        private int[] _TriangleIndices;
        private Color _Color;
        private float _Transparency;
        /// <summary>
        /// These start at int.MaxValue and int.MinValue, and Min greater than Max marks the index
        /// range as still empty.
        /// </summary>
        private int _MinTriangleIndex;
        private int _MaxTriangleIndex;
        private double[] _MinPosCoordinates;
        private double[] _MaxPosCoordinates;
        private double[] _MinNormalCoordinates;
        private double[] _MaxNormalCoordinates;

        public IfcMesh()
        {
            // These start empty rather than null, so Length on a fresh mesh returns 0 instead of
            // throwing.
            this._PositionCoordinates = new double[0];
            this._NormalCoordinates = new double[0];
            this._TriangleIndices = new int[0];
            Color color = Color.Black;
            this._Color = color;
            // Transparency starts at 0f and the color at black, and the setters enforce no range.
            this._Transparency = 0f;
            // Each bound array has one slot per axis, indexes 0 to 2, and the bound setters only
            // accept arrays of that length.
            this._MinPosCoordinates = new double[3];
            this._MaxPosCoordinates = new double[3];
            this._MinNormalCoordinates = new double[3];
            this._MaxNormalCoordinates = new double[3];
            this._MinTriangleIndex = 0x7fffffff;
            this._MaxTriangleIndex = -2147483648;
            int axis = 0;
            do
            {
                // Minimums start at double.MaxValue and maximums at its negative, so for any
                // finite coordinate x, Math.Min(min, x) and Math.Max(max, x) both return x on the
                // first update.
                this._MinPosCoordinates[axis] = 1.7976931348623157E+308;
                this._MaxPosCoordinates[axis] = -1.7976931348623157E+308;
                this._MinNormalCoordinates[axis] = 1.7976931348623157E+308;
                this._MaxNormalCoordinates[axis] = -1.7976931348623157E+308;
                axis = axis + 1;
            }
            while (axis < 3);
        }

        public double[] PositionCoordinates
        {
            get
            {
                return this._PositionCoordinates;
            }
            set
            {
                this._PositionCoordinates = value;
            }
        }

        public double[] NormalCoordinates
        {
            get
            {
                return this._NormalCoordinates;
            }
            set
            {
                this._NormalCoordinates = value;
            }
        }

        public int[] TriangleIndices
        {
            get
            {
                return this._TriangleIndices;
            }
            set
            {
                this._TriangleIndices = value;
            }
        }

        public Color Color
        {
            get
            {
                return this._Color;
            }
            set
            {
                this._Color = value;
            }
        }

        public float Transparency
        {
            get
            {
                return this._Transparency;
            }
            set
            {
                this._Transparency = value;
            }
        }

        public int MinTriangleIndex
        {
            get
            {
                return this._MinTriangleIndex;
            }
            set
            {
                this._MinTriangleIndex = value;
            }
        }

        public int MaxTriangleIndex
        {
            get
            {
                return this._MaxTriangleIndex;
            }
            set
            {
                this._MaxTriangleIndex = value;
            }
        }

        public double[] MinPositionCoordinates
        {
            get
            {
                return this._MinPosCoordinates;
            }
            set
            {
                // An array of any other length is dropped without an error and the old bounds
                // stay. A null value throws NullReferenceException at the Length check.
                if (value.Length == 3)
                {
                    this._MinPosCoordinates = value;
                }
            }
        }

        public double[] MaxPositionCoordinates
        {
            get
            {
                return this._MaxPosCoordinates;
            }
            set
            {
                if (value.Length == 3)
                {
                    this._MaxPosCoordinates = value;
                }
            }
        }

        public double[] MinNormalCoordinates
        {
            get
            {
                return this._MinNormalCoordinates;
            }
            set
            {
                if (value.Length == 3)
                {
                    this._MinNormalCoordinates = value;
                }
            }
        }

        public double[] MaxNormalCoordinates
        {
            get
            {
                return this._MaxNormalCoordinates;
            }
            set
            {
                if (value.Length == 3)
                {
                    this._MaxNormalCoordinates = value;
                }
            }
        }
    }
}
