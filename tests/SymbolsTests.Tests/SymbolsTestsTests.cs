/*
 * Runs the host process with TestTool.dll and SymbolsTests.dll loaded, feeds it scripted console
 * input, and checks its text output. Each test has its own temporary home, created in the
 * constructor and deleted in Dispose. The first test sends the family's info commands and looks
 * for one listed test per command. The others load a one-row TEST table, then run a create test on
 * it and check the row output and the resultType value stored under the home's registry folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace SymbolsTests.Tests
{
    // The host with TestTool.dll and SymbolsTests.dll loaded, its input scripted; each test has its
    // own home, so its own registry.
    public class SymbolsTestsTests : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
        private static readonly string Cfg = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name;
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own home and therefore
        /// its own registry files.
        /// </summary>
        private readonly string m_home = Path.Combine(Path.GetTempPath(), "SymbolsTests.Tests." + Guid.NewGuid().ToString("N"));

        public SymbolsTestsTests()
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
            return HostProcess.Run(input, m_home, HostProcess.Bin("001_SymbolsTests", "TestTool.dll"), HostProcess.Bin("001_SymbolsTests", "SymbolsTests.dll")).Replace("\r", "");
        }

        [Fact]
        public void InfoCommandsListTheirTests()
        {
            // Nine info commands in one run. Each assertion below checks one line from a different
            // command's list.
            string output = Host("T_DIM_CREATE\nT_HATCH_CREATE\nTEST_TABLE_CREATE\nT_NOTE_CREATE\nT_ROUGHNESS_CREATE\nT_SYMBOLS_CREATE\nT_VIEWS_CREATE\nT_WELD_CREATE\nT_LIBRARY_CREATE\n");
            Assert.Contains("014 T_DIM_CREATE_DIMLINEAR - Линейный", output);
            Assert.Contains("005 T_HATCH_CREATE_GBORDER - Граница грунта", output);
            Assert.Contains("T_TABLE_CREATE_TABLEBYPARAMS", output);
            Assert.Contains("007 T_NOTE_CREATE_NOTES - Нет. Создание узловой секущей выноски", output);
            Assert.Contains("002 T_ROUGHNESS_CREATE_NEW - Нет. Создание новой штриховки", output);
            Assert.Contains("007 T_SYMBOLS_CREATE_MARK - Нет. ", output);
            Assert.Contains("003 T_VIEWS_CREATE_EVIEW - Нет. ", output);
            Assert.Contains("005 T_WELD_CREATE_EDGEPREPARATION - Нет. ", output);
            Assert.Contains("T_LIBRARY_CREATE_ALLSIZE - Вставляет все типоразмеры", output);
        }

        /// <summary>The anchor create test on a TEST table row: the symbol command makes no object here, so it fails.</summary>
        [Fact]
        public void CreateTestRunsTheRowAndFailsWhenNoSymbolIsMade()
        {
            const string columns = "Стек;Построение;Маркер1;Маркер2;Стрелка1;Стрелка2;А1;А2;Б1;Б2;Объекты;Образец";
            string csv = Path.Combine(m_home, "anchor.csv");
            // One row: Стек and Построение are 0x1, Объекты is 0x5, and every other column is
            // empty.
            File.WriteAllText(csv, columns + "\n0x1;0x1;;;;;;;;;0x5;\n");
            // After the table is loaded, the anchor test command runs with the answer 1.
            string output = Host("T_LOADTESTTABLE\n" + csv + "\n" + columns + "\n0\nT_UTILITS_CREATE_ANCHOR\n1\n");
            Assert.Contains("Строка 1\nspanchor  WM=DLG,WM_COMMAND,IDOK OBJ=0x1\n", output);
            Assert.Contains("TESTERROR - Создано объектов: 0", output);
            // The host keeps its registry under the home's .mono folder, so the file belongs to
            // this test's home alone.
            string values = File.ReadAllText(Path.Combine(m_home, ".mono/registry/CurrentUser/software/testtool/values.xml"));
            // After the failing run, resultType is stored as the string 0.
            Assert.Matches("name=\"resultType\"\\s+type=\"string\">0<", values);
        }

        /// <summary>The weld edge preparation test on a TEST table row whose edge is not in the drawing: the row fails.</summary>
        [Fact]
        public void WeldEdgeTestFailsTheRowWhoseEdgeIsMissing()
        {
            const string columns = "ГОСТ;Тип;Подтип;Кромка;Направление(точка);Объекты";
            string csv = Path.Combine(m_home, "edge.csv");
            // The row names edge 0x7, which the drawing does not contain.
            File.WriteAllText(csv, columns + "\n1;2;0;0x7;0x1;\n");
            string output = Host("T_LOADTESTTABLE\n" + csv + "\n" + columns + "\n0\nT_WELD_CREATE_EDGEPREPARATION_MCAD\n1\n");
            // The exception is printed under the row and then repeated as the reason of the
            // TESTERROR.
            Assert.Contains("Строка 1\nException System.NullReferenceException", output);
            Assert.Contains("TESTERROR - Exception System.NullReferenceException", output);
        }
    }
}
