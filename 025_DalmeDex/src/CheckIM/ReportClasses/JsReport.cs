/*
 * Stores one check report for JSON: an identifier, an optional error text and a list of checks,
 * plus view state kept out of the JSON. Check is a shortcut to the first entry of Checks.
 * CheckError is written only when it has been set.
 */
using DalmeDex.CheckIM.RuleClasses;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;

namespace DalmeDex.CheckIM.ReportClasses
{
    public class JsReport
    {
        #region member variables

        private string m_guid;

        private string m_checkError;

        /// <summary>
        /// Has no setter, so on deserialization Json.NET fills this existing list instead of
        /// replacing it.
        /// </summary>
        private List<JsReportCheck> m_checks = new List<JsReportCheck>();

        private Dictionary<string, bool> m_sortDirections = new Dictionary<string, bool>();

        private List<Path> m_lastChangeStatePaths = new List<Path>();

        #endregion member variables

        public string Guid
        {
            get
            {
                return m_guid;
            }
            set
            {
                if (m_guid != value)
                {
                    m_guid = value;
                }
            }
        }

        public List<JsReportCheck> Checks
        {
            get
            {
                return m_checks;
            }
        }

        [JsonIgnore]
        public JsReportCheck Check
        {
            get
            {
                // Returns null for an empty list, so callers must handle a report with no checks.
                JsReportCheck check = null;

                if (m_checks.Any())
                {
                    check = m_checks.First();
                }

                return check;
            }
        }

        /// <summary>
        /// The sort and path state below is marked JsonIgnore and is never part of the serialized
        /// report.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, bool> SortDirections
        {
            get
            {
                return m_sortDirections;
            }
            set
            {
                if (m_sortDirections != value)
                {
                    m_sortDirections = value;
                }
            }
        }

        [JsonIgnore]
        public List<Path> LastChangeStatePaths
        {
            get
            {
                return m_lastChangeStatePaths;
            }
        }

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
        /// Json.NET calls this ShouldSerialize method by naming convention, so a null CheckError is
        /// left out of the output, while an empty string is still written.
        /// </summary>
        public bool ShouldSerializeCheckError()
        {
            return m_checkError != null;
        }
    } 
}
