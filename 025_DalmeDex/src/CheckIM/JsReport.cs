/*
 * Holds a report: its Guid, a list of check reports, and sort directions keyed by string. Check
 * gives the first check report, and SortDirections is left out of JSON while an export is running.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalmeDex.CheckIM
{
    public class JsReport
    {
        #region #Guid
        private Guid m_guid;
        public Guid Guid
        {
            get => m_guid;
            set
            {
                if (m_guid != value)
                {
                    m_guid = value;
                }
            }
        }
        #endregion
        #region #Checks
        private List<JsReportCheck> m_checks = new List<JsReportCheck>();
        public List<JsReportCheck> Checks => m_checks;
        #endregion
        #region #Check
        /// <summary>
        /// отчет для проверки: существует всегда один экземпляр JsReportCheck
        /// </summary>
        [JsonIgnore]
        public JsReportCheck Check
        {
            get
            {
                JsReportCheck returnValue = null;

                // An empty list gives null, so callers of Check must handle a missing check.
                if (m_checks.Any())
                {
                    returnValue = m_checks.First();
                }

                return returnValue;
            }
        }
        #endregion
        #region #SortDirections
        private Dictionary<string, bool> m_sortDirections = new Dictionary<string, bool>();
        public Dictionary<string, bool> SortDirections
        {
            get => m_sortDirections;
            set
            {
                if (m_sortDirections != value)
                {
                    m_sortDirections = value;
                }
            }
        }

        /// <summary>
        /// Json.NET calls this by its ShouldSerialize name. While
        /// Initializer.m_isRulesOrReportsExportInProgress is true the dictionary isn't written, so
        /// exported reports carry no sort state.
        /// </summary>
        public bool ShouldSerializeSortDirections()
        {
            return Initializer.m_isRulesOrReportsExportInProgress == false;
        }
        #endregion
    }
}
