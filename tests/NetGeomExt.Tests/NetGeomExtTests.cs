using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Geometry;
using Xunit;

namespace NetGeomExt.Tests
{
    // The trimmed offset extension as the host's loader starts it, and the offset pieces it builds from
    // segments and arcs.
    public class NetGeomExtTests
    {
        private static readonly Tolerance Tol = new Tolerance(1e-6, 1e-6);

        [Fact]
        public void LoadingTheDllRegistersTheAlgorithmThenTheSampleHarness()
        {
            // The host's loader (internal to the API): LoadDLL(path, out assembly) as stubs/Host calls it.
            object loader = typeof(GeomExtension).Assembly.GetType("Pelvira.AssemblyManaging").GetProperty("gpNetLoader").GetValue(null);
            var args = new object[] { typeof(NetGeomExtMain).Assembly.Location, null };
            loader.GetType().GetMethod("LoadDLL", new[] { typeof(string), typeof(System.Reflection.Assembly).MakeByRefType() }).Invoke(loader, args);
            var asm = (System.Reflection.Assembly)args[1];

            var mine = GeomExtension.Extensions.Where(e => e.GetType().Assembly == asm).ToList();
            Assert.Equal(new[] { typeof(TrimOfsAlgoExt), typeof(TrimOfsTestExt) }, mine.Select(e => e.GetType()));
        }

        [Fact]
        public void ArcOffsetKeepsCentreAndSweepWithTheRadiusShrunkOnTheInnerSide()
        {
            var half = new CircArc3d(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), new Vector3d(1, 0, 0), 10, 0, Math.PI);

            CircArc3d ofs = half.GetUntrimmedOffset(2, Tol);

            Assert.Equal(8, ofs.Radius, 6);
            Assert.True(ofs.Center.IsEqualTo(new Point3d(0, 0, 0), Tol));
            Assert.True(ofs.StartPoint.IsEqualTo(new Point3d(8, 0, 0), Tol));
            Assert.True(ofs.EndPoint.IsEqualTo(new Point3d(-8, 0, 0), Tol));
            Assert.True(ofs.MidPoint.IsEqualTo(new Point3d(0, 8, 0), Tol));
        }

        [Fact]
        public void SegmentsOverlapOnlyWhenTheyShareMoreThanAnEndPoint()
        {
            var seg = new LineSeg3d(new Point3d(0, 0, 0), new Point3d(10, 0, 0));

            Assert.True(seg.TolerancedOverlap(new LineSeg3d(new Point3d(15, 0, 0), new Point3d(5, 0, 0)), Tol));
            Assert.True(seg.TolerancedOverlap(new LineSeg3d(new Point3d(-5, 0, 0), new Point3d(15, 0, 0)), Tol));
            Assert.False(seg.TolerancedOverlap(new LineSeg3d(new Point3d(10, 0, 0), new Point3d(20, 0, 0)), Tol));
            Assert.False(seg.TolerancedOverlap(new LineSeg3d(new Point3d(0, 1, 0), new Point3d(10, 1, 0)), Tol));
        }

        [Fact]
        public void ASegmentThroughAnArcMeetsItWhereItCrossesTheCircle()
        {
            var seg = new LineSeg3d(new Point3d(-20, 5, 0), new Point3d(20, 5, 0));
            var half = new CircArc3d(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), new Vector3d(1, 0, 0), 10, 0, Math.PI);

            Assert.True(seg.IntersectsWith(half, out List<Point3dOnCurve> points, new Vector3d(0, 0, 1), Tol));

            double x = Math.Sqrt(75);
            Assert.Equal(new[] { 0.5 - x / 40, 0.5 + x / 40 }, points.Select(p => Math.Round(p.Parameter, 9)).OrderBy(p => p).ToArray(),
                new DoubleEq());
            Assert.False(seg.IntersectsWith(new LineSeg3d(new Point3d(0, 6, 0), new Point3d(0, 20, 0)), out points, new Vector3d(0, 0, 1), Tol));
            Assert.Null(points);
        }

        [Fact]
        public void AFilletOffsetAndAReplayBeforeAnySampleIsLoadedAreDeclined()
        {
            var data = new Polyline3d.PolylineOffsetData { Distance = 1, Normal = new Vector3d(0, 0, 1), Tolerance = Tol, ExtensionType = GeOffsetCrvExtType.Fillet };

            Assert.Equal(hresult.e_NotImplemented, new TrimOfsAlgoExt().GetPolylineTrimmedOffset(new Polyline3d(), data));
            Assert.Null(data.Result);
            Assert.Equal(hresult.e_NotImplemented, new TrimOfsTestExt().GetTrimOfs_Test_DoTestSample(0));
        }

        private class DoubleEq : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double a) => 0;
        }
    }
}
