/*
 * Tests the architecture part: slabs, rooms converted from old area objects, the equipment list,
 * the material library and the slab property descriptor. Most run in-process against the active
 * in-memory document; a few run the host process and feed it commands on standard input. The
 * static constructor installs the object gate once, before any test in the class. In-process tests
 * share the active document, so later tests can see objects left by earlier ones; the equipment
 * test erases everything first, and the room test picks the last room. The room dialog is driven
 * by a timer that fills the dialog's grid and clicks a button while EditObjects has it open.
 */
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
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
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
            // Sets the static Gate property to a new BTGateImpl made through its non-public
            // constructor (the true argument allows that).
            gate.GetProperty("Gate").SetValue(null, Activator.CreateInstance(typeof(McObject).Assembly.GetType("Renlelia.BTGateImpl"), true));
        }

        /// <summary>
        /// Adds the entity to the current document, fails the test if that is refused, and returns
        /// the new ID.
        /// </summary>
        private static McObjectId Add(McEntity entity)
        {
            Assert.True(entity.DbEntity.AddToCurrentDocument());
            return entity.DbEntity.ID;
        }

        /// <summary>
        /// Captures the console output of an action, putting the old writer back in finally.
        /// </summary>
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
            // Each line of input is a command or an answer to a prompt; an empty line answers the
            // prompt that follows Slab and Roof. The output must show no load errors and no
            // unknown commands, and two prompts or messages show that commands ran.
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
            // Slab takes the four corners of a 2000×3000 rectangle, and an empty line ends the
            // contour. T_SELECT with 0x1 and T_GET_TYPE, loaded from TestTool.dll, select that
            // object and print its type.
            string output = HostProcess.Run("Slab\n0,0\n2000,0\n2000,3000\n0,3000\n\nT_SELECT\n0x1\nT_GET_TYPE\n", null,
                HostProcess.Bin("stubs/Host", "TestTool.dll"), HostProcess.Bin("022_PelviraArchitecture", "PelviraArchitecture.dll"));
            Assert.Contains("Pelvira.Architecture.McSlab", output);
        }

        [Fact]
        public void SlabThicknessIsSetThroughItsPropertyUntilLayersGiveIt()
        {
            var slab = new McSlab();
            McDynamicProperty thickness = slab.DynamicProperties.First(p => p.Name == McSlabBase.DynamicPropertyNames.Thickness);
            // With no layers, the property accepts 200 and reads it back.
            Assert.True(thickness.SetValue(200.0));
            Assert.Equal(200.0, thickness.GetValue());

            // Once layers exist, the thickness is their width sum, 120 + 30 = 150, and setting the
            // property is refused.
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
            // A 2000 × 3000 rectangle, closed on the next line: area 6e6.
            var outline = new Pelvira.Geometry.Polyline3d(new[] { new Pelvira.Geometry.Point3d(0, 0, 0), new Pelvira.Geometry.Point3d(2000, 0, 0), new Pelvira.Geometry.Point3d(2000, 3000, 0), new Pelvira.Geometry.Point3d(0, 3000, 0) });
            outline.SetClosed(true);
            slab.BodyContour = new LocationLoops(outline);
            // A thickness of 200 gives a volume of 6e6 × 200 = 1.2e9. NetArea here equals the
            // gross area.
            slab.DynamicProperties.First(p => p.Name == McSlabBase.DynamicPropertyNames.Thickness).SetValue(200.0);
            Assert.Equal(6e6, slab.GrossArea, 3);
            Assert.Equal(1.2e9, slab.GrossVolume, 3);
            Assert.Equal(6e6, slab.NetArea, 3);
        }

        [Fact]
        public void SlabWithoutOutlineIsNotPlaced()
        {
            var slab = new McSlab();
            // With no contour, PlaceObject returns E_FAIL and the slab does not enter the
            // document, so its ID resolves to null.
            Assert.Equal(hresult.E_FAIL, slab.PlaceObject());
            Assert.Null(McObjectManager.GetObject(slab.ID));
        }

        [Fact]
        public void CustomEdgeAngleIsClampedToARightAngle()
        {
            // With the Custom edge type the angle is clamped to -90..90: 120 becomes 90 and -100
            // becomes -90.
            var slab = new McSlab { EdgeType = SlabEdgeType.Custom };
            slab.EdgeAngle = 120;
            Assert.Equal(90, slab.EdgeAngle);
            slab.EdgeAngle = -100;
            Assert.Equal(-90, slab.EdgeAngle);
        }

        [Fact]
        public void ConvertToRoomsReplacesOldRoomsOnly()
        {
            // McSquare is the kind being converted. The parametric object is selected too and must
            // survive the conversion.
            McObjectId old = Add(new McSquare());
            McObjectId other = Add(new McParametricObject());
            McObjectManager.SelectionSet.SetSelection(new[] { old, other }.ToList());
            // Runs the conversion on the current selection without prompting.
            OldRoomsToNewRoomsCommand.OldRoomsToNewRooms();
            Assert.Null(McObjectManager.GetObject(old));
            Assert.NotNull(McObjectManager.GetObject(other));
            Assert.Contains(McDocumentsManager.GetActiveDoc().GetObjects(), id => McObjectManager.GetObject(id) is McRoom);
        }

        [Fact]
        public void EquipmentListCountsParametricObjectsByName()
        {
            // Empties the shared document, because earlier tests leave objects in it.
            McDocumentsManager.GetActiveDoc().GetObjects().ForEach(id => McObjectManager.Erase(id));
            Add(new McParametricObject { Name = "Chair" });
            Add(new McParametricObject { Name = "Table" });
            Add(new McParametricObject { Name = "Chair" });
            Add(new McSlab());
            // One tab-separated line per name with its count: Chair 2, Table 1. The slab is not a
            // parametric object and is not listed.
            string output = Output(ListOfEquipmentCommand.EquipmentList);
            Assert.Equal("Chair\t2" + Environment.NewLine + "Table\t1" + Environment.NewLine, output);
        }
        [Fact]
        public void AnAreaTurnedIntoARoomIsARoom()
        {
            // The input draws an area from four corners, selects it as 0x1 and converts it, then
            // selects 0x2 and prints its type. The edit prompt in the output shows the edit
            // command was found.
            string output = HostProcess.Run("edit\nsparea\n0,0\n4000,0\n4000,3000\n0,3000\n\nT_SELECT\n0x1\nconvertToRooms\nT_SELECT\n0x2\nT_GET_TYPE\n", null,
                HostProcess.Bin("stubs/Host", "TestTool.dll"), HostProcess.Bin("022_PelviraArchitecture", "PelviraArchitecture.dll"));
            Assert.Contains("Pelvira.Architecture.McRoom", output);
            Assert.Contains("Select objects to edit:", output);
        }

        /// <summary>Edits the room as the application does; while the room dialog is up, types number and name into its grid and presses OK or Cancel.</summary>
        private static void EditRoom(McObjectId room, string number, string name, string button)
        {
            // A WinForms timer ticks on the UI thread's message loop, which keeps running while
            // EditObjects shows its dialog, so the handler can reach the form before EditObjects
            // returns.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The dialog is found among open forms by type name and visibility. Until it is
                // shown and its grid has selected objects, the tick returns and waits for the next
                // one.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "RoomForm" && f.Visible);
                // The grid is a private field of the form, read by reflection.
                var grid = (Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid)form?.GetType().GetField("_paramsTabPropertyGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                if (grid?.SelectedObjects == null)
                    return;
                // Stopped before acting, so later ticks do not fill the dialog a second time.
                timer.Stop();
                // The text goes into each row's value cell, which the grid's editor writes to the room
                // when the focus leaves it (the next row, then the button clicked).
                foreach (var value in new[] { ("number", number), ("description", name) })
                    ((TextBoxBase)grid.SetSelectedRow(value.Item1).Control).Text = value.Item2;
                // The button is another private field, chosen by the caller.
                var click = (Button)form.GetType().GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Giving the button focus before PerformClick makes the last edited cell commit
                // before the click handler runs.
                click.Focus();
                click.PerformClick();
            };
            timer.Start();
            // Blocks until the dialog closes; the point passed is the default value.
            McObjectManager.EditObjects(new[] { room }.ToList(), default(Pelvira.Geometry.Point3d));
            timer.Dispose();
        }

        [Fact]
        public void RoomDialogPutsNumberAndNameOnTheRoomOnOkOnly()
        {
            var area = new McSquare();
            // Three points, closed on the next line: a right triangle.
            var outline = new Pelvira.Geometry.Polyline3d(new[] { new Pelvira.Geometry.Point3d(0, 0, 0), new Pelvira.Geometry.Point3d(4000, 0, 0), new Pelvira.Geometry.Point3d(4000, 3000, 0) });
            outline.SetClosed(true);
            area.Loops.Add(new LocationLoops(outline));
            McObjectManager.SelectionSet.SetSelection(new[] { Add(area) }.ToList());
            OldRoomsToNewRoomsCommand.OldRoomsToNewRooms();
            // The room just converted is the last McRoom in the document, even when earlier tests
            // left other rooms.
            McObjectId room = McDocumentsManager.GetActiveDoc().GetObjects().Last(id => McObjectManager.GetObject(id) is McRoom);

            // The initializer starts only after the room has been added, and is terminated in
            // finally.
            var app = new ArchInitializer();
            app.Initialize();
            try
            {
                // button5 keeps 101 and Kitchen. button1 drops 102 and Hall, as the assertions
                // below show.
                EditRoom(room, "101", "Kitchen", "button5");
                EditRoom(room, "102", "Hall", "button1");
            }
            finally
            {
                app.Terminate();
            }
            McProperties properties = McObjectManager.GetObject(room).Cast<McDbEntity>().ObjectProperties;
            Assert.Equal("101", properties["number"]);
            Assert.Equal("Kitchen", properties["description"]);
        }

        [Fact]
        public void AMaterialAddedWithPostfixGetsANameTheLibraryDoesNotHold()
        {
            // The library type is internal, created through its non-public constructor, and
            // cleared before and after the test.
            var library = (IMaterialCollection)Activator.CreateInstance(typeof(McSlab).Assembly.GetType("Pelvira.Architecture.Materials.MaterialCollection"), true);
            library.Clear();
            library.AddRange(new[] { new Material("Brick"), new Material("Brick2") }, false);
            // "Brick" added with the postfix flag takes the next free number: Brick and Brick2 are
            // taken, so it becomes Brick3.
            library.AddRange(new[] { new Material("Brick") }, true);
            Assert.Equal(new[] { "Brick", "Brick2", "Brick3" }, library.Select(m => m.Name));
            library.Clear();
        }

        [Fact]
        public void SlabDialogWritesAChangedThicknessBackToTheSlab()
        {
            // The slab dialog's view model shows its Properties (this descriptor over the slab) in the
            // dialog's grid; the view model itself holds WPF images, which Mono cannot load.
            var slab = new McSlab();
            // The descriptor type is internal. AddPropertiesFrom(slab.DbEntity, false) fills it
            // with the slab's properties.
            var properties = (ICustomTypeDescriptor)Activator.CreateInstance(typeof(McSlab).Assembly.GetType("Pelvira.Architecture.ComponentModel.ArchEditableTypeDescriptor"), true);
            properties.GetType().GetMethod("AddPropertiesFrom").Invoke(properties, new object[] { slab.DbEntity, false });
            // Setting Thickness through the descriptor writes 250 to the slab itself.
            properties.GetProperties().Find(McSlabBase.DynamicPropertyNames.Thickness, false).SetValue(properties, 250.0);
            Assert.Equal(250, slab.Thickness);
        }
    }
}
