/*
 * Tests a geometry extension that builds trimmed offsets of closed polylines, and a harness that
 * stores offset samples in an XML file and replays them. The first test loads the extension's
 * assembly through the host's internal loader by reflection and checks which two extension types
 * it registers. The geometry tests build arcs, segments and closed polylines with small helpers
 * and compare results point by point under one shared tolerance. The file tests switch the working
 * directory (and in one case the culture) to a fresh temporary folder, because the samples file is
 * read and written there, and restore both in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Pelvira;
using Pelvira.Geometry;
using Xunit;

namespace NetGeomExt.Tests
{
    // The trimmed offset extension as the host's loader starts it, and the offset pieces it builds from
    // segments and arcs.
    public class NetGeomExtTests
    {
        /// <summary>
        /// Serves as both the point and the vector tolerance (1e-6 each) for every comparison and
        /// every offset call in these tests.
        /// </summary>
        private static readonly Tolerance Tol = new Tolerance(1e-6, 1e-6);

        [Fact]
        public void LoadingTheDllRegistersTheAlgorithmThenTheSampleHarness()
        {
            // The host's loader (internal to the API): LoadDLL(path, out assembly) as stubs/Host calls it.
            object loader = typeof(GeomExtension).Assembly.GetType("Pelvira.AssemblyManaging").GetProperty("gpNetLoader").GetValue(null);
            // The second slot receives the out parameter: Invoke writes the loaded assembly back
            // into args[1].
            var args = new object[] { typeof(NetGeomExtMain).Assembly.Location, null };
            // MakeByRefType picks the LoadDLL overload whose second parameter is "out Assembly".
            loader.GetType().GetMethod("LoadDLL", new[] { typeof(string), typeof(System.Reflection.Assembly).MakeByRefType() }).Invoke(loader, args);
            var asm = (System.Reflection.Assembly)args[1];

            // Only extensions whose type lives in the loaded assembly are kept, so extensions from
            // other assemblies don't affect the check. The assertion that follows also fixes their
            // order.
            var mine = GeomExtension.Extensions.Where(e => e.GetType().Assembly == asm).ToList();
            Assert.Equal(new[] { typeof(TrimOfsAlgoExt), typeof(TrimOfsTestExt) }, mine.Select(e => e.GetType()));
        }

        [Fact]
        public void ArcOffsetKeepsCentreAndSweepWithTheRadiusShrunkOnTheInnerSide()
        {
            // A half circle of radius 10 around the origin in the XY plane, starting on +X and
            // sweeping 0 to π. It runs from (10,0) through (0,10) to (-10,0).
            var half = new CircArc3d(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), new Vector3d(1, 0, 0), 10, 0, Math.PI);

            // A positive distance of 2 moves the arc toward its centre. The radius becomes 10 - 2
            // = 8 with the same centre and sweep, so the ends are (8,0) and (-8,0) and the middle
            // is (0,8).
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

            // (15,0)-(5,0) covers x from 5 to 10 of the base, a stretch of positive length, even
            // though it runs the other way.
            Assert.True(seg.TolerancedOverlap(new LineSeg3d(new Point3d(15, 0, 0), new Point3d(5, 0, 0)), Tol));
            Assert.True(seg.TolerancedOverlap(new LineSeg3d(new Point3d(-5, 0, 0), new Point3d(15, 0, 0)), Tol));
            // Meeting only at the single point (10,0) does not count as an overlap.
            Assert.False(seg.TolerancedOverlap(new LineSeg3d(new Point3d(10, 0, 0), new Point3d(20, 0, 0)), Tol));
            // A parallel segment 1 unit away, far beyond the tolerance, does not overlap.
            Assert.False(seg.TolerancedOverlap(new LineSeg3d(new Point3d(0, 1, 0), new Point3d(10, 1, 0)), Tol));
        }

        [Fact]
        public void ASegmentThroughAnArcMeetsItWhereItCrossesTheCircle()
        {
            // A horizontal segment at y = 5 from x = -20 to 20, 40 units long.
            var seg = new LineSeg3d(new Point3d(-20, 5, 0), new Point3d(20, 5, 0));
            var half = new CircArc3d(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), new Vector3d(1, 0, 0), 10, 0, Math.PI);

            Assert.True(seg.IntersectsWith(half, out List<Point3dOnCurve> points, new Vector3d(0, 0, 1), Tol));

            // The circle x² + y² = 100 meets y = 5 at x = ±√75 ≈ ±8.66. On a 0-to-1 parameter
            // along the segment, that is (x + 20) / 40 = 0.5 ± √75/40, about 0.2835 and 0.7165.
            double x = Math.Sqrt(75);
            // The parameters are rounded and sorted so the order of the found points does not
            // matter. DoubleEq then compares them within 1e-6.
            Assert.Equal(new[] { 0.5 - x / 40, 0.5 + x / 40 }, points.Select(p => Math.Round(p.Parameter, 9)).OrderBy(p => p).ToArray(),
                new DoubleEq());
            // The vertical segment starts at y = 6, above the line y = 5, so the two do not meet.
            // The out list is then null, not empty.
            Assert.False(seg.IntersectsWith(new LineSeg3d(new Point3d(0, 6, 0), new Point3d(0, 20, 0)), out points, new Vector3d(0, 0, 1), Tol));
            Assert.Null(points);
        }

        [Fact]
        public void AFilletOffsetAndAReplayBeforeAnySampleIsLoadedAreDeclined()
        {
            // Fillet is the corner type being declined here; every other offset in these tests
            // uses Extend.
            var data = new Polyline3d.PolylineOffsetData { Distance = 1, Normal = new Vector3d(0, 0, 1), Tolerance = Tol, ExtensionType = GeOffsetCrvExtType.Fillet };

            // The fillet request returns e_NotImplemented and leaves Result empty.
            Assert.Equal(hresult.e_NotImplemented, new TrimOfsAlgoExt().GetPolylineTrimmedOffset(new Polyline3d(), data));
            Assert.Empty(data.Result);
            // With no sample loaded, replaying index 0 is declined with the same code.
            Assert.Equal(hresult.e_NotImplemented, new TrimOfsTestExt().GetTrimOfs_Test_DoTestSample(0));
        }

        /// <summary>
        /// Builds a polyline by appending the curves in order, and fails the test if any
        /// AddGeometry returns false. Callers pass curves whose last end meets the first start.
        /// </summary>
        private static Polyline3d Closed(params Curve3d[] segs)
        {
            var pl = new Polyline3d();
            foreach (Curve3d c in segs)
                Assert.True(pl.AddGeometry(c));
            return pl;
        }

        /// <summary>
        /// A counter-clockwise 10×10 square from (0,0). With the +Z normal from Data, a positive
        /// distance moves it inward, as the next tests show.
        /// </summary>
        private static Polyline3d Square() => Closed(new LineSeg3d(new Point3d(0, 0, 0), new Point3d(10, 0, 0)),
            new LineSeg3d(new Point3d(10, 0, 0), new Point3d(10, 10, 0)), new LineSeg3d(new Point3d(10, 10, 0), new Point3d(0, 10, 0)),
            new LineSeg3d(new Point3d(0, 10, 0), new Point3d(0, 0, 0)));

        /// <summary>
        /// Offset settings with the +Z normal, the shared tolerance and Extend corners. Only the
        /// distance varies between tests.
        /// </summary>
        private static Polyline3d.PolylineOffsetData Data(double distance) =>
            new Polyline3d.PolylineOffsetData { Distance = distance, Normal = new Vector3d(0, 0, 1), Tolerance = Tol, ExtensionType = GeOffsetCrvExtType.Extend };

        /// <summary>
        /// Checks that the polyline is closed and has one vertex per x,y pair given. Each expected
        /// point (at z = 0) must occur among the vertices, in any order, within tolerance.
        /// </summary>
        private static void AssertPoints(Polyline3d pl, params double[] xy)
        {
            Assert.True(pl.IsClosed());
            Assert.Equal(xy.Length / 2, pl.Points.Count);
            for (int i = 0; i < xy.Length; i += 2)
                Assert.Contains(pl.Points, p => p.IsEqualTo(new Point3d(xy[i], xy[i + 1], 0), Tol));
        }

        [Fact]
        public void ASquareOffsetsInwardToASmallerSquareAndOutwardToALargerOne()
        {
            Polyline3d square = Square();
            Assert.True(square.IsClosed());

            // Distance 1 moves each side 1 toward the centre, giving corners at 1 and 9. The
            // static method returns the resulting polylines directly.
            List<Polyline3d> inward = TrimOfsAlgoExt.GetTrimmedOffset(square, Data(1));
            // A negative distance goes outward: -2 gives corners at -2 and 12. The instance method
            // fills Result and ResultAssoc on the data object and returns an hresult.
            var outward = Data(-2);
            Assert.Equal(hresult.s_Ok, new TrimOfsAlgoExt().GetPolylineTrimmedOffset(square, outward));

            AssertPoints(Assert.Single(inward), 1, 1, 9, 1, 9, 9, 1, 9);
            AssertPoints(Assert.Single(outward.Result), -2, -2, 12, -2, 12, 12, -2, 12);
            // ResultAssoc holds four entries, as many as the square has sides.
            Assert.Equal(4, outward.ResultAssoc.Count);
        }

        [Fact]
        public void AnLShapeWithAnArcEndOffsetsInwardWithTheArcShrunkAndTheInnerCornerExtended()
        {
            // An L shape: a bottom 20 wide, a right side up to 10, a step in to x = 10, a rise to
            // y = 20, and a half-circle cap of radius 5 centred at (5,20) from (10,20) over to
            // (0,20), then the left side down.
            Polyline3d l = Closed(new LineSeg3d(new Point3d(0, 0, 0), new Point3d(20, 0, 0)), new LineSeg3d(new Point3d(20, 0, 0), new Point3d(20, 10, 0)),
                new LineSeg3d(new Point3d(20, 10, 0), new Point3d(10, 10, 0)), new LineSeg3d(new Point3d(10, 10, 0), new Point3d(10, 20, 0)),
                new CircArc3d(new Point3d(5, 20, 0), new Vector3d(0, 0, 1), new Vector3d(1, 0, 0), 5, 0, Math.PI),
                new LineSeg3d(new Point3d(0, 20, 0), new Point3d(0, 0, 0)));

            // At distance 1 the cap shrinks to radius 4, so its top moves from (5,25) to (5,24)
            // and its ends to (9,20) and (1,20). The inner corner at (10,10) becomes (9,9), where
            // the extended lines y = 9 and x = 9 meet.
            Polyline3d ofs = Assert.Single(TrimOfsAlgoExt.GetTrimmedOffset(l, Data(1)));

            AssertPoints(ofs, 1, 1, 19, 1, 19, 9, 9, 9, 9, 20, 1, 20);
            CircArc3d arc = Assert.Single(ofs.Segments.OfType<CircArc3d>());
            Assert.Equal(4, arc.Radius, 6);
            Assert.True(arc.MidPoint.IsEqualTo(new Point3d(5, 24, 0), Tol));
        }

        [Fact]
        public void AZeroDistanceGivesACopyWithEachSegmentMappedOntoItself()
        {
            Polyline3d square = Square();
            var data = Data(0);

            Polyline3d copy = Assert.Single(TrimOfsAlgoExt.GetTrimmedOffset(square, data));

            Assert.NotSame(square, copy);
            Assert.True(copy.IsEqualTo(square, Tol));
            // Each association holds exactly one entry, and their sub-curve indices run 0, 1, 2, 3
            // in order.
            Assert.Equal(new[] { 0, 1, 2, 3 }, data.ResultAssoc.Select(a => Assert.Single(a.Value).IdxSubCurve));
        }

        [Fact]
        public void AStoredSampleGoesToPlinesOffsetSamplesXmlWithItsResultAndReplaysToItUntilTheDataChange()
        {
            // A fresh folder named with a GUID, so the samples file starts out absent.
            string cwd = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "NetGeomExt-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            try
            {
                Polyline3d square = Square();
                var data = Data(1);
                var harness = new TrimOfsTestExt();
                // Storing is refused while data has no Result; the offset has to be computed
                // first.
                Assert.False(harness.GetTrimOfs_Test_StoreSample(square, data));
                Assert.Equal(hresult.s_Ok, new TrimOfsAlgoExt().GetPolylineTrimmedOffset(square, data));

                // With Result filled, the sample is written to PlinesOffsetSamples.xml in the
                // current directory.
                Assert.True(harness.GetTrimOfs_Test_StoreSample(square, data));

                XElement pl = XDocument.Load(Path.Combine(dir, "PlinesOffsetSamples.xml")).Root.Element("Polyline");
                // The polyline is stored as its own string serialization in the data attribute.
                // The offset settings go into an OffsetData child holding the distance, and each
                // result polyline is a Polyline element inside it.
                Assert.Equal(square.SerializeToString(), pl.Attribute("data").Value);
                XElement od = pl.Element("OffsetData");
                Assert.Equal("1", od.Attribute("ditance").Value);
                Assert.Equal(data.Result[0].SerializeToString(), Assert.Single(od.Elements("Polyline")).Attribute("data").Value);

                // The replay reads the file back, recomputes the sample and compares it with the stored result.
                var replay = new TrimOfsTestExt();
                // A separate harness instance finds the one stored sample.
                Assert.Equal(1, replay.GetTrimOfs_Test_GetTestSamplesNumber());
                Assert.Equal(hresult.s_Ok, replay.GetTrimOfs_Test_DoTestSample(0));
                // With the distance changed to 2 while Result still holds the distance-1 offset,
                // the sample no longer matches.
                data.Distance = 2;
                Assert.False(new TrimOfsTestExt.TestSample(square, data).IsTestSuccess());
            }
            finally
            {
                // The working directory is restored first, so the temporary folder is no longer in
                // use when it is deleted.
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ASampleSavedUnderADecimalCommaCultureLoadsWithItsOwnTolerance()
        {
            string cwd = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "NetGeomExt-" + Guid.NewGuid());
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            // ru-RU formats decimals with a comma, so 0.5 prints as "0,5" under culture-sensitive
            // formatting. The sample is saved and loaded under this culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                var data = Data(1.5);
                // Different point (0.5) and vector (0.25) tolerances, so the check would notice if
                // the two were swapped.
                data.Tolerance = new Tolerance(0.5, 0.25);
                TrimOfsTestExt.SamplesXmlModel.SaveSample(Square(), data);

                // One polyline entry whose Value holds one offset-data entry; that entry's
                // Tolerance is compared.
                Tolerance loaded = Assert.Single(Assert.Single(TrimOfsTestExt.SamplesXmlModel.LoadPolylinesSamples()).Value).Tolerance;
                Assert.Equal(0.5, loaded.EqualPoint);
                Assert.Equal(0.25, loaded.EqualVector);
            }
            finally
            {
                // The culture is restored so that later tests on this thread do not run under
                // ru-RU.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Element comparer for Assert.Equal with a 1e-6 window. GetHashCode returns 0 for every
        /// value, so values equal within the window cannot land in different hash buckets.
        /// </summary>
        private class DoubleEq : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double a) => 0;
        }
    }
}
