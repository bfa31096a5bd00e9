using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Host.Tests
{
    // The application's stand-in started as a user starts it, its input scripted.
    public class HostTests
    {
        private static string Run(string input)
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Host/bin/Debug/Host.exe"));
            bool mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            };
            using (Process host = Process.Start(info))
            {
                host.StandardInput.Write(input);
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
                return output;
            }
        }

        [Fact]
        public void RunsACommandOfALoadedPlugIn()
        {
            // -TextDecoder (037) asks for the code page; an unknown keyword gets its answer.
            string output = Run("-textdecoder\nNoSuchPage\n\u001b\nQUIT\n");
            Assert.Contains("Кодовая страница [Слои/", output);
            Assert.Contains("Неверный выбор ключевого слова.", output);
        }

        [Fact]
        public void DuplicatesDrawnAtThePromptAreDeleted()
        {
            // Two equal lines, two equal circles and one other line; -DeleteDuplicates (011) on all of them.
            string output = Run("line\n0,0\n10,0\nline\n0,0\n10,0\ncircle\n20,0\n5\ncircle\n20,0\n5\nline\n0,5\n10,5\n"
                + "-DeleteDuplicates\nALL\n\n\n\nQUIT\n");
            Assert.Contains("Objects deleted: 2", output);
        }

        [Fact]
        public void UnknownCommandIsAnswered()
        {
            string output = Run("NOSUCHCOMMAND\n");
            Assert.Contains("Unknown command \"NOSUCHCOMMAND\".", output);
            Assert.EndsWith("Command: " + Environment.NewLine, output);
        }
    }
}
