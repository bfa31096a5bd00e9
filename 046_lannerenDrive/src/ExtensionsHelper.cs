/*
 * Decides whether the Explorer extensions installer shipped beside the agent's executable is newer
 * than the installed version, and can launch that installer. The installed version comes from a
 * value under a current-user registry key. The installer's version is scraped from the .msi file
 * and cached in a static field. UpdateAvailable ties these together and returns false when the
 * .msi is absent.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;

namespace lanneren.Drive
{
  class ExtensionsHelper
  {
    private const string _EXTENSIONS_SETUP_NAME = "SetupExplorerExtensions.msi";
    private static string _extensionsSetupVersion;

    public static bool IsExtensionsInstalled()
    {
      return RegistryHelper.PathExists(Registry.CurrentUser, @"Software\Prisarix\lanneren", "ExtensionsVersion");
    }

    public static string GetExtensionsRegistryVersion()
    {
      return RegistryHelper.ReadValue<string>(@"ExtensionsVersion", @"Software\Prisarix\lanneren");
    }

    public static bool IsExtensionsSetupExists()
    {
      var setupPath = GetExtensionsSetupPath();
      return File.Exists(setupPath);
    }

    /// <summary>
    /// The version is found by scanning the .msi as text for the product name. The 7 characters
    /// after the name and one separator are taken. Example: "lanneren Explorer Extensions 1.2.345"
    /// gives "1.2.345".
    /// </summary>
    public static string GetExtensionsSetupVersion()
    {
      // Only a found version is cached. The fallback is not cached, so each call rescans the file
      // until a version is found.
      if (!string.IsNullOrEmpty(_extensionsSetupVersion)) return _extensionsSetupVersion;

      var setupPath = GetExtensionsSetupPath();
      var nameString = @"lanneren Explorer Extensions";
      using (var sr = new StreamReader(new FileStream(setupPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
      {
        string currentLine;
        while ((currentLine = sr.ReadLine()) != null)
        {
          var index = currentLine.IndexOf(nameString);
          if (index < 0) continue;
          index += nameString.Length + 1;
          _extensionsSetupVersion = currentLine.Substring(index, 7);
          return _extensionsSetupVersion;
        }
      }

      // Returned when the product name never appears. As Version 0.0.0 it never compares greater
      // than an installed version, so UpdateAvailable then returns false.
      return "0.0.000";
    }

    public static void RunExtensionsSetup()
    {
      var setupPath = GetExtensionsSetupPath();
      var startInfo = new ProcessStartInfo
      {
        FileName = "cmd",
        Arguments = "/c msiexec /i \"" + setupPath + "\"",
        CreateNoWindow = true,
        WindowStyle = ProcessWindowStyle.Hidden,
        Verb = "runas",
        UseShellExecute = true
      };
      // UseShellExecute must be true for the 'runas' verb to request elevation. The call returns
      // without waiting for the installer to finish.
      Process.Start(startInfo);
    }

    public static bool UpdateAvailable()
    {
      if (!IsExtensionsSetupExists())
        return false;

      var currectVerstionString = GetExtensionsRegistryVersion();
      var setupVersionString = GetExtensionsSetupVersion();
      var currentVersion = new Version(currectVerstionString);
      var setupVersion = new Version(setupVersionString);

      // System.Version compares component by component, e.g. setup '1.2.345' against installed
      // '1.2.300' gives true.
      return setupVersion > currentVersion;
    }

    private static string GetExtensionsSetupPath()
    {
      return Path.Combine(AgentEnvironment.GetExecutingDirectory(), _EXTENSIONS_SETUP_NAME);
    }
  }
}
