using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

namespace TestTool
{
    /// <summary>
    /// What the test tool reaches outside the drawing: its values in the registry (shared with
    /// TestLog and TestSend), the debug switch, and the application's windows: its command line
    /// (the text shown there, and text typed into it) and its dialogs. The application is the host
    /// program (Host.exe): its command line reads the host's standard input and shows what it
    /// writes to standard output. It shows no dialog windows and has no screen to click.
    /// </summary>
    public static class Windows
    {
        private const string RegistryPath = @"Software\TestTool";

        /// <summary>Handle of the application's command line, its only text window.</summary>
        private static readonly IntPtr CommandLineWindow = new IntPtr(1);
        private const string CommandLineClass = "RichEdit20W";

        /// <summary>Text the command line has shown since it was found (or last cleared).</summary>
        private static StringBuilder s_text;

        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>A value of the tool's registry key; "" when it is not set.</summary>
        public static string GetRegistryValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
                return key?.GetValue(name)?.ToString() ?? "";
        }

        public static void SetRegistryValue(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
                key.SetValue(name, value);
        }

        public static void DebugOn()
        {
            SetRegistryValue("debug", "1");
        }

        public static void DebugOff()
        {
            SetRegistryValue("debug", "0");
        }

        public static bool IsDebug()
        {
            return GetRegistryValue("debug") == "1";
        }

        /// <summary>
        /// Child windows of the application whose class starts with className. The command line is
        /// the only one; from the time it is found, what the application writes is kept as its text.
        /// </summary>
        public static List<IntPtr> getChildWindows(IntPtr parent, string title, string className)
        {
            var windows = new List<IntPtr>();
            if (className != null && CommandLineClass.StartsWith(className, StringComparison.OrdinalIgnoreCase))
            {
                if (s_text == null)
                {
                    s_text = new StringBuilder();
                    Console.SetOut(new KeptWriter(Console.Out));
                }
                windows.Add(CommandLineWindow);
            }
            return windows;
        }

        public static string getTextWindow(IntPtr hWnd)
        {
            if (hWnd != CommandLineWindow || s_text == null)
                return "";
            lock (s_text)
                return s_text.ToString();
        }

        public static bool clearTextWindow(IntPtr hWnd)
        {
            if (hWnd != CommandLineWindow || s_text == null)
                return false;
            lock (s_text)
                s_text.Clear();
            return true;
        }

        /// <summary>
        /// Types text into the application's command line and presses Enter. Keys are written as
        /// in SendKeys: {ENTER}, {ESC}.
        /// </summary>
        public static void executeCommandConsole(string text)
        {
            string keys = Keys(text);
            Type(keys.EndsWith("\n") ? keys : keys + "\n");
        }

        /// <summary>Types text into the window that has the focus: the command line.</summary>
        public static void executeCommand(string text)
        {
            Type(Keys(text));
        }

        /// <summary>
        /// Clicks the screen point "x,y" ({Left}: the left button) to pick an object. The host has
        /// no screen, so nothing is clicked.
        /// </summary>
        public static void selectObject(string text)
        {
        }

        /// <summary>
        /// Acts on a control of a dialog, found by the path "title/class/index/go>text/class/index/action",
        /// and gives back the text the action reads. The host shows no dialog windows, so no
        /// window of the path is found: nothing is done and "" is read.
        /// </summary>
        public static string winAction(string action)
        {
            return "";
        }

        /// <summary>The window action on a dialog opened from the command line: as winAction.</summary>
        public static string winActionConsole(string action)
        {
            return winAction(action);
        }

        /// <summary>Screen rectangle of a window of the application; the host has no windows on a screen.</summary>
        public static bool GetWindowRect(IntPtr hWnd, out RECT rect)
        {
            rect = new RECT();
            return false;
        }

        private static string Keys(string text)
        {
            return text.Replace("{ENTER}", "\n").Replace("{Enter}", "\n").Replace("{ESC}", "\u001b\n").Replace("{Esc}", "\u001b\n");
        }

        /// <summary>
        /// Writes keys to the standard input of the application: this process when it is the host,
        /// else the latest started host that has the test tool loaded (its input must be a pipe: a
        /// terminal would only show the keys).
        /// </summary>
        private static void Type(string keys)
        {
            string input = Assembly.GetEntryAssembly()?.GetName().Name == "Host" ? "/proc/self/fd/0" : ApplicationInput();
            if (input == null)
                throw new InvalidOperationException("The application (Host.exe with TestTool.dll loaded, its input a pipe) is not running.");
            using (var writer = new StreamWriter(new FileStream(input, FileMode.Open, FileAccess.Write), new UTF8Encoding(false)))
                writer.Write(keys);
        }

        private static string ApplicationInput()
        {
            var hosts = new List<Process>();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (!int.TryParse(Path.GetFileName(dir), out int pid) || pid == Process.GetCurrentProcess().Id)
                        continue;
                    if (File.ReadAllText(dir + "/cmdline").Split('\0').Any(a => a.EndsWith("Host.exe"))
                        && File.ReadAllText(dir + "/maps").Contains("TestTool.dll")
                        && new FileInfo(dir + "/fd/0").Exists)
                        hosts.Add(Process.GetProcessById(pid));
                }
                catch (Exception)
                {
                    // A process that ended or that this user may not read is not the application.
                }
            }
            Process host = hosts.OrderBy(p => p.StartTime).LastOrDefault();
            return host == null ? null : "/proc/" + host.Id + "/fd/0";
        }

        /// <summary>Standard output that also keeps what is written as the command line's text.</summary>
        private sealed class KeptWriter : TextWriter
        {
            private readonly TextWriter m_out;

            internal KeptWriter(TextWriter output)
            {
                m_out = output;
            }

            public override Encoding Encoding
            {
                get { return m_out.Encoding; }
            }

            public override void Write(char value)
            {
                lock (s_text)
                    s_text.Append(value);
                m_out.Write(value);
            }

            public override void Write(string value)
            {
                lock (s_text)
                    s_text.Append(value);
                m_out.Write(value);
            }

            public override void Flush()
            {
                m_out.Flush();
            }
        }
    }
}
