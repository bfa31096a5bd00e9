/*
 * Tests the host API: loading a plug-in assembly and running its commands, the object manager and
 * its global events, the RTF filter, natural-order sorting, the property grid, and some
 * architecture and symbol types. TestPlugin is the plug-in that the loading tests feed to the
 * loader, and it counts initializations and command runs in static fields that those tests read.
 * Handlers attached to the static GlobalEvents are removed afterwards. Run captures console output
 * around an action and restores the previous writer even when the action throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Text.Rtf;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Xunit;

namespace PelviraApi.Tests
{
    /// <summary>A plug-in of the test assembly: CNetLoader creates it and registers its command.</summary>
    public class TestPlugin : IExtensionApplication
    {
        /// <summary>
        /// Initialized is checked as an absolute count, so within the test process the loader must
        /// initialize the plug-in only once. Runs is compared with the value read just before the
        /// command.
        /// </summary>
        public static int Initialized;
        public static int Runs;
        public void Initialize() { Initialized++; }
        public void Terminate() { }

        /// <summary>
        /// Registered in upper case; the test runs it in lower case.
        /// </summary>
        [CommandMethod("PELVIRAAPI_HELLO")]
        public static void Hello() { Runs++; }

        /// <summary>
        /// Throws so a test can check that the exception's message reaches the console.
        /// </summary>
        [CommandMethod("PELVIRAAPI_FAIL")]
        public static void Fail() { throw new InvalidOperationException("plug-in failed"); }
    }

    public class PlugInLoading
    {
        /// <summary>
        /// Redirects Console.Out into a StringWriter while the action runs and returns everything
        /// written. The old writer is restored in finally.
        /// </summary>
        static string Run(Action action)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { action(); } finally { Console.SetOut(old); }
            return sw.ToString();
        }

        [Fact]
        public void LoadedPlugInIsInitializedAndItsCommandRunsThroughMcContext()
        {
            var loader = AssemblyManaging.gpNetLoader;
            // LoadDLL returns 0 on success and hands back the loaded Assembly; here that is the
            // test assembly itself.
            Assert.Equal(0, loader.LoadDLL(typeof(TestPlugin).Assembly.Location, out Assembly asm));
            Assert.Same(typeof(TestPlugin).Assembly, asm);
            Assert.Equal(1, TestPlugin.Initialized);
            Assert.Contains("PELVIRAAPI_HELLO", McContext.GetCommandNames());

            var started = new List<string>();
            // Records the name each CommandStart reports. The handler is removed right after the
            // command.
            EventHandler<StringEventArgs> onStart = (s, e) => started.Add(e.Value);
            GlobalEvents.CommandStart += onStart;
            int runs = TestPlugin.Runs;
            // Run with a lower-case name; CommandStart reports the upper-case registered name.
            McContext.ExecuteCommand("pelviraapi_hello", false);
            GlobalEvents.CommandStart -= onStart;
            Assert.Equal(runs + 1, TestPlugin.Runs);
            Assert.Equal(new[] { "PELVIRAAPI_HELLO" }, started);

            // Loading the same assembly again neither initializes nor registers twice.
            Assert.Equal(0, loader.LoadDLL(typeof(TestPlugin).Assembly.Location, out asm));
            Assert.Equal(1, TestPlugin.Initialized);
        }

        [Fact]
        public void MissingFileUnknownCommandAndFailingCommandAreReported()
        {
            Assembly asm = null;
            int hr = 0;
            // A missing path gives a nonzero result, a null assembly and some console message,
            // whose exact text is not checked.
            string output = Run(() => hr = AssemblyManaging.gpNetLoader.LoadDLL("/nonexistent/NoSuchPlugIn.dll", out asm));
            Assert.NotEqual(0, hr);
            Assert.Null(asm);
            Assert.NotEqual("", output.Trim());

            Assert.Contains("Unknown command \"NOSUCHCOMMAND\".", Run(() => McContext.ExecuteCommand("NOSUCHCOMMAND", false)));

            // Registers the plug-in's commands straight from the Assembly, so PELVIRAAPI_FAIL
            // exists whichever test runs first.
            AssemblyManaging.gpNetLoader.ProcessAssembly(typeof(TestPlugin).Assembly);
            // The command's exception shows up as console text with its message instead of
            // escaping from ExecuteCommand.
            Assert.Contains("plug-in failed", Run(() => McContext.ExecuteCommand("PELVIRAAPI_FAIL", false)));
        }
    }

    public class ObjectManager
    {
        /// <summary>
        /// A fixed Guid gives this type a class id of its own, used as a filter type that no added
        /// object has.
        /// </summary>
        [System.Runtime.InteropServices.Guid("5F1C2A7E-3B0D-4C8E-9A61-2D4E8B0C7F13")]
        public class OtherEntity : McEntity { }

        [Fact]
        public void AddsFindsAndErasesAnEntityAndGlobalEventsTellsOfIt()
        {
            var appended = new List<McObjectId>();
            var erased = new List<McObjectId>();
            EventHandler<ObjectEventArgs> onAdd = (s, e) => appended.Add(e.ObjectId);
            EventHandler<ObjectEventArgs> onErase = (s, e) => erased.Add(e.ObjectId);
            GlobalEvents.ObjectAppended += onAdd;
            GlobalEvents.ObjectErased += onErase;
            try
            {
                var line = new DbLine();
                // Adding puts the entity's DbEntity into the document and gives it an ID;
                // ObjectAppended fires once with that ID.
                Assert.True(McObjectManager.Add2Document(line.DbEntity));
                McObjectId id = line.DbEntity.ID;
                Assert.Equal(new[] { id }, appended);
                // GetObject returns the same wrapper instance that was added.
                Assert.Same(line, McObjectManager.GetObject(id));
                // A filter on the current document and DbLine's type GUID finds the line; one on
                // OtherEntity's GUID does not.
                Assert.Contains(id, ObjectFilter.Create().SetCurrentDocument().AddType(typeof(DbLine).GUID).GetObjects());
                Assert.DoesNotContain(id, ObjectFilter.Create().AddType(typeof(OtherEntity).GUID).GetObjects());
                // Adding an entity that is already in the document is refused.
                Assert.False(McObjectManager.Add2Document(line.DbEntity));

                // Erasing fires ObjectErased once. Afterwards the ID resolves to null and a second
                // erase returns false.
                Assert.True(McObjectManager.Erase(id));
                Assert.Equal(new[] { id }, erased);
                Assert.Null(McObjectManager.GetObject(id));
                Assert.False(McObjectManager.Erase(id));
            }
            finally
            {
                // Removed in finally because GlobalEvents is static and shared with other tests.
                GlobalEvents.ObjectAppended -= onAdd;
                GlobalEvents.ObjectErased -= onErase;
            }
        }
    }

    public class Rtf
    {
        [Fact]
        public void ReadParseAndWriteRoundTrip()
        {
            // A source with a font table, plain text and one underlined group.
            const string source = @"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil Arial;}}\f0 Hello {\ul under} world\par}";
            // Reads the source, parses it and writes it back as CxEdit RTF with all features.
            string rtf = RtfFilter.Filter(source, RtfFormat.CxEdit, RtfFeatures.All, RtfReaderFlags.None);
            Assert.StartsWith(@"{\rtf1", rtf);
            // The underline of the group covers its text only.
            Assert.Contains(@"Hello \ul under\ul0  world", rtf);
            // Written RTF reads back to the same RTF.
            Assert.Equal(rtf, RtfFilter.Filter(rtf, RtfFormat.CxEdit, RtfFeatures.All, RtfReaderFlags.None));
        }

        [Fact]
        public void PlainTextComesBackAsText()
        {
            // Null input gives an empty string, not null.
            Assert.Equal(string.Empty, RtfFilter.Filter(null, RtfFormat.CxEdit, RtfFeatures.All, RtfReaderFlags.None));
            // A document holding only text comes back as that text, without RTF wrapping.
            Assert.Equal("abc", RtfFilter.Filter(@"{\rtf1\ansi abc}", RtfFormat.CxEdit, RtfFeatures.All, RtfReaderFlags.None));
        }
    }

    public class NaturalOrder
    {
        [Fact]
        public void NumbersInNamesSortByValue()
        {
            var names = new List<string> { "item10", "item2", "item1", "item2a", "beam" };
            // Digit runs compare by value, so "item2" sorts before "item10". "item2a", with more
            // text after the same number, follows "item2", and "beam" comes before the "item"
            // names by its letters.
            names.Sort(new NaturalComparer());
            Assert.Equal(new[] { "beam", "item1", "item2", "item2a", "item10" }, names);
        }
    }

    public class PropertyGrid
    {
        /// <summary>
        /// Two public properties with initial values, so the grid has known rows and values to
        /// show.
        /// </summary>
        public class Sample
        {
            public string Name { get; set; } = "Wall";
            public double Length { get; set; } = 2.5;
        }

        [Fact]
        public void ShowsTheObjectsPropertiesInAForm()
        {
            var sample = new Sample();
            using (var form = new Form())
            {
                var grid = new McsPropertyGrid { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                // Set after Show and followed by DoEvents, so the grid builds its rows before a
                // row is selected.
                grid.SelectedObject = sample;
                Application.DoEvents();

                // For an existing name, SetSelectedRow returns a row and GetSelectedProperty then
                // describes that property, whose value on sample reads 2.5. An unknown name gives
                // null.
                Assert.NotNull(grid.SetSelectedRow("Length"));
                Assert.Equal("Length", grid.GetSelectedProperty().Name);
                Assert.Equal(2.5, grid.GetSelectedProperty().GetValue(sample));
                Assert.Null(grid.SetSelectedRow("NoSuchProperty"));
            }
        }

        [Fact]
        public void DeletingOnePropertysStandardValuesKeepsTheOthers()
        {
            var grid = new McsPropertyGrid();
            var b = new List<string> { "b1" };
            // Standard values are kept per property name; the grid is never shown in this test.
            grid.SetStandartValuesForProperty("A", new List<string> { "a1" });
            grid.SetStandartValuesForProperty("B", b);
            Assert.True(grid.DeleteStandartValuesForProperty("A"));
            Assert.Null(grid.GetStandartValuesOfProperty("A"));
            // Deleting A returns true, and B still returns the very list instance that was passed
            // in.
            Assert.Same(b, grid.GetStandartValuesOfProperty("B"));
        }
    }

    public class ArchitectureAndSymbols
    {
        /// <summary>
        /// A minimal material with a name and no hatch, enough to fill a layer.
        /// </summary>
        class Material : Pelvira.Architecture.IMaterial
        {
            public string Name => "Brick";
            public string Category => "";
            public int Priority => 0;
            public Pelvira.Geometry.EntityGeometry Hatch => null;
        }

        [Fact]
        public void ClearingALayersMaterialCanBeCancelled()
        {
            var layer = new Pelvira.Architecture.MaterialLayer { Material = new Material() };
            // Setting Cancel in MemberChanging turns the assignment of null into a no-op.
            layer.MemberChanging += (s, e) => e.Cancel = true;
            layer.Material = null;
            Assert.NotNull(layer.Material);
        }

        [Fact]
        public void AssigningAWallItsOwnLayersKeepsThem()
        {
            var wall = new Pelvira.Architecture.McPTWall();
            wall.Materials.Add(new Pelvira.Architecture.MaterialLayer(0.25));
            // Assigning the wall its own collection back keeps its one layer.
            wall.Materials = wall.Materials;
            Assert.Equal(1, wall.Materials.Count);
        }

        [Fact]
        public void ALoopStoredInACollectionGivesItsArea()
        {
            // A 4×4 square in the XY plane, area 16.
            var square = new Pelvira.Geometry.Polyline3d(new[] { new Pelvira.Geometry.Point3d(0, 0, 0),
                new Pelvira.Geometry.Point3d(4, 0, 0), new Pelvira.Geometry.Point3d(4, 4, 0), new Pelvira.Geometry.Point3d(0, 4, 0) });
            // A collection with a null owner and one empty loop. Replacing item 0 through the
            // indexer must store the new loop, so its area can be read back.
            var loops = new Pelvira.Symbols.LocationLoopsCollection(null) { new Pelvira.Symbols.LocationLoops() };
            loops[0] = new Pelvira.Symbols.LocationLoops(square);
            Assert.Equal(16.0, loops[0].GetArea(), 9);
        }

        [Fact]
        public void ANativeBasedObjectSavesItsExtensionClassId()
        {
            var classId = Guid.NewGuid();
            var stream = new Pelvira.McStream();
            // write puts the class id into the stream. After the bytes pass through ToByteArray
            // and FromRawData, read on an object made with Guid.Empty restores the id into
            // m_ExtClassTypeID.
            Assert.Equal(Pelvira.hresult.s_Ok, new Pelvira.Objects.McCustomNativeBase(classId).write(stream));
            var read = new Pelvira.Objects.McCustomNativeBase(Guid.Empty);
            Assert.Equal(Pelvira.hresult.s_Ok, read.read(Pelvira.McStream.FromRawData(stream.ToByteArray())));
            Assert.Equal(classId, read.m_ExtClassTypeID);
        }
    }
}
