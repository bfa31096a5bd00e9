using Microsoft.Win32;

namespace HostMgd.ApplicationServices
{
  /// <summary>
  /// The section's values and subsections live under HKEY_CURRENT_USER\Software\HostMgd\&lt;section&gt;.
  /// </summary>
  internal sealed partial class ConfigurationSectionOnRegistry
  {
    /// <summary>
    /// Writing creates missing keys and opens them writable. Reading opens read-only and gets null
    /// when the section key is absent.
    /// </summary>
    private RegistryKey OpenKey(bool write) =>
      write ? Registry.CurrentUser.CreateSubKey(@"Software\HostMgd\" + m_sectName) : Registry.CurrentUser.OpenSubKey(@"Software\HostMgd\" + m_sectName);

    public bool Contains(string name)
    {
      // A missing section reads as "not contained" rather than throwing.
      using (RegistryKey key = OpenKey(false))
        return key != null && key.GetValue(name) != null;
    }

    public bool ContainsSubsection(string name)
    {
      using (RegistryKey key = OpenKey(false))
        return key != null && System.Array.Exists(key.GetSubKeyNames(), n => string.Equals(n, name, System.StringComparison.OrdinalIgnoreCase));
    }

    public IConfigurationSection CreateSubsection(string name)
    {
      var sub = new ConfigurationSectionOnRegistry(m_sectName + @"\" + name, m_readOnly);
      // A read-only section creates no key, so the subsection stays absent until it is written.
      if (!m_readOnly)
        sub.OpenKey(true).Dispose();
      return sub;
    }

    public IConfigurationSection OpenSubsection(string name) =>
      ContainsSubsection(name) ? new ConfigurationSectionOnRegistry(m_sectName + @"\" + name, m_readOnly) : null;

    public void Delete(string name)
    {
      // Passing false avoids a throw when the value is already missing. Opening for write creates
      // the section key if needed.
      using (RegistryKey key = OpenKey(true))
        key.DeleteValue(name, false);
    }

    public void DeleteSubsection(string name)
    {
      // Passing false avoids a throw when the subkey tree is already missing.
      using (RegistryKey key = OpenKey(true))
        key.DeleteSubKeyTree(name, false);
    }

    public object ReadProperty(string name, object defaultValue)
    {
      // A missing key or value both yield defaultValue.
      using (RegistryKey key = OpenKey(false))
        return key?.GetValue(name, defaultValue) ?? defaultValue;
    }

    public void WriteProperty(string name, object value)
    {
      // Checked before opening, so a read-only section never creates a key.
      if (m_readOnly)
        throw new System.InvalidOperationException();
      using (RegistryKey key = OpenKey(true))
        key.SetValue(name, value);
    }
  }
}
