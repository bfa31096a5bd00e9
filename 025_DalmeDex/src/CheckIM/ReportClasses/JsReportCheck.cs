/*
 * Describes one check in a report: identifying strings, a parameter string and its result entries.
 * Entries is an observable collection, so bound views see additions. EntriesLCV is a WPF
 * collection view slot that callers assign; it is left out of JSON and stays null until set.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace DalmeDex.CheckIM.ReportClasses
{
    public class JsReportCheck
    {
        #region member variables

        private string m_sysName;

        private string m_name;

        private string m_type;

        private string m_parameters;

        /// <summary>
        /// Getter-only and created with the object, so it is never null and deserialization adds
        /// entries into this instance.
        /// </summary>
        private ObservableCollection<JsReportCheckEntry> m_entries = new ObservableCollection<JsReportCheckEntry>();

        private ListCollectionView m_entriesLCV;

        #endregion member variables

        public string SysName
        {
            get 
            {
                return m_sysName; 
            }
            set
            {
                m_sysName = value; 
            }
        }

        public string Name
        {
            get 
            {
                return m_name; 
            }
            set 
            { 
                m_name = value; 
            }
        }

        public string Type
        {
            get 
            { 
                return m_type;
            }
            set 
            {
                m_type = value; 
            }
        }

        public string Parameters
        { 
            get 
            {
                return m_parameters;
            }
            set 
            {
                m_parameters = value;
            }
        }

        public ObservableCollection<JsReportCheckEntry> Entries
        {
            get
            {
                return m_entries;
            }
        }

        /// <summary>
        /// Not serialized, so after a report is loaded this is null until a view is assigned again.
        /// </summary>
        [JsonIgnore]
        public ListCollectionView EntriesLCV
        {
            get
            {
                return m_entriesLCV;
            }
            set
            {
                m_entriesLCV = value;
            }
        }

    }
}
