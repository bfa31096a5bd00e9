// Shared by the plug-ins' tests (linked into each test project): starts the application's stand-in
// (stubs/Host) as a user does, the plug-ins named on its command line and its input scripted.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

internal static class HostProcess
{
    /// <summary>The repository, from the test's own bin folder.</summary>
    internal static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));

    /// <summary>The configuration the test is built in (Debug in CI), which the host and the plug-ins share.</summary>
    internal static readonly string Cfg = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name;

    /// <summary>A file a part builds, e.g. Bin("031_Action3D", "Action3D.dll").</summary>
    internal static string Bin(string part, string file) => Path.Combine(Root, part, "bin", Cfg, file);

    /// <summary>The host's output (both streams) for the input, QUIT added; run in home, with HOME there, when given.</summary>
    internal static string Run(string input, string home, params string[] plugins)
    {
        var info = new ProcessStartInfo("mono", "\"" + Bin("stubs/Host", "Host.exe") + "\" \"" + string.Join("\" \"", plugins) + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        if (home != null)
        {
            info.WorkingDirectory = home;
            info.EnvironmentVariables["HOME"] = home;
        }
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(input + "QUIT\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            return output;
        }
    }
}
