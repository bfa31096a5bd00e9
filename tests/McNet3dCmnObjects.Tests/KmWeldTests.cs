/*
 * The tests build a weld entity in memory and drive it through the entry points the engine calls:
 * drawing, transforming, writing to a stream and reading it back, creation by class id, and
 * placing. Three tests use the same seam, a segment from 0,0,0 to 100,0,0 with a radius-5 arc
 * contour, keyed by a pair of fresh object ids. The specification table is checked for a round
 * trip of its weld id list and for saving with no list set. One test starts the host process with
 * the plug-in and reads the host's output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using McNet3dCmnObjects;
using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Xunit;

namespace McNet3dCmnObjects.Tests
{
    // The weld entity as the engine drives it: the host has no command that inserts one (the engine
    // inserts registered entities), so the tests call the entity's engine entry points.
    public class KmWeldTests
    {
        [Fact]
        public void TwoDimensionalWeldIsDrawnAndMovesWithItsSeams()
        {
            var key = new PairId(McObjectId.NewID(), McObjectId.NewID());
            var seam = new Weld(WeldType.SurfaceSurface, new EntityGeometry(), new EntityGeometry(), new LineSeg3d(new Point3d(0, 0, 0), new Point3d(100, 0, 0)), 5, 0)
                { Contour = new CircArc3d(new Point3d(0, 0, 0), Vector3d.XAxis, 5), ParentsId = key };
            var weld = new KmWeldInst { WeldData = new WeldData(new Dictionary<PairId, Weld> { { key, seam } }, 1) };
            weld.Make2D();

            weld.OnDraw(new GeometryBuilder());
            // The displacement is 10 along Y, and both the seam's path and its contour start at Y
            // 0, so each must start at Y 10 afterwards; the third argument of Assert.Equal is the
            // number of decimal places compared.
            weld.OnTransform(Matrix3d.Displacement(new Vector3d(0, 10, 0)));

            foreach (Weld moved in weld.WeldData.mWelds.Values)
            {
                Assert.Equal(10, moved.WeldGeom.StartPoint.Y, 6);
                Assert.Equal(10, moved.Contour.StartPoint.Y, 6);
            }
        }

        [Fact]
        public void WeldIsSavedAndReadBackWithItsSeams()
        {
            var key = new PairId(McObjectId.NewID(), McObjectId.NewID());
            var seam = new Weld(WeldType.SurfaceSurface, new EntityGeometry(), new EntityGeometry(), new LineSeg3d(new Point3d(0, 0, 0), new Point3d(100, 0, 0)), 5, 0)
                { Contour = new CircArc3d(new Point3d(0, 0, 0), Vector3d.XAxis, 5), ParentsId = key };
            var saved = new KmWeldInst { WeldData = new WeldData(new Dictionary<PairId, Weld> { { key, seam } }, 1) };
            // The entity is added to the current document and updated before it is written; the
            // bytes are then read into a separate instance.
            saved.DbEntity.AddToCurrentDocument();
            saved.OnUpdate();
            var stream = new McStream();
            Assert.Equal(hresult.s_Ok, saved.write(stream));

            // The reading instance comes from McObjectManager.Create with the class id of a
            // throwaway KmWeldInst, the same creation path that
            // WeldIsMadeByItsRegisteredClassIdAndRefusesANewerStream checks.
            var weld = (KmWeldInst)McObjectManager.Create(new KmWeldInst().ClassID);
            Assert.Equal(hresult.s_Ok, weld.read(McStream.FromRawData(stream.ToByteArray())));
            // Assert.Single fails unless exactly one seam comes back; its end point, contour
            // radius and second parent id must match what was written.
            Weld read = Assert.Single(weld.WeldData.mWelds.Values);
            Assert.Equal(new Point3d(100, 0, 0), read.WeldGeom.EndPoint);
            Assert.Equal(5, Assert.IsType<CircArc3d>(read.Contour).Radius, 6);
            Assert.Equal(key.SecondParent, read.ParentsId.SecondParent);
        }

        [Fact]
        public void WeldIsMadeByItsRegisteredClassIdAndRefusesANewerStream()
        {
            // A drawing being read names each object by the class id its entity saved (ClassID, from [CustomEntity]).
            var weld = Assert.IsType<KmWeldInst>(McObjectManager.Create(new KmWeldInst().ClassID));
            // The stream holds nothing but a version header 2.0 and its block end, and read must
            // answer e_McNoLoadOldVersionObjects.
            var newer = new McStream();
            newer.PutVersion(2, 0);
            newer.WriteVersionBlockEnd();
            Assert.Equal(hresult.e_McNoLoadOldVersionObjects, weld.read(McStream.FromRawData(newer.ToByteArray())));
        }

        [Fact]
        public void SpecificationTableReadsBackTheWeldsItWasBuiltFrom()
        {
            // Assert.Equal on the two lists compares them element by element, so both ids must
            // come back in the order they were written.
            var ids = new List<McObjectId> { McObjectId.NewID(), McObjectId.NewID() };
            var stream = new McStream();
            Assert.Equal(hresult.s_Ok, new WeldSpecTableExt { weldIds = ids }.write(stream));

            var loaded = (WeldSpecTableExt)McObjectManager.Create(new WeldSpecTableExt().ClassID);
            Assert.Equal(hresult.s_Ok, loaded.read(McStream.FromRawData(stream.ToByteArray())));
            Assert.Equal(ids, loaded.weldIds);
        }

        [Fact]
        public void SpecificationTableWithoutWeldIdsIsSaved()
        {
            // weldIds is never set here, yet write must still return s_Ok.
            Assert.Equal(hresult.s_Ok, new WeldSpecTableExt().write(new McStream()));
        }

        [Fact]
        public void NewWeldIsDrawnInConditionalDisplay()
        {
            var key = new PairId(McObjectId.NewID(), McObjectId.NewID());
            var seam = new Weld(WeldType.SurfaceSurface, new EntityGeometry(), new EntityGeometry(), new LineSeg3d(new Point3d(0, 0, 0), new Point3d(100, 0, 0)), 5, 0)
                { Contour = new CircArc3d(new Point3d(0, 0, 0), Vector3d.XAxis, 5), ParentsId = key };
            var weld = new KmWeldInst { WeldData = new WeldData(new Dictionary<PairId, Weld> { { key, seam } }, 1) };
            weld.Make2D();
            // The display type is switched to Conditional after Make2D; the test passes as long as
            // OnDraw throws nothing.
            weld.WeldDisplayType2D = KmWeldInst.DisplayType2D.Conditional;

            weld.OnDraw(new GeometryBuilder());
        }

        [Fact]
        public void HostLoadsThePlugIn()
        {
            // The input is empty and no home directory is given, so the output holds only what the
            // host prints on start with the plug-in loaded.
            string output = HostProcess.Run("", null, HostProcess.Bin("030_McNet3dCmnObjects", "McNet3dCmnObjects.dll"));
            Assert.Contains("Command:", output);
            Assert.DoesNotContain("Cannot load", output);
        }

        [Fact]
        public void PlacingAWeldWithoutSeamsFails()
        {
            // A KmWeldInst whose WeldData was never set, placed with no flags, must return e_Fail.
            Assert.Equal(hresult.e_Fail, new KmWeldInst().PlaceObject(McEntity.PlaceFlags.eNone));
        }
    }
}
