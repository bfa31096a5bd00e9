/*
 * Hands out configuration sections for dialogs and for the current profile, plus profile events
 * and methods that only report through Logger. OpenDialogSection names a dialog's section in one
 * of three ways: from a ConfigurationSectionNameAttribute, from a WinForms Form's Text, or from a
 * WPF Window's Title. It then wraps that name under "Dialogs\\" in a writable
 * ConfigurationSectionOnRegistry. The section class keeps its name and read-only flag, and its
 * Dispose, finalizer and FinalizeSection all funnel into Close, whose body is empty.
 */
using HostMgd.Internal.API;
using System;
using System.Reflection;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Forms;

namespace HostMgd.ApplicationServices
{
  internal sealed partial class ConfigurationSectionOnRegistry : IConfigurationSection
  {
    /// <summary>
    /// Holds the path given at construction, for example "Dialogs\\MyApp.OptionsForm.Options" for a
    /// dialog, or "" for the profile root.
    /// </summary>
    private string m_sectName;
    /// <summary>
    /// Returned by IsReadOnly. Both callers in this manager pass false.
    /// </summary>
    private bool m_readOnly;

    #region IConfigurationSection Members

    public ConfigurationSectionOnRegistry(string name, bool readOnly)
    {
      m_readOnly = readOnly;
      m_sectName = name;
    }

    public bool IsReadOnly
    {
      get { return m_readOnly; }
    }

    public void Close()
    {
    }

    public void Dispose()
    {
      Dispose(true);
      // Suppressing finalization after Dispose(true) means the finalizer's DestroySection will not
      // also run for a section already disposed.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Both branches call Close, so explicit disposal and finalization end the same way.
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        Close();
        return;
      }

      Close();
    }

    /// <summary>
    /// This runs only if Dispose was never called, because Dispose suppresses finalization.
    /// </summary>
    ~ConfigurationSectionOnRegistry()
    {
      DestroySection();
    }

    private void DestroySection()
    {
      Close();
    }

    private void FinalizeSection()
    {
      Close();
    }
    #endregion
  }

  /// <summary>
  /// At most one name is allowed per class, and it is not inherited. A derived dialog without its
  /// own attribute therefore falls back to a name built from its type, since the lookup below also
  /// passes false for inherit.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  public sealed class ConfigurationSectionNameAttribute : Attribute
  {
    private string m_name;

    public ConfigurationSectionNameAttribute(string name)
    {
      this.m_name = name;
    }

    public string Name
    {
      get
      {
        return this.m_name;
      }
    }
  }

  public sealed class UserConfigurationManager : MarshalByRefObject
  {
    internal static UserConfigurationManager Create()
    {
      return new UserConfigurationManager();
    }

    /// <summary>
    /// Demands unmanaged-code permission of the whole call stack wherever code access security is
    /// enforced.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public IConfigurationSection OpenDialogSection(object dialog)
    {
      // The full type name is the default section name. The dialog must not be null, because
      // GetType is called on it directly.
      string sectionName = dialog.GetType().FullName;
      object[] customAttributes = dialog.GetType().GetCustomAttributes(typeof(ConfigurationSectionNameAttribute), false);

      // An attribute wins over any window title. Only the first match is read, and AllowMultiple =
      // false means there is at most one.
      if (customAttributes.Length > 0)
      {
        sectionName = ((ConfigurationSectionNameAttribute)customAttributes[0]).Name;
      }
      else if (dialog is Form)
      {
        Form form = (Form)dialog;
        // For example, a dialog of type MyApp.OptionsForm with Text "Options" gets the section
        // name "MyApp.OptionsForm.Options".
        sectionName = sectionName + '.' + form.Text;
      }
      else
      {
        // Mono has no WPF: there a dialog that isn't a Form keeps the type's name.
        try { sectionName = WindowTitle(dialog, sectionName); }
        catch (System.IO.FileNotFoundException) { }
      }
      // The example above becomes "Dialogs\\MyApp.OptionsForm.Options", opened writable (readOnly
      // false). The caller owns the returned section and should dispose it.
      return new ConfigurationSectionOnRegistry("Dialogs\\" + sectionName, false);
    }

    /// <summary>A WPF window's section name; apart, so that a WinForms dialog never loads WPF (Mono has none).</summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static string WindowTitle(object dialog, string sectionName)
    {
      // Any object that is neither a Form nor a Window keeps the bare type name passed in.
      return dialog is Window window ? sectionName + '.' + window.Title : sectionName;
    }

    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public IConfigurationSection OpenCurrentProfile()
    {
      // The application's profile always holds its Startup section (the commands run at its start).
      IConfigurationSection profile = new ConfigurationSectionOnRegistry("", false);
      // The Startup subsection is disposed at once, since only its creation matters here. The root
      // section, named "", is returned open, and the caller owns its disposal.
      profile.CreateSubsection("Startup").Dispose();
      return profile;
    }

    public event ProfileEventHandler CurrentProfileChanged
    {
      // As with the other profile events, neither accessor stores the handler, so it is never
      // raised to subscribers.
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler CurrentProfileChanging
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler CurrentProfileReset
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler CurrentProfileResetting
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler CurrentProfileSaved
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler CurrentProfileSaving
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler ProfileReset
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler ProfileResetting
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler ProfileSaved
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public event ProfileEventHandler ProfileSaving
    {
      add { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
      remove { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    }

    public IConfigurationSection OpenGlobalSection()
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      // Returns null, so any caller must check the result before using it as a section.
      return null;
    }

    public void SetCurrentProfile(string profileName)
    {
      // profileName is ignored, and the current profile stays as it was.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }
  }
}
