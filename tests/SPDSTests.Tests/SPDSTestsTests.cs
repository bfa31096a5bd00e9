/*
 * Runs the host process with TestTool.dll and SPDSTests.dll loaded, feeds it scripted console
 * input, and checks its text output. Each test gets its own temporary home directory: the
 * constructor creates it and Dispose deletes it with everything in it, including the CSV tables
 * the tests write. LoadTable produces the input that loads a TEST table. The family's test command
 * is appended to the same input string, so it runs over the rows loaded just before it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SPDSTests.Tests
{
    // The host with TestTool.dll and SPDSTests.dll loaded, its input scripted: a TEST table is
    // loaded from a file, then a family's test runs over its rows.
    public class SPDSTestsTests : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
        private static readonly string Cfg = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own GUID-named home.
        /// </summary>
        private readonly string m_home = Path.Combine(Path.GetTempPath(), "SPDSTests.Tests." + Guid.NewGuid().ToString("N"));

        public SPDSTestsTests()
        {
            Directory.CreateDirectory(m_home);
        }

        public void Dispose()
        {
            Directory.Delete(m_home, true);
        }

        private string Host(string input)
        {
            // Carriage returns are removed so the expected strings can use plain \n line ends.
            return HostProcess.Run(input, m_home, HostProcess.Bin("023_SPDSTests", "TestTool.dll"), HostProcess.Bin("023_SPDSTests", "SPDSTests.dll")).Replace("\r", "");
        }

        /// <summary>T_LOADTESTTABLE of a file with the given columns and rows, every row asked for.</summary>
        private string LoadTable(string columns, params string[] rows)
        {
            // The random name keeps several tables within one test from overwriting each other.
            string csv = Path.Combine(m_home, Guid.NewGuid().ToString("N") + ".csv");
            // The file ends with a newline after the last row.
            File.WriteAllText(csv, columns + "\n" + string.Join("\n", rows) + "\n");
            return "T_LOADTESTTABLE\n" + csv + "\n" + columns + "\n0\n";
        }

        /// <summary>
        /// The columns of the PPR family's test table.
        /// </summary>
        private const string PprColumns = "Стек;Команда;Построения;Объекты;Образец";

        [Fact]
        public void PprRowRunsItsCommandAndRecordsWhatItCreated()
        {
            // The row's command is T_LOADTESTTABLE, which creates a table: its handle is recorded.
            string ab = Path.Combine(m_home, "ab.csv");
            // A second table, which the row's own T_LOADTESTTABLE command loads while the test
            // runs.
            File.WriteAllText(ab, "A;B\n1;2\n");
            // After T_PPR_CREATE_AREAS and its 0, the remaining lines answer the row command's
            // prompts: the second file's path, its columns and 0, then empty lines.
            string output = Host(LoadTable(PprColumns, ";T_LOADTESTTABLE;x;;") + "T_PPR_CREATE_AREAS\n0\n" + ab + "\nA;B\n0\n\n\n");
            Assert.Contains("Строка 1\nT_LOADTESTTABLE --  x\n", output);
            Assert.Contains("СОЗДАЛ 1", output);
            Assert.Contains("TESTSUCCES - Success", output);
        }

        [Fact]
        public void PprRowWithAnEmptyConstructionTokenFailsTheTest()
        {
            // The two spaces in "a  b" leave an empty token between them. The resulting exception
            // is printed, and the test reports TESTERROR.
            string output = Host(LoadTable(PprColumns, ";T_NONE;a  b;;") + "T_PPR_CREATE_AREAS\n0\n");
            Assert.Contains("Exception System.IndexOutOfRangeException", output);
            Assert.Contains("TESTERROR", output);
        }

        [Fact]
        public void AxisAddMarkerTypesTheMarkerDialogOfEachRow()
        {
            // Two rows: the first has object 0x1 and marker A, the second has no objects at all.
            string output = Host(LoadTable("Стек;Объекты;Маркер1;Маркер2;Образец", ";0x1;A;;", ";;;;") + "T_AXIS_ADDMARKER\n0\n");
            Assert.Contains("Строка 1\nobj=0x1\nw Дополнительные маркеры/#32770/0/go>/RICHEDIT/0/stA\n"
                + "w Дополнительные маркеры/#32770/0/go>ОК/Button/0/bc0\nw Дополнительные маркеры/#32770/0/go>Отмена/Button/0/bc0\n", output);
            // The dialog input is written before the marker command runs, and that command is not
            // registered in this host.
            Assert.Contains("Unknown command \"spaddmarker\"", output);
            // The row without objects is reported and skipped, and the test still ends in success.
            Assert.Contains("Строка 2\nНе указаны объекты\nTESTSUCCES - Success", output);
        }

        [Fact]
        public void AxisAddMarkerTypesTheSecondMarkerIntoTheSecondDialog()
        {
            string output = Host(LoadTable("Стек;Объекты;Маркер1;Маркер2;Образец", ";0x1;A;B;") + "T_AXIS_ADDMARKER\n0\n");
            // With a second marker, B is typed into the dialog that follows the first dialog's OK.
            Assert.Contains("w Дополнительные маркеры/#32770/0/go>ОК/Button/0/bc0\nw Дополнительные маркеры/#32770/0/go>/RICHEDIT/0/stB\n", output);
        }

        [Fact]
        public void AxisOrientPassesAOneDigitConstructionAsANumber()
        {
            // The one-digit construction value 5 reaches the command as num=5.
            string output = Host(LoadTable("Стек;Основа;Построения;Объекты;Образец", ";0x1;5;;") + "T_AXIS_CLINEORIENT\n0\n");
            Assert.Contains("obj=0x1 num=5 opt=\n", output);
        }

        [Fact]
        public void CheckImRegistersTheStartAndAnalyzePairs()
        {
            // The START command is sent twice, once before and once after the registration
            // command.
            string output = Host("T_CHECK_IM_TEST_SELECT_START\nT_CHECK_IM_TEST_REGISTER_COMMANDS\nT_CHECK_IM_TEST_SELECT_START\n");
            // Before registration the pair is unknown; after it, START runs the tested command
            // (025's, which is not loaded).
            Assert.Contains("Unknown command \"T_CHECK_IM_TEST_SELECT_START\"", output);
            // This second message comes from the registered START trying to run its tested
            // command.
            Assert.Contains("Unknown command \"CHECK_IM_TEST_SELECT\"", output);
        }
    }
}
