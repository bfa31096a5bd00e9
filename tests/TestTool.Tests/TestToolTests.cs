using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace TestTool.Tests
{
    // The host with TestTool.dll loaded, TestSend and TestLog, started as a user starts them, their
    // input scripted; each test has its own home, so its own registry.
    public class TestToolTests : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));
        // The host and the part are those of the tests' own build (bin/<folder>).
        private static readonly string Bin = "/bin/" + new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Name + "/";
        private readonly string m_home = Path.Combine(Path.GetTempPath(), "TestTool.Tests." + Guid.NewGuid().ToString("N"));

        public TestToolTests()
        {
            Directory.CreateDirectory(m_home);
        }

        public void Dispose()
        {
            Directory.Delete(m_home, true);
        }

        private Process Start(string exe, string args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Root, exe) + "\" " + args)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                UseShellExecute = false, WorkingDirectory = m_home,
            };
            info.EnvironmentVariables["HOME"] = m_home;
            return Process.Start(info);
        }

        private string Run(string exe, string args, string input = "")
        {
            using (Process p = Start(exe, args))
            {
                p.StandardInput.Write(input);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return output;
            }
        }

        private string Host(string input)
        {
            return Run("stubs/Host" + Bin + "Host.exe", "\"" + Path.Combine(Root, "020_TestTool" + Bin + "TestTool.dll") + "\"", input + "QUIT\n");
        }

        /// <summary>A value the tools left in the registry (Mono keeps it under HOME).</summary>
        private string Registry(string name)
        {
            string values = File.ReadAllText(Path.Combine(m_home, ".mono/registry/CurrentUser/software/testtool/values.xml"));
            return Regex.Match(values, "name=\"" + name + "\"\\s+type=\"string\">([^<]*)<").Groups[1].Value;
        }

        /// <summary>T_LOADTESTTABLE of a file with the columns and rows given (two rows Name;Value by default), every row asked for.</summary>
        private string LoadTable(string columns = "Name;Value", string rows = "a;1\nb;2\n")
        {
            string csv = Path.Combine(m_home, "rows.csv");
            File.WriteAllText(csv, columns + "\n" + rows);
            return "T_LOADTESTTABLE\n" + csv + "\n" + columns + "\n0\n";
        }

        /// <summary>
        /// A TEST table whose T_COMMON_TEST row runs T_LOADTESTTABLE: the table it makes (handle 0x2) is
        /// coloured as passed.
        /// </summary>
        private string PassedObject()
        {
            string rows = Path.Combine(m_home, "rows2.csv");
            File.WriteAllText(rows, "Name;Value\na;1\n");
            return LoadTable("Команда;Параметры;Объекты", "T_LOADTESTTABLE;;\n") + "T_COMMON_TEST\n0\n" + rows + "\nName;Value\n0\n";
        }

        [Fact]
        public void TestListsTheCommands()
        {
            string output = Host("TEST\n");
            Assert.Contains("T_LOADTESTTABLE - загрузка тестовой таблицы", output);
            Assert.Contains("T_DELETE_TEMP_FILE - удалить файл", output);
        }

        [Fact]
        public void LoadTestTableAddsTheRowsThatGetTestRowsCounts()
        {
            string output = Host(LoadTable() + "T_GETTESTROWS\n");
            Assert.Contains("Используемые колонки:", output);
            Assert.Equal("2", Registry("TESTROWS"));
        }

        [Fact]
        public void LoadingRowsTheTableHoldsAddsNone()
        {
            Host(LoadTable() + LoadTable() + "T_GETTESTROWS\n");
            Assert.Equal("2", Registry("TESTROWS"));
        }

        [Fact]
        public void DelRowsTableDeletesTheRowsOfItsColour()
        {
            Host(LoadTable() + "T_DEL_FALSE_ROWSTABLE\nT_GETTESTROWS\n");
            Assert.Equal("2", Registry("TESTROWS"));
            // T_IS_CREATE_CHECK of row 1 finds the one object (the table) and marks the row passed.
            Host(LoadTable("Объекты;N", "0x1;0\n0x1;1\n") + "T_COMMON_COMPARE_COUNT_F\nОбъекты\nN\n1\nT_IS_CREATE_CHECK\n1\nОбъекты\nT_DEL_TRUE_ROWSTABLE\nT_GETTESTROWS\n");
            Assert.Equal("1", Registry("TESTROWS"));
        }

        [Fact]
        public void SetTestResReportsPassOrFail()
        {
            Assert.Contains("TESTSUCCES", Host("T_SET_TEST_RES\n1\n"));
            Assert.Equal("1", Registry("resultType"));
            Assert.Contains("TESTERROR", Host("T_SET_TEST_RES\nyes\n"));
            Assert.Equal("0", Registry("resultType"));
        }

        [Fact]
        public void SelectByHandleThenGetHandleAndTypeOfTheTable()
        {
            string output = Host(LoadTable() + "T_SELECT\n0x1\nT_GET_HANDLE\nT_GET_TYPE\n");
            Assert.Contains("0x1\n", output.Replace("\r", ""));
            Assert.Contains("Pelvira.Symbols.Tables.McTable", output);
        }

        [Fact]
        public void OpenReportsWhetherTheDrawingOpened()
        {
            string dwg = Path.Combine(m_home, "a.dwg");
            Assert.Contains("TESTSUCCES", Host("T_SAVE\n" + dwg + "\nT_OPEN\n" + dwg + "\n"));
            Assert.Contains("TESTERROR", Host("T_OPEN\n" + Path.Combine(m_home, "none.dwg") + "\n"));
        }

        [Fact]
        public void DelObjectsErasesTheObjectsOfItsColourAndClearColorStyleUncolours()
        {
            string colour = "T_SELECT\n0x2\nT_GET_COLOR\n";
            Assert.Contains("intARGB:-5374161", Host(PassedObject() + "T_DEL_FALSE_OBJECTS\n" + colour));
            string output = Host(PassedObject() + "T_DEL_TRUE_OBJECTS\n" + colour + "T_SELECT\n0x1\nT_GET_COLOR\n");
            Assert.DoesNotContain("intARGB:-5374161", output);
            Assert.Contains("intARGB:-33554432", output);
            Assert.Contains("intARGB:-33554432", Host(PassedObject() + "T_CLEAR_COLOR_STYLE\nT_DEL_TRUE_OBJECTS\n" + colour));
        }

        [Fact]
        public void CompareCountFailsAndMarksTheRowsWithAnotherCount()
        {
            // "0x1" names one handle with no trailing ';': a count of 0 matches, 1 does not.
            string compare = LoadTable("Объекты;N", "0x1;0\n0x1;1\n") + "T_COMMON_COMPARE_COUNT_F\nОбъекты\nN\n0\n";
            Assert.Contains("TESTERROR", Host(compare + "T_DEL_FALSE_ROWSTABLE\nT_GETTESTROWS\n"));
            Assert.Equal("1", Registry("TESTROWS"));
            // T_CLEAR_COLOR_STYLE clears the mark.
            Host(compare + "T_CLEAR_COLOR_STYLE\nT_DEL_FALSE_ROWSTABLE\nT_GETTESTROWS\n");
            Assert.Equal("2", Registry("TESTROWS"));
        }

        [Fact]
        public void CompareCountFailsARowWithoutItsCount()
        {
            Assert.Contains("TESTERROR", Host(LoadTable("Объекты;N", "0x1;\n") + "T_COMMON_COMPARE_COUNT_F\nОбъекты\nN\n0\n"));
        }

        [Fact]
        public void ExecEndsWhenTheCommandPrintsMoreThanAPipeHolds()
        {
            // The test's cmd.exe, first in PATH, prints about 600 kB whatever it is asked to run.
            string cmd = Path.Combine(m_home, "cmd.exe"), path = Environment.GetEnvironmentVariable("PATH");
            File.WriteAllText(cmd, "#!/bin/sh\nseq 1 100000\n");
            Process.Start("chmod", "+x \"" + cmd + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", m_home + ":" + path);
            try
            {
                using (Process host = Start("stubs/Host" + Bin + "Host.exe", "\"" + Path.Combine(Root, "020_TestTool" + Bin + "TestTool.dll") + "\""))
                {
                    host.StandardInput.Write("T_EXEC\ndir\nQUIT\n");
                    host.StandardInput.Close();
                    bool ended = host.WaitForExit(30000);
                    if (!ended)
                        host.Kill();
                    Assert.True(ended);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void CloseActiveLeavesTheOtherDocumentAndCloseAllLeavesANewOne()
        {
            string dwg = Path.Combine(m_home, "a.dwg");
            File.WriteAllText(dwg, "");
            Host(LoadTable() + "T_OPEN\n" + dwg + "\nT_CLOSEACTIVE\nT_GETTESTROWS\n");
            Assert.Equal("2", Registry("TESTROWS"));
            Host(LoadTable() + "T_OPEN\n" + dwg + "\nT_CLOSEALL\nT_GETTESTROWS\n");
            Assert.Equal("0", Registry("TESTROWS"));
        }

        [Fact]
        public void CompareWantsTwoObjects()
        {
            Assert.Contains("Не 2 объекта", Host("T_COMPARE\n"));
        }

        [Fact]
        public void TestLogWritesStyledEntries()
        {
            Run("014_TestLog" + Bin + "TestLog.exe", "newlog=run.htm bold text=Passed tag=h1 color=red text=Title");
            Assert.Equal("<p style=\"color:#000;font-weight:bold\">Passed</p>\n<h1 style=\"color:red;font-weight:normal\">Title</h1>\n",
                File.ReadAllText(Path.Combine(m_home, "run.htm")).Replace("\r", ""));
            // The log's name is kept for the next run.
            Run("014_TestLog" + Bin + "TestLog.exe", "text=Next");
            Assert.EndsWith("Next</p>\n", File.ReadAllText(Path.Combine(m_home, "run.htm")).Replace("\r", ""));
        }

        [Fact]
        public void TestLogReportsALogItCannotWrite()
        {
            string output = Run("014_TestLog" + Bin + "TestLog.exe", "newlog=no/such/dir/run.htm");
            Assert.Contains("no/such/dir", output);
            Assert.Equal("no/such/dir/run.htm", Registry("logName"));
        }

        [Fact]
        public void TestSendTypesItsArgumentsIntoTheRunningApplication()
        {
            using (Process host = Start("stubs/Host" + Bin + "Host.exe", "\"" + Path.Combine(Root, "020_TestTool" + Bin + "TestTool.dll") + "\""))
            {
                Thread.Sleep(5000);
                Assert.Equal("", Run("013_TestSend" + Bin + "TestSend.exe", "T_SET_TEST_RES 1"));
                host.StandardInput.Write("QUIT\n");
                host.StandardInput.Close();
                Assert.Contains("TESTSUCCES", host.StandardOutput.ReadToEnd());
                Assert.True(host.WaitForExit(60000));
            }
        }

        [Fact]
        public void TestSendWithoutTheApplicationFails()
        {
            Assert.Contains("is not running", Run("013_TestSend" + Bin + "TestSend.exe", "TEST"));
        }
    }
}
