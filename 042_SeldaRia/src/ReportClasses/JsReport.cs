/*
 * Top-level report holding a get-only list of JsReportCheck results and an optional CheckError
 * string.
 */
using System.Collections.Generic;

namespace SeldaRia.ReportClasses
{
  public class JsReport
  {
    private string m_checkError;

    public List<JsReportCheck> Checks
    {
      get
      {
        return m_checks;
      }
    }
    private List<JsReportCheck> m_checks = new List<JsReportCheck>();

    public string CheckError
    {
      get
      {
        return m_checkError;
      }
      set
      {
        if (m_checkError != value)
        {
          m_checkError = value;
        }
      }
    }

    /// <summary>
    /// Returns false while CheckError is null, so serializers that follow the ShouldSerialize
    /// convention omit it.
    /// </summary>
    public bool ShouldSerializeCheckError()
    {
      return m_checkError != null;
    }
  }
}
