using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Action3D.Tests
{
    // The host with Action3D.dll loaded, its input scripted; each test has its own home, so its own
    // registry, where the test manager's key Software\testManager is made unless a test says not.
    public class Action3DTests : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
        private static readonly string Cfg = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name;
        private readonly string m_home = Path.Combine(Path.GetTempPath(), "Action3D.Tests." + Guid.NewGuid().ToString("N"));
        private string Key => Path.Combine(m_home, ".mono/registry/CurrentUser/software/testmanager");

        public Action3DTests()
        {
            Directory.CreateDirectory(Key);
        }

        public void Dispose()
        {
            Directory.Delete(m_home, true);
        }

        private string Host(string input)
        {
            return HostProcess.Run(input, m_home, HostProcess.Bin("031_Action3D", "Action3D.dll"));
        }

        /// <summary>The result the last test command left for the test manager.</summary>
        private string Result()
        {
            string values = File.ReadAllText(Path.Combine(Key, "values.xml"));
            return Regex.Match(values, "name=\"resultType\"\\s+type=\"string\">([^<]*)<").Groups[1].Value;
        }

        [Fact]
        public void InfoCommandsListTheChecks()
        {
            string output = Host("3DCOMPARE_INFO\n3DACTION_INFO\n");
            Assert.Contains("3D FUNCTIONS INITIALIZE", output);
            Assert.Contains("003 3DCOMPARE_STATUS_OK", output);
            Assert.Contains("002 3DTRANSFORM_DEPENDENT", output);
        }

        [Theory]
        [InlineData("3DCOMPARE_VOLUME")]
        [InlineData("3DCOMPARE_BOUND")]
        [InlineData("3DCOMPARE_STATUS")]
        [InlineData("3DTRANSFORM")]
        [InlineData("3DTRANSFORM_DEPENDENT")]
        [InlineData("test_ippm3d_PtOnPlane")] // the in-part standard is off: nothing to place
        [InlineData("test_Coincident")] // none of its curves: no pair to constrain
        public void ChecksWithoutFailingPartsPass(string command)
        {
            // A thread test on a drawing without its solid fails first, so the pass is this command's.
            Host("test_Thread_3Dhole\n" + command + "\n");
            Assert.Equal("1", Result());
        }

        [Fact]
        public void ThreadTestFailsWithoutThePreparedSolid()
        {
            Host("3DCOMPARE_VOLUME\ntest_Thread_3Dhole\n");
            Assert.Equal("0", Result());
        }

        [Theory]
        [InlineData("test_3dAngle")]
        [InlineData("test_3dMate")]
        [InlineData("test_3dInsert")]
        [InlineData("test_fix")]
        [InlineData("test_3dExtrude_1")]
        [InlineData("test_DEPENDENCIES_WPL")]
        [InlineData("test_3dSection")] // its views are missing: the failure must be recorded
        public void TestsFailWithoutTheirParts(string command)
        {
            Host("3DCOMPARE_VOLUME\n" + command + "\n");
            Assert.Equal("0", Result());
        }

        [Theory]
        [InlineData("test_union_solid", "union")]
        [InlineData("test_slice_surf", "slice")]
        public void ModellingTestsDriveTheirCommand(string command, string driven)
        {
            string output = Host("3DCOMPARE_VOLUME\n" + command + "\n");
            Assert.Contains("Unknown command \"" + driven + "\"", output);
            Assert.Equal("0", Result());
        }

        [Fact]
        public void BlockConstraintPhaseTwoStartsPhaseThree()
        {
            // Phase 2 finds no block made by phase 1, then runs the command again for phase 3.
            string output = Host("3DCOMPARE_VOLUME\ntest_3dBlockMate\n2\n3\n");
            Assert.Equal(2, Regex.Matches(output, "Enter phase number").Count);
            Assert.Equal("0", Result());
        }

        [Fact]
        public void NoResultIsWrittenWithoutTheTestManagersKey()
        {
            Directory.Delete(Key);
            Host("3DCOMPARE_VOLUME\n");
            Assert.False(Directory.Exists(Key));
        }
    }
}
