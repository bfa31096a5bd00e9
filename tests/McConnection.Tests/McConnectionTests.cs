using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace McConnection.Tests
{
    // The host with TestTool.dll and McConnection.dll loaded, the commands typed at its prompt as a
    // user types them: points as "x,y", objects picked by handle ("0x1": the first object of the
    // drawing), "x" cancels the next placing. T_SELECT and T_GET_TYPE name the object of a handle.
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

        [Fact]
        public void PortTableOpensOverThePlacedPorts()
        {
            Host("Port\n0,0\nx\nPortTable\n");
        }
    }
}
