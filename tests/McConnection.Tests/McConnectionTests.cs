using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Xunit;

// The PortTable tests, like EquipmentLibraryTests, run the plug-in in this process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace McConnection.Tests
{
    // The host with TestTool.dll and McConnection.dll loaded, the commands typed at its prompt as a
    // user types them: points as "x,y", objects picked by handle ("0x1": the first object of the
    // drawing), "x" cancels the next placing. T_SELECT and T_GET_TYPE name the object of a handle.
    // The PortTable tests run the commands in this process instead, to look at the table while it is up.
    public class McConnectionTests : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
        private static readonly string Bin = "/bin/" + new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name + "/";
        private readonly string m_home = Path.Combine(Path.GetTempPath(), "McConnection.Tests." + Guid.NewGuid().ToString("N"));

        public McConnectionTests()
        {
            Directory.CreateDirectory(m_home);
        }

        public void Dispose()
        {
            Directory.Delete(m_home, true);
        }

        private string Host(string input)
        {
            string output = HostProcess.Run(input, m_home, HostProcess.Bin("stubs/Host", "TestTool.dll"), HostProcess.Bin("033_McConnection", "McConnection.dll"));
            Assert.DoesNotContain("; error:", output);
            Assert.DoesNotContain("Unknown command", output);
            return output;
        }

        /// <summary>The type names T_GET_TYPE gives for the object of a handle.</summary>
        private static string TypeOf(string handle) => "T_SELECT\n" + handle + "\nT_GET_TYPE\n";

        [Fact]
        public void PortIsPlacedAtThePoint()
        {
            string output = Host("Port\n10,20\nx\n" + TypeOf("0x1"));
            Assert.Contains("McConnection.McConnectorObj2", output);
        }

        [Fact]
        public void TraceIsPlacedBetweenTwoPorts()
        {
            // Ports 0x1 and 0x2 are placed, the third is cancelled (0x3); the trace picks both ports.
            string output = Host("Port\n0,0\n10,0\nx\nTrace\n0x1\n0x2\nx\n" + TypeOf("0x4"));
            Assert.Contains("McConnection.McTraceObj2", output);
        }

        [Fact]
        public void TracingIsRebuiltOverTheSelectedTrace()
        {
            string output = Host("Port\n0,0\n10,0\nx\nTrace\n0x1\n0x2\nx\nT_SELECT\n0x4\nTracingAdd\n");
            Assert.Contains("Select engineering network object", output);
        }

        [Fact]
        public void TraceExtendedToAPortIsFixedThere()
        {
            // Port 0x1 (0x2 cancelled), a free trace 0x3 extended onto the port: its end is then fixed.
            string output = Host("Port\n20,0\nx\nTrace\n0,0\n10,0\n\nx\nT_SELECT\n0x3\nExtendTrace\n0x1\nT_SELECT\n0x3\nExtendTrace\n");
            Assert.Contains("Unable to extend fixed trace", output);
        }

        [Fact]
        public void TraceOfOnePointIsNotPlaced()
        {
            string output = Host("Trace\n0,0\n\n" + TypeOf("0x1"));
            Assert.Contains("Next point", output);
            Assert.DoesNotContain("McConnection.McTraceObj2", output);
        }

        [Fact]
        public void EquipmentIsPlacedWithItsDirection()
        {
            string output = Host("Equipment\n5,5\n10,5\nx\n" + TypeOf("0x1"));
            Assert.Contains("McConnection.McEquipmentObj2", output);
        }

        /// <summary>McConnection loaded in this process through the application's loader (internal to the API), as stubs/Host loads it.</summary>
        internal static void Load()
        {
            object loader = typeof(McContext).Assembly.GetType("Pelvira.AssemblyManaging").GetProperty("gpNetLoader").GetValue(null);
            loader.GetType().GetMethod("LoadDLL", new[] { typeof(string), typeof(Assembly).MakeByRefType() })
                .Invoke(loader, new object[] { typeof(Main).Assembly.Location, null });
        }

        /// <summary>A command run in this process as the host runs it, by name, its points read from the lines given.</summary>
        private static void Run(string command, string answers = "")
        {
            Load();
            Console.SetIn(new StringReader(answers));
            McContext.ExecuteCommand(command, false);
        }

        internal static T Field<T>(object obj, string name) => (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

        private static McConnectorObj2 Port(ListViewItem row) => (McConnectorObj2)((McObjectId)row.Tag).GetObject();

        /// <summary>
        /// The rows of PortTable's first list while it is up (act may work in the table first), by the point of
        /// each listed port. Then the button named closes the table.
        /// </summary>
        private static Dictionary<Point3d, ListViewItem> PortTable(string button = "buttonCancel", Action<ConnectorsTableForm> act = null)
        {
            Run("PORTTABLE");
            ConnectorsTableForm form = Application.OpenForms.OfType<ConnectorsTableForm>().Single();
            act?.Invoke(form);
            var rows = Field<ListView>(form, "listView1").Items.Cast<ListViewItem>().ToDictionary(r => Port(r).ucsOrigin);
            Field<Button>(form, button).PerformClick();
            return rows;
        }

        [Fact]
        public void PortTableOpensOverThePlacedPorts()
        {
            Run("PORT", "0,0\n10,0\nx\n");
            Dictionary<Point3d, ListViewItem> rows = PortTable();
            Assert.Subset(rows.Keys.ToHashSet(), new HashSet<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 0) });
            // A port erased from the drawing leaves the table.
            Port(rows[new Point3d(10, 0, 0)]).DbEntity.Erase();
            Assert.DoesNotContain(new Point3d(10, 0, 0), PortTable().Keys);
        }

        [Fact]
        public void AConnectionMadeInPortTableIsReadBack()
        {
            Run("PORT", "20,0\n30,0\nx\n");
            Point3d from = new Point3d(20, 0, 0), to = new Point3d(30, 0, 0);
            // The port at 20,0 dragged from the first list onto the port at 30,0 in the second, then OK.
            Dictionary<Point3d, ListViewItem> rows = PortTable("buttonOk", form =>
            {
                var list2 = Field<ListView>(form, "listView2");
                list2.Items.Cast<ListViewItem>().Single(r => Port(r).ucsOrigin == to).Selected = true;
                var args = new object[] { new List<McDynPropObject2> { list2.Items.Cast<ListViewItem>().Select(Port).Single(p => p.ucsOrigin == from) }, null };
                form.GetType().GetMethod("MakeDragTextFromObjects", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
                form.GetType().GetMethod("listView2_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { list2, new DragEventArgs(new DataObject(args[1]), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move) });
            });
            Dictionary<Point3d, ListViewItem> again = PortTable();
            Assert.Equal(new[] { Port(rows[to]).ObjNetId }, Field<List<uint>>(again[from], "IdsNetTo"));
            Assert.Equal(new[] { Port(rows[from]).ObjNetId }, Field<List<uint>>(again[to], "IdsNetTo"));
        }
    }
}
