/*
 * Describes a rule query template: system name, display name, description, an optional
 * single-object-list flag, parameter definitions and result type. Every value arrives through the
 * constructor. SysName, Name, Description and IsSingleObjectList can be changed later, while
 * Parameters and ResultType are read-only. The constructor keeps the given parameter collection
 * itself, so every holder of that collection sees edits made through Parameters, and a null
 * argument leaves Parameters null.
 */
using System.Windows;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Pelvira;
using Pelvira.Transform;

using DalmeDex;
using Newtonsoft.Json;

namespace McCheckIM.RuleClasses
{
    public class JsRuleQueryTemplate
    {
        private string m_sysName;
        private string m_name;
        private string m_description;
        private bool? m_isSingleObjectList;
        private ObservableCollection<JsRuleQueryParameter> m_parameters;
        private string m_resultType;

        public string SysName
        {
            get { return m_sysName; }
            set
            {
                if (m_sysName != value)
                {
                    m_sysName = value;
                }
            } 
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                if (m_name != value)
                {
                    m_name = value;
                }
            } 
        }

        public string Description
        {
            get { return m_description; }
            set
            {
                if (m_description != value)
                {
                    m_description = value;
                }
            } 
        }

        public bool? IsSingleObjectList
        {
            get { return m_isSingleObjectList; }
            set
            {
                if (m_isSingleObjectList != value)
                {
                    m_isSingleObjectList = value;
                }
            } 
        }

        /// <summary>
        /// No setter, so parameters are changed by editing the collection in place.
        /// </summary>
        public ObservableCollection<JsRuleQueryParameter> Parameters { get { return m_parameters; } }

        public string ResultType { get { return m_resultType; } }

        public JsRuleQueryTemplate(string sysName, string name, string description, bool? isSingleObjectList, ObservableCollection<JsRuleQueryParameter> parameters, string resultType)
        {
            m_sysName = sysName;
            m_name = name;
            m_description = description;
            m_isSingleObjectList = isSingleObjectList;
            m_parameters = parameters;
            m_resultType = resultType;
        }
    }
}
