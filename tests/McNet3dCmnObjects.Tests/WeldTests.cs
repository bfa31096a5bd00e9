/*
 * Tests a single seam without an entity: moving its start onto a crossing line, copying it, and
 * reading a stream that has a version header only.
 */
using McNet3dCmnObjects;
using Pelvira;
using Pelvira.Geometry;
using Xunit;

namespace McNet3dCmnObjects.Tests
{
    // The seam class the weld entity (KmWeldInst) edits and stores.
    public class WeldTests
    {
        [Fact]
        public void DraggedStartKeepsTwiceTheWidth()
        {
            var weld = new Weld { WeldGeom = new LineSeg3d(new Point3d(0, 0, 0), new Point3d(100, 0, 0)), mWidth = 5 };

            // The segment is 100 long and the width is 5. A line at x 95 lies inside twice the
            // width (10) of the end, so the start is held at (100 − 10) / 100 = 0.9. A line at x
            // 30 is clear of that limit and gives 0.3.
            weld.SetStartPoint(new Line3d(new Point3d(95, -10, 0), new Point3d(95, 10, 0)));
            Assert.Equal(0.9, weld.mTempInterval.Lower, 6);

            weld.SetStartPoint(new Line3d(new Point3d(30, -10, 0), new Point3d(30, 10, 0)));
            Assert.Equal(0.3, weld.mTempInterval.Lower, 6);
        }

        [Fact]
        public void CopyKeepsTheTwoDimensionalSettings()
        {
            var weld = new Weld { WeldGeom = new LineSeg3d(new Point3d(0, 0, 0), new Point3d(100, 0, 0)), ParentsId = new PairId(),
                MirrorCondWeldDirection = true, Show2DGrips = false, ZOrder2D = 3 };

            var copy = new Weld(weld);
            Assert.True(copy.MirrorCondWeldDirection);
            Assert.False(copy.Show2DGrips);
            Assert.Equal(3, copy.ZOrder2D);
        }

        [Fact]
        public void ReadRejectsOtherMajorVersion()
        {
            var s = new McStream();
            s.PutVersion(2, 0);
            s.WriteVersionBlockEnd();
            // A stream with major version 2 and no data makes Weld.read return E_FAIL.
            Assert.Equal(hresult.E_FAIL, new Weld().read(McStream.FromRawData(s.ToByteArray())));
        }
    }
}
