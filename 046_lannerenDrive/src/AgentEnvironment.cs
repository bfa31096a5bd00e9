/*
 * Answers questions about the local machine for the agent: where its executable lives, whether a
 * TCP port is busy or falls in a range the OS reserves, and which process owns a port. The path
 * lookups and the exclusion-range list are cached in static fields. The path caches take no lock,
 * while the range list is built and read under _locker. Port owners and exclusion ranges come from
 * running netstat and netsh through cmd and parsing their text output, so each real query starts a
 * child process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
  public class AgentEnvironment
  {
    /// <summary>
    /// Guards every read and rebuild of _portExclusionRanges inside IsPortInExcludedPortRange.
    /// </summary>
    private static readonly object _locker = new object();
    private static string _executingDirectory;
    private static string _executingProcess;
    /// <summary>
    /// Inclusive start/end pairs parsed from netsh output; null until the first check, and rebuilt
    /// only while null or empty.
    /// </summary>
    private static List<(int portStart, int portEnd)> _portExclusionRanges;

    public static List<(int portStart, int portEnd)> PortExclusionRanges
    {
      get => _portExclusionRanges;
    }

    public static string GetExecutingDirectory()
    {
      // Cached after the first non-null result. If the process path is null, GetDirectoryName
      // yields null and the lookup repeats on the next call.
      return _executingDirectory ?? (_executingDirectory = Path.GetDirectoryName(GetExecutingProcess()));
    }

    public static string GetExecutingProcess()
    {
      return _executingProcess ?? (_executingProcess = Process.GetCurrentProcess().MainModule?.FileName);
    }

    public static bool IsPortAlreadyInUse(int port)
    {
      var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
      var listeners = ipGlobalProperties.GetActiveTcpListeners();

      // Listening sockets are checked first; only if none matches are the local ends of active
      // connections scanned as well.
      if (listeners.Any(e => e.Port == port)) return true;

      var connections = ipGlobalProperties.GetActiveTcpConnections();

      if (connections.Any(e => e.LocalEndPoint.Port == port)) return true;


      return false;
    }

    public static async Task<Process> GetProcessAsync(int port, CancellationToken ct)
    {
      // A negative id means no owner was found or the query failed, and it maps to a null process.
      var processesId = await GetProcessesIdAsync(port.ToString(), ct);

      return processesId < 0 ? null : Process.GetProcessById(processesId);
    }

    private static async Task<int> GetProcessesIdAsync(string port, CancellationToken ct)
    {
      var info = new ProcessStartInfo
      {
        FileName = "cmd",
        Arguments = "/c netstat -ao -p \"TCP\"",
        CreateNoWindow = true,
        WindowStyle = ProcessWindowStyle.Hidden,
        RedirectStandardOutput = true,
        UseShellExecute = false
      };

      // Stays -1 unless a matching row is found; the catch below also returns -1.
      var result = -1;
      using (var process = new Process { StartInfo = info })
      {
        try
        {
          process.Start();

          using (var reader = process.StandardOutput)
          {
            while (!ct.IsCancellationRequested && !reader.EndOfStream)
            {
              var line = await reader.ReadLineAsync();
              var columns = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
              if (columns.Length > 1 && columns[1].EndsWith(":" + port))
              {
                Int32.TryParse(line.Substring(line.LastIndexOf(' ') + 1), out result);
                break;
              }
            }
          }
          // On cancellation the wait is skipped, so the method returns without blocking on
          // netstat.
          if (!ct.IsCancellationRequested) process.WaitForExit();
        }
        catch
        {
          return -1;
        }
      }

      return result;
    }

    public static bool IsPortInExcludedPortRange(int port)
    {
      var needToRefresh = false;
      lock (_locker)
      {
        // Only the null-or-empty check is done under the lock; netsh itself runs outside it.
        needToRefresh = _portExclusionRanges == null || !_portExclusionRanges.Any();
      }

      if (needToRefresh)
      {
        var info = new ProcessStartInfo
        {
          FileName = "cmd",
          Arguments = "/c netsh interface ipv4 show excludedportrange protocol=tcp",
          WindowStyle = ProcessWindowStyle.Hidden,
          CreateNoWindow = true,
          RedirectStandardOutput = true,
          RedirectStandardError = true,
          UseShellExecute = false
        };

        string result;
        using (var process = new Process { StartInfo = info })
        {
          process.Start();
          // Stderr is read asynchronously before stdout is drained, so the child cannot stall on a
          // full error pipe while this thread waits on stdout.
          var errTask = process.StandardError.ReadToEndAsync();
          string output;
          using (var reader = process.StandardOutput)
          {
            output = reader.ReadToEnd();
          }
          process.WaitForExit();
          using (var readerErr = process.StandardError)
          {
            result = errTask.Result;
          }

          // Any text on stderr is shown to the user as an error dialog, and the port is reported
          // as not excluded with the list left unbuilt.
          if (!String.IsNullOrEmpty(result))
          {
            var caption = "Tdms Agent";
            InteractionHelper.ShowError("Ошибка при проверке диапазонов исключения портов. " + result, caption);
            return false;
          }

          result = output;
        }

        // Empty output also reports false without building the list.
        if (String.IsNullOrEmpty(result)) return false;

        lock (_locker)
        {
          // A fresh list replaces the old one, so ranges are never merged with earlier results.
          _portExclusionRanges = new List<(int portStart, int portEnd)>();

          foreach (var line in result.Split(new[] { Environment.NewLine }, StringSplitOptions.None))
          {
            if (String.IsNullOrEmpty(line))
            {
              continue;
            }
            // Lines with no digits, such as headers, are skipped. Otherwise the first two numbers
            // are the start and end, e.g. '50000   50059' gives (50000, 50059).
            var matchCollection = Regex.Matches(line, @"\d+");
            if (matchCollection.Count == 0)
            {
              continue;
            }
            _portExclusionRanges.Add((Convert.ToInt32(matchCollection[0].Value), Convert.ToInt32(matchCollection[1].Value)));
          }
        }
      }

      var isExcluded = false;

      lock (_locker)
      {
        foreach ((int portStart, int portEnd) p in _portExclusionRanges)
        {
          int portRangeStart = p.portStart;
          int portRangeEnd = p.portEnd;

          // Bounds are inclusive: with the range above, 50059 is excluded and 50060 is not.
          isExcluded = portRangeStart <= port && port <= portRangeEnd;
          if (isExcluded) break;
        }
      }

      return isExcluded;
    }
  }

}
