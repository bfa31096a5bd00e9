/*
 * Describes a rule type that queries are built from: system and display names, a description,
 * whether it works on a single object list, its parameter collection and its result type. Names,
 * description and the single-list flag can be changed later, while the parameters and result type
 * are fixed by the constructor.
 */
using System.Collections.ObjectModel;

namespace DalmeDex.CheckIM.RuleClasses
{
    public class JsRuleQueryTemplate
    {
        #region member variables

        private string m_sysName;

        private string m_name;

        private string m_description;

        /// <summary>
        /// Null leaves the single-list case undecided. The setter compares nullable values, so
        /// going from null to false counts as a change.
        /// </summary>
        private bool? m_isSingleObjectList;

        /// <summary>
        /// The constructor stores the caller's collection itself, so edits made through Parameters
        /// reach the caller and the other way round; it is null when null is passed.
        /// </summary>
        private ObservableCollection<JsRuleQueryParameter> m_parameters;

        private string m_resultType;

        #endregion member variables

        public string SysName
        {
            get
            {
                return m_sysName;
            }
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
            get
            {
                return m_name;
            }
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
            get
            {
                return m_description;
            }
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
            get
            {
                return m_isSingleObjectList;
            }
            set
            {
                 bool? oldIsSingleObjectList = m_isSingleObjectList;
                
                bool? newIsSingleObjectList = value;

                if (oldIsSingleObjectList != newIsSingleObjectList)
                {
                    m_isSingleObjectList = value;
                }
            }
        }

        public ObservableCollection<JsRuleQueryParameter> Parameters
        {
            get
            {
                return m_parameters; 
            }
        }

        /// <summary>
        /// Has no setter, so it keeps the value given at construction.
        /// </summary>
        public string ResultType
        {
            get
            {
                return m_resultType;
            }
        }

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
