/*
 * Plain data for one check inside a report: a system name, a display name, a type and a parameters
 * string, stored without validation, plus the result rows.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace DalmeDex.CheckIM
{
    public class JsReportCheck
    {
        #region #SysName
        string m_sysName;
        public string SysName
        {
            get => m_sysName;
            set => m_sysName = value;
        }
        #endregion
        #region #Name
        string m_name;
        public string Name
        {
            get => m_name;
            set => m_name = value;
        }
        #endregion
        #region #Type
        string m_type;
        public string Type
        {
            get => m_type;
            set => m_type = value;
        }
        #endregion
        #region #Parameters
        string m_parameters;
        public string Parameters
        {
            get => m_parameters;
            set => m_parameters = value;
        }
        #endregion
        #region #Entries
        /// <summary>
        /// Entries is get-only and starts empty. The observable collection lets a bound view follow
        /// rows as they are added or removed.
        /// </summary>
        ObservableCollection<JsReportCheckEntry> m_entries = new ObservableCollection<JsReportCheckEntry>();
        public ObservableCollection<JsReportCheckEntry> Entries => m_entries;
        #endregion
    }
}
