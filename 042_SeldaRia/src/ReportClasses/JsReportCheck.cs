/*
 * Describes one check in a report by its system name, name and type, with a get-only list of
 * JsReportCheckEntry results that callers fill in place.
 */
using System.Collections.Generic;

namespace SeldaRia.ReportClasses
{
  public class JsReportCheck
  {
    private string m_sysName;
    private string m_name;
    private string m_type;
    private List<JsReportCheckEntry> m_entries = new List<JsReportCheckEntry>();

    public string SysName
    {
      get
      {
        return m_sysName;
      }
    }

    public string Name
    {
      get
      {
        return m_name;
      }
    }

    public string Type
    {
      get
      {
        return m_type;
      }
    }

    public List<JsReportCheckEntry> Entries
    {
      get
      {
        return m_entries;
      }
    }

    /// <summary>
    /// Null arguments become string.Empty, so the three string properties are never null, and none
    /// of them can change after construction.
    /// </summary>
    public JsReportCheck(string sysName, string name, string type)
    {
      m_sysName = sysName ?? string.Empty;
      m_name = name ?? string.Empty;
      m_type = type ?? string.Empty;
    }
  }
}
