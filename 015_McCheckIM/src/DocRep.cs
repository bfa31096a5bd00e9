/*
 * Holds the checker's per-document state: the wrapped IFC document representation, the rule
 * queries, the reports keyed by string, two report switches and storage for non-IFC objects. Rule
 * queries are kept twice, as an ordered bindable list and as a lookup by string key. The non-IFC
 * storage turns property names and values into integer indices, held in paired forward and reverse
 * dictionaries, so each object's properties can be kept as a compact index-to-index map. Every
 * collection is created with the object and exposed only through a getter, so callers fill and
 * clear them in place.
 */
using DalmeDex;
using DalmeDex.IFC;

using Pelvira;

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Collections.ObjectModel;

using McCheckIM.RuleClasses;
using McCheckIM.ReportClasses;
using Pelvira.Geometry;


namespace McCheckIM {
    /// <summary>
    /// Only RepShowTrue and RepShowFalse raise PropertyChanged; bindings to the other properties
    /// see no change notice.
    /// </summary>
    public class DocRep : INotifyPropertyChanged {
        #region properties
        /// <summary>
        /// Set only by the constructor, with no null check.
        /// </summary>
        private DalmeDex.IFC.DocRep m_ifcDocRep;
        public DalmeDex.IFC.DocRep IfcDocRep {
            get {
                return m_ifcDocRep;
            }
        }

        #region запись свойств в dwg объекты
        private bool m_isActivated;
        #endregion

        #region данные графоинтерфейса NewCode

        #region rules & reports
        /// <summary>
        /// CheckIMRulesDict holds the same rules by key, and nothing here keeps the two in step, so
        /// a caller adding or removing a rule must update both.
        /// </summary>
        private ObservableCollection<JsRuleQuery> m_checkIMRules = new ObservableCollection<JsRuleQuery>();
        public ObservableCollection<JsRuleQuery> CheckIMRules { // rules
            get { return m_checkIMRules; }
        }
        private Dictionary<string, JsRuleQuery> m_checkIMRulesDict = new Dictionary<string, JsRuleQuery>();
        public Dictionary<string, JsRuleQuery> CheckIMRulesDict { // rules dictionary
            get { return m_checkIMRulesDict; }
        }

        private HashSet<string> m_checkIMNotFolderEnabledRules = new HashSet<string>();
        public HashSet<string> CheckIMNotFolderEnabledRules { // enabled rule query paths
            get { return m_checkIMNotFolderEnabledRules; }
        }

        /// <summary>
        /// As a Dictionary, assigning through the indexer replaces a report with the same key,
        /// while Add with that key throws.
        /// </summary>
        private Dictionary<string, JsReport> m_checkIMReportsDict = new Dictionary<string, JsReport>();
        public Dictionary<string, JsReport> CheckIMReportsDict { // report dictionary
            get { return m_checkIMReportsDict; }
        }

        /// <summary>
        /// Both report switches start true.
        /// </summary>
        private bool m_repShowTrue = true;
        public bool RepShowTrue {
            get { return m_repShowTrue; }
            // Notifies on every assignment, even an unchanged value; the lambda supplies the
            // property name instead of a string literal.
            set {
                m_repShowTrue = value;
                this.PropertyChangedNotify<bool>(() => RepShowTrue, PropertyChanged);
            }
        }

        private bool m_repShowFalse = true;
        public bool RepShowFalse {
            get { return m_repShowFalse; }
            set {
                m_repShowFalse = value;
                this.PropertyChangedNotify<bool>(() => RepShowFalse, PropertyChanged);
            }
        }

        /// <summary>
        /// One ReportView per document, created with the object and never replaced here.
        /// </summary>
        private ReportView m_reportView = new ReportView();
        public ReportView ReportView {
            get { return m_reportView; }
        }
        #endregion
        #endregion

        #endregion

