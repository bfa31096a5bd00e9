/*
 * Checks that lines, arcs and segments follow matrix transforms and keep their measures, with
 * expected points worked out by hand. Every comparison goes through the shared Tol. The last test
 * checks that a singular matrix cannot be inverted.
 */
using System;
using Pelvira.Geometry;
using Xunit;

namespace PelviraBase.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Both parts of the tolerance are 1e-9, so a hand-computed point must match to about nine
        /// decimal places.
        /// </summary>
        static readonly Tolerance Tol = new Tolerance(1e-9, 1e-9);

        [Fact]
        public void Line3d_TransformsAndMeasures()
        {
            var line = new Line3d(new Point3d(1, 0, 0), new Point3d(4, 0, 0));
            // Uniform scaling about the origin commutes with rotation about the origin. So (1,0,0)
            // becomes (0,2,0) whichever factor is applied first, and the X direction becomes Y.
            line.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, Point3d.Origin) * Matrix3d.Scaling(2, Point3d.Origin));
            Assert.True(line.PointOnLine.IsEqualTo(new Point3d(0, 2, 0), Tol));
            Assert.True(line.Direction.IsCodirectionalTo(Vector3d.YAxis, Tol));
            // The expected 3 is half of 6, which is the original direction (3,0,0) doubled by the
            // scaling.
            Assert.Equal(3.0, line.Length(0, 0.5), 9);
            // The line is now the Y axis through the origin. Reflecting in it keeps y and negates
            // x and z, so (5,5,5) goes to (-5,5,-5).
            Assert.True(new Point3d(5, 5, 5).TransformBy(Matrix3d.Mirroring(line)).IsEqualTo(new Point3d(-5, 5, -5), Tol));
        }

        [Fact]
        public void CircArc3d_TransformsAndMeasures()
        {
            // Centre (1,0,0), radius 2, from 0 to π/2 measured from X about Z: the start is
            // (3,0,0) and the end is (1,2,0).
            var arc = new CircArc3d(new Point3d(1, 0, 0), Vector3d.ZAxis, Vector3d.XAxis, 2, 0, Math.PI / 2);
            Assert.True(arc.EndPoint.IsEqualTo(new Point3d(1, 2, 0), Tol));
            // Scaling by 2 then turning 90° about Z takes the centre (1,0,0) to (0,2,0), the start
            // (3,0,0) to (0,6,0) and the end (1,2,0) to (-4,2,0). The radius becomes 4, so the
            // quarter arc is 4·π/2 = 2π long.
            arc.TransformBy(Matrix3d.Scaling(2, Point3d.Origin) * Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, Point3d.Origin));
            Assert.Equal(4.0, arc.Radius, 9);
            Assert.True(arc.Center.IsEqualTo(new Point3d(0, 2, 0), Tol));
            Assert.True(arc.StartPoint.IsEqualTo(new Point3d(0, 6, 0), Tol));
            Assert.True(arc.EndPoint.IsEqualTo(new Point3d(-4, 2, 0), Tol));
            Assert.Equal(2 * Math.PI, arc.Length, 9);
        }

        [Fact]
        public void LineSeg3d_MovesBetweenCoordinateSystemsAndMatchesReversed()
        {
            var seg = new LineSeg3d(Point3d.Origin, new Point3d(3, 4, 0));
            // The target system has its origin at (10,0,0), its x along world Y and its y along
            // world -X. So (3,4,0) maps to (10−4, 3, 0) = (6,3,0).
            var cs = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
                new Point3d(10, 0, 0), Vector3d.YAxis, -Vector3d.XAxis, Vector3d.ZAxis);
            seg.TransformBy(cs);
            Assert.True(seg.EndPoint.IsEqualTo(new Point3d(6, 3, 0), Tol));
            Assert.Equal(5.0, seg.Length, 9);

            var reversed = new LineSeg3d(seg.EndPoint, seg.StartPoint);
            // The reversed segment matches only when the third argument is true; with the default,
            // direction counts, as the next assertion shows.
            Assert.True(seg.IsEqualGeometry(reversed, Tol, true));
            Assert.False(seg.IsEqualGeometry(reversed, Tol));

            // The inverse undoes the alignment and brings the end back to (3,4,0).
            seg.TransformBy(cs.Inverse());
            Assert.True(seg.EndPoint.IsEqualTo(new Point3d(3, 4, 0), Tol));
        }

        [Fact]
        public void Matrix_SingularCannotBeInverted()
        {
            // Scaling by 0 collapses everything to a point, so the matrix is singular and Inverse
            // throws.
            Assert.Throws<InvalidOperationException>(() => Matrix3d.Scaling(0, Point3d.Origin).Inverse());
        }
    }
}
