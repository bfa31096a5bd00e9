using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Pelvira;
using Pelvira.Architecture;
using Pelvira.Architecture.Commands;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Symbols;
using Xunit;

namespace PelviraArchitecture.Tests
{
    // The part's jobs over the in-memory document, as the commands and the engine call them.
    public class ArchitectureTests
    {
        static ArchitectureTests()
        {
            // The object gate the host installs at its start (internal classes of the API). The part's
            // initializer stays out: its append handler needs the engine's bounding boxes.
            Type gate = typeof(McObject).Assembly.GetType("Renlelia.BTGate");
            gate.GetProperty("Gate").SetValue(null, Activator.CreateInstance(typeof(McObject).Assembly.GetType("Renlelia.BTGateImpl"), true));
        }

        private static McObjectId Add(McEntity entity)
        {
            Assert.True(entity.DbEntity.AddToCurrentDocument());
            return entity.DbEntity.ID;
        }

        private static string Output(Action action)
        {
            TextWriter old = Console.Out;
            var text = new StringWriter();
            Console.SetOut(text);
            try { action(); } finally { Console.SetOut(old); }
            return text.ToString();
        }

        [Fact]
        public void HostRegistersTheCommands()
        {
            string output = HostProcess.Run("EquipmentList\nconvertToRooms\nimportifcplans\nSlab\n\nRoof\n\n", null, HostProcess.Bin("022_PelviraArchitecture", "PelviraArchitecture.dll"));
            Assert.DoesNotContain("Cannot load", output);
            Assert.DoesNotContain("Unknown command", output);
            Assert.DoesNotContain("; error", output);
            Assert.Contains("Select objects to convert:", output);
            Assert.Contains("IFC import: the IFC model is not available.", output);
        }

        [Fact]
        public void SlabIsPlacedOnTheCornersPickedForItsContour()
        {
            string output = HostProcess.Run("Slab\n0,0\n2000,0\n2000,3000\n0,3000\n\nT_SELECT\n0x1\nT_GET_TYPE\n", null,
                HostProcess.Bin("stubs/Host", "TestTool.dll"), HostProcess.Bin("022_PelviraArchitecture", "PelviraArchitecture.dll"));
            Assert.Contains("Pelvira.Architecture.McSlab", output);
        }

        [Fact]
        public void SlabThicknessIsSetThroughItsPropertyUntilLayersGiveIt()
        {
            var slab = new McSlab();
            McDynamicProperty thickness = slab.DynamicProperties.First(p => p.Name == McSlabBase.DynamicPropertyNames.Thickness);
            Assert.True(thickness.SetValue(200.0));
            Assert.Equal(200.0, thickness.GetValue());

            slab.Materials.Add(new MaterialLayer { Width = 120 });
            slab.Materials.Add(new MaterialLayer { Width = 30 });
            Assert.Equal(150, slab.Thickness);
            Assert.False(thickness.SetValue(100.0));
            Assert.Equal(150.0, thickness.GetValue());
        }

        [Fact]
        public void SlabAreaAndVolumeComeFromItsOutlineAndThickness()
        {
            var slab = new McSlab();
            var outline = new Pelvira.Geometry.Polyline3d(new[] { new Pelvira.Geometry.Point3d(0, 0, 0), new Pelvira.Geometry.Point3d(2000, 0, 0), new Pelvira.Geometry.Point3d(2000, 3000, 0), new Pelvira.Geometry.Point3d(0, 3000, 0) });
            outline.SetClosed(true);
            slab.BodyContour = new LocationLoops(outline);
            slab.DynamicProperties.First(p => p.Name == McSlabBase.DynamicPropertyNames.Thickness).SetValue(200.0);
            Assert.Equal(6e6, slab.GrossArea, 3);
            Assert.Equal(1.2e9, slab.GrossVolume, 3);
            Assert.Equal(6e6, slab.NetArea, 3);
        }

        [Fact]
        public void SlabWithoutOutlineIsNotPlaced()
        {
            var slab = new McSlab();
            Assert.Equal(hresult.E_FAIL, slab.PlaceObject());
            Assert.Null(McObjectManager.GetObject(slab.ID));
        }

        [Fact]
        public void CustomEdgeAngleIsClampedToARightAngle()
        {
            var slab = new McSlab { EdgeType = SlabEdgeType.Custom };
            slab.EdgeAngle = 120;
            Assert.Equal(90, slab.EdgeAngle);
            slab.EdgeAngle = -100;
            Assert.Equal(-90, slab.EdgeAngle);
        }

        [Fact]
        public void ConvertToRoomsReplacesOldRoomsOnly()
        {
            McObjectId old = Add(new McSquare());
            McObjectId other = Add(new McParametricObject());
            McObjectManager.SelectionSet.SetSelection(new[] { old, other }.ToList());
            OldRoomsToNewRoomsCommand.OldRoomsToNewRooms();
            Assert.Null(McObjectManager.GetObject(old));
            Assert.NotNull(McObjectManager.GetObject(other));
            Assert.Contains(McDocumentsManager.GetActiveDoc().GetObjects(), id => McObjectManager.GetObject(id) is McRoom);
        }

        [Fact]
        public void EquipmentListCountsParametricObjectsByName()
        {
            McDocumentsManager.GetActiveDoc().GetObjects().ForEach(id => McObjectManager.Erase(id));
            Add(new McParametricObject { Name = "Chair" });
            Add(new McParametricObject { Name = "Table" });
            Add(new McParametricObject { Name = "Chair" });
            Add(new McSlab());
            string output = Output(ListOfEquipmentCommand.EquipmentList);
            Assert.Equal("Chair\t2" + Environment.NewLine + "Table\t1" + Environment.NewLine, output);
        }
    }
}