        #region ifc & no-ifc objects managements
        /// <summary>
        /// признак запущенного процесса проверки в этом документе
        /// </summary>
        public bool IsActivated {
            get { return m_isActivated; }
            // Stores only a changed value and raises no PropertyChanged event.
            set {
                if (m_isActivated != value) {
                    m_isActivated = value;
                }
            }
        }

        /// <summary>
        /// На случай необходимости: флаг изменения документа окнами CheckIM
        /// </summary>
        private bool m_isDocumentChangedByCheckIMPanels = false;
        /// <summary>
        /// На случай необходимости: флаг изменения документа окнами CheckIM
        /// </summary>
        public bool IsDocumentChangedByCheckIMPanels {
            get => m_isDocumentChangedByCheckIMPanels;
            set {
                if (m_isDocumentChangedByCheckIMPanels != value) {
                    m_isDocumentChangedByCheckIMPanels = value;
                }
            }
        }

        #region new data storages 2021.10.22 -- список проверяемых объектов
        /// <summary>
        /// A HashSet, so adding the same id twice keeps one entry.
        /// </summary>
        private HashSet<McObjectId> m_checkableNotIfcObjects = new HashSet<McObjectId>();
        public HashSet<McObjectId> CheckableNotIfcObjects { // не ifc объекты с параметрической эвристикой
            get { return m_checkableNotIfcObjects; }
        }

        /// <summary>
        /// NotIfcIndicesPropertyNames is this map's inverse: if a name is stored under 3, the
        /// reverse map must hold 3 for that name, so callers add to both together.
        /// </summary>
        private Dictionary<string, int> m_notIfcPropertyNamesIndices = new Dictionary<string, int>();
        public Dictionary<string, int> NotIfcPropertyNamesIndices { // не ifc имена свойств с индексами
            get { return m_notIfcPropertyNamesIndices; }
        }

        private Dictionary<int, string> m_notIfcIndicesPropertyNames = new Dictionary<int, string>();
        public Dictionary<int, string> NotIfcIndicesPropertyNames { // не ifc индексы с именами свойств
            get { return m_notIfcIndicesPropertyNames; }
        }

        /// <summary>
        /// Paired with NotIfcIndicesPropertyValues in the same way as the property-name tables.
        /// </summary>
        private Dictionary<string, int> m_notIfcPropertyValuesIndices = new Dictionary<string, int>();
        public Dictionary<string, int> NotIfcPropertyValuesIndices { // не ifc имена значений свойств с индексами
            get { return m_notIfcPropertyValuesIndices; }
        }

        private Dictionary<int, string> m_notIfcIndicesPropertyValues = new Dictionary<int, string>();
        public Dictionary<int, string> NotIfcIndicesPropertyValues { // не ifc индексы с именами значений свойств
            get { return m_notIfcIndicesPropertyValues; }
        }
        /// <summary>
        /// For each object, keyed by a long, maps a property-name index to a property-value index;
        /// e.g. {3: 7} means the name stored under 3 has the value stored under 7.
        /// </summary>
        private Dictionary<long, Dictionary<int, int>> m_notIfcObjectPropertiesValues = new Dictionary<long, Dictionary<int, int>>();
        public Dictionary<long, Dictionary<int, int>> NotIfcObjectPropertiesValues {
            get { return m_notIfcObjectPropertiesValues; }
        }

        /// <summary>
        /// Also a set, so duplicate ids collapse.
        /// </summary>
        private HashSet<McObjectId> m_appendedObjectIds = new HashSet<McObjectId>();
        public HashSet<McObjectId> AppendedObjectIds {
            get { return m_appendedObjectIds; }
        }
        #endregion

        #endregion

        #region События и методы
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region конструкторы
        /// <summary>
        /// The field initializers have already built every collection, so a new object starts with
        /// empty rules, reports and object tables.
        /// </summary>
        public DocRep(DalmeDex.IFC.DocRep ifcDocRep) {

            m_ifcDocRep = ifcDocRep;
        }
        #endregion
    }
}
