/*
 * Models one node of a tree of checking rules and folders, bound to a WPF tree view and stored as
 * JSON through Newtonsoft.Json. JsRuleQuery nodes link down through Children and up through
 * Parent. Changes to enabled state, check status and unresolved-issue counts climb the Parent
 * chain so that folders summarize their descendants, and enabling also pushes down to children.
 * Conditional ShouldSerialize methods drop rule-only fields from folders and folder-only fields
 * from rules, and omit runtime state while the shared export flag in Initializer is set.
 * JsRuleQueryParameter holds one typed rule parameter whose Value is revalidated on every
 * assignment, with Boolean values kept in step with IsChecked.
 */
using DalmeDex.CheckIM.Extensions;
using MapiBaseTypesImport;
using Renlelia;
using Talveria.Extensions;
using Talveria.Services;
using Talveria.UserControls;
using McBim.Globals;
using Netc3dimport;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq.Expressions;
using Emm4dtube;
using Talveria.Extensions.JsonSerialization;
using System.Windows.Ink;
using static DalmeDex.CheckIM.CheckIMPanel;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DalmeDex.CheckIM
{
    /// <summary>
    /// A node is a folder or a rule, depending on IsFolder. Folder nodes use Children, and rule
    /// nodes use the filter, parameter and object-map members; the ShouldSerialize methods split
    /// the JSON output along the same line.
    /// </summary>
    public class JsRuleQuery : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts as null, so the first assignment to Name passes the setter's check even when the
        /// value is null.
        /// </summary>
        private string m_name = null;
        /// <summary>
        /// Имя правила проверки
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                // While m_name is still null, any assignment, including null, raises the
                // notification and marks the document as changed.
                if (m_name == null || m_name != value)
                {
                    m_name = value;
                    Utils.PropertyChangedNotify(this, () => Name, PropertyChanged);
                    // Every real rename flags the active document as modified through the shared
                    // Initializer state.
                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
            }
        }

        /// <summary>
        /// Each new instance draws a fresh Guid from its field initializer, before any JSON is read
        /// into it.
        /// </summary>
        private Guid m_guid = Guid.NewGuid();
        /// <summary>
        /// Уникальный идентификатор отчета или правила проверки
        /// </summary>
        public Guid Guid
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

        /// <summary>
        /// Newtonsoft.Json calls ShouldSerializeX before writing property X. During a rules or
        /// reports export the Guid is left out, so an instance read back from that JSON keeps the
        /// new Guid from its initializer.
        /// </summary>
        public bool ShouldSerializeGuid()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress;
        }

        private bool m_isEnabled = true;
        /// <summary>
        /// Правило активно для отмеченности в дереве правил проверки и проверки правила
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_isEnabled;
            }
            set
            {
                if (m_isEnabled != value)
                {
                    m_isEnabled = value;
                    // The node's own checkbox follows the boolean state directly, so a rule never
                    // shows the mixed (null) state because of its own value.
                    IsEnabledCheckBox = value;
                    // Each child's setter runs in full: it recurses into its own children,
                    // recomputes the ancestor checkboxes and adjusts the enabled-rule count for
                    // each rule it changes.
                    foreach (var r in Children)
                    {
                        r.IsEnabled = value;
                    }
                    // Ancestors' own IsEnabled is not changed. Only their checkbox shows a mixed
                    // state (null) when any of their children's checkboxes differs from this item,
                    // or the same value when all of them agree.
                    for (var p = Parent; p != null; p = p.Parent)
                    {
                        // Starts as the new value and becomes null on the first sibling whose
                        // checkbox differs. Example: a parent has children A and B, B is enabled,
                        // and A is then disabled, so the parent checkbox becomes null.
                        bool? state = value;
                        foreach (var c in p.Children)
                        {
                            // The comparison is against this item's new value, not against the
                            // parent's previous checkbox, and a sibling already in the null state
                            // also counts as different.
                            if (c.IsEnabledCheckBox != value)
                            {
                                state = null;
                                break;
                            }
                        }
                        p.IsEnabledCheckBox = state;
                    }
                    // Only rules change the count of enabled rules. Folders reach the count
                    // indirectly, through the setters of the child rules they switch.
                    if (!IsFolder && Initializer.CheckIMPanelInstance != null && Initializer.CheckIMPanelInstance.ActiveDocRep != null)
                    {
                        var countDiff = 0;
                        // Enabling adds one, and disabling subtracts one only while the count is
                        // above zero, so the count never goes negative. Example: with a count of
                        // 0, disabling a rule leaves it at 0.
                        if (IsEnabled) countDiff++; else if(Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMNotFolderEnabledRulesCount > 0) countDiff--;
                        Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMNotFolderEnabledRulesCount += countDiff;
                        // The start button of the checking panel is enabled only while at least
                        // one rule is counted as enabled.
                        CheckIMButtonStateProvider.ButtonState.ButtonStartEnabled = Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMNotFolderEnabledRulesCount > 0;
                    }
                }
            }
        }

        /// <summary>
        /// Like the other export-gated members, this keeps IsEnabled out of the JSON written while
        /// Initializer.m_isRulesOrReportsExportInProgress is true.
        /// </summary>
        public bool ShouldSerializeIsEnabled()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Tri-state value: true and false mirror IsEnabled, and null marks a folder whose children
        /// disagree.
        /// </summary>
        private bool? m_isEnabledCheckBox = true;
        /// <summary>
        /// Отмеченность правила или группы правил в дереве
        /// </summary>
        public bool? IsEnabledCheckBox
        {
            get
            {
                return m_isEnabledCheckBox;
            }
            set
            {
                if (m_isEnabledCheckBox != value)
                {
                    m_isEnabledCheckBox = value;
                    Utils.PropertyChangedNotify(this, () => IsEnabledCheckBox, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsEnabledCheckBox()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// A folder's value is kept as the running sum of its descendants through the setter's
        /// parent propagation.
        /// </summary>
        private int m_unresolvedIssuesCount;
        /// <summary>
        /// Количество проблем в правиле или группе правил проверки перед текущей проблемой в списке проблем
        /// </summary>
        public int UnresolvedIssuesCount
        {
            get
            {
                return m_unresolvedIssuesCount;
            }
            set
            {
                // The setter has no equality check, so each assignment raises a notification and
                // walks the Parent chain even when the value does not change.
                var shift = m_unresolvedIssuesCount - value;
                m_unresolvedIssuesCount = value;
                Utils.PropertyChangedNotify(this, () => UnresolvedIssuesCount, PropertyChanged);
                if (Parent != null)
                {
                    // The parent receives the same delta as this node. Example: a child goes from
                    // 5 to 3, so shift is 2 and a parent at 10 becomes 8; the parent's own setter
                    // then passes the delta further up to the root.
                    Parent.UnresolvedIssuesCount = Parent.UnresolvedIssuesCount - shift;
                }
            }
        }

        public bool ShouldSerializeUnresolvedIssuesCount()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Null means the node has not been checked, false means the check is incomplete or failed,
        /// and true means it is done; folder values are derived from their children.
        /// </summary>
        private bool? m_checkDoneStatus = null;
        /// <summary>
        /// Статус проверки правила или группы правил
        /// </summary>
        public bool? CheckDoneStatus
        {
            get
            {
                return m_checkDoneStatus;
            }
            set
            {
                // There is no equality check, so each assignment is re-aggregated upward even when
                // the value is unchanged.
                m_checkDoneStatus = value;
                Utils.PropertyChangedNotify(this, () => CheckDoneStatus, PropertyChanged);
                var p = Parent;
                if (p != null)
                {
                    // False is the fallback when the children have mixed results, that is, at
                    // least one non-null false among them.
                    bool? val = false;
                    var countAllChieldren = p.Children.Count;
                    var countNulls = 0;
                    var countFalses = 0;
                    var countTrues = 0;
                    if (countAllChieldren > 0)
                    {
                        // Counts the children's states after this node's new value is stored, so
                        // this node's own value is included in the parent's tally.
                        foreach (var r in p.Children)
                        {
                            if (r.CheckDoneStatus == null)
                            {
                                countNulls++;
                                continue;
                            }
                            if (r.CheckDoneStatus == false)
                            {
                                countFalses++;
                                continue;
                            }
                            countTrues++;
                        }
                        // The parent becomes null only when no child has a status. Example: three
                        // children that are all null give null.
                        if (countNulls == countAllChieldren)
                        {
                            val = null;
                        }
                        else if (countAllChieldren - countNulls == countTrues)
                        {
                            val = true;
                        }
                    }
                    else
                    {
                        // A parent with an empty Children collection is reset to the unchecked
                        // (null) state.
                        val = null;
                    }
                    // Assigning through the parent's setter repeats the aggregation one level
                    // higher, up to the root.
                    p.CheckDoneStatus = val;
                }
            }
        }

        public bool ShouldSerializeCheckDoneStatus()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress;
        }

        //folder || rule
        private bool m_isFolder = false;
        /// <summary>
        /// Свойство правила или группы правил: папка или правило проверки
        /// </summary>
        public bool IsFolder
        {
            get
            {
                return m_isFolder;
            }
            set
            {
                if (m_isFolder != value)
                {
                    m_isFolder = value;
                }
            }
        }

        /// <summary>
        /// False is left out of the JSON, so only folders carry an explicit IsFolder; a node read
        /// without the field stays a rule by default.
        /// </summary>
        public bool ShouldSerializeIsFolder()
        {
            return IsFolder;
        }

        private ObservableCollection<JsRuleQuery> m_children = new ObservableCollection<JsRuleQuery>();
        /// <summary>
        /// Дочерние правила или группы правил в дереве проверки правил
        /// </summary>
        public ObservableCollection<JsRuleQuery> Children
        {
            get
            {
                return m_children;
            }
        }

        /// <summary>
        /// Children are written only for folders, so any children attached to a rule node are not
        /// saved.
        /// </summary>
        public bool ShouldSerializeChildren()
        {
            return IsFolder;
        }

        private string m_sysName;
        /// <summary>
        /// Системное имя правила
        /// </summary>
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
                    Utils.PropertyChangedNotify(this, () => SysName, PropertyChanged);
                    // Type is cleared before the lookup, so a SysName that is missing from the
                    // template mapping, or maps to a template with a null Name, leaves an empty
                    // Type.
                    this.Type = string.Empty;
                    // The lookup requires the panel instance and its template mapping to exist.
                    // Without them, for example before the panel is created, Type stays empty.
                    if (!string.IsNullOrWhiteSpace(SysName) && Initializer.CheckIMPanelInstance != null && Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping != null && Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping.ContainsKey(this.SysName) && Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping[this.SysName].Name != null)
                    {
                        this.Type = Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping[this.SysName].Name;
                    }
                }
            }
        }

        /// <summary>
        /// The descriptive rule fields that follow are all written only for rules, not for folders.
        /// </summary>
        public bool ShouldSerializeSysName()
        {
            return !IsFolder;
        }

        private string m_description;
        /// <summary>
        /// Описание правила
        /// </summary>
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
                    Utils.PropertyChangedNotify(this, () => Description, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeDescription()
        {
            return !IsFolder;
        }

        private string m_standard;
        /// <summary>
        /// Нормативный документ
        /// </summary>
        public string Standard
        {
            get
            {
                return m_standard;
            }
            set
            {
                if (m_standard != value)
                {
                    m_standard = value;
                    Utils.PropertyChangedNotify(this, () => Standard, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeStandard()
        {
            return !IsFolder;
        }

        private string m_standardReferenceText;
        /// <summary>
        /// Тип гиперссылки на нормативный документ
        /// </summary>
        public string StandardReferenceText
        {
            get
            {
                return m_standardReferenceText;
            }
            set
            {
                if (m_standardReferenceText != value)
                {
                    m_standardReferenceText = value;
                    Utils.PropertyChangedNotify(this, () => StandardReferenceText, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeStandardReferenceText()
        {
            return !IsFolder;
        }

        /// <summary>
        /// Starts as an empty string instead of null, unlike the other standard fields.
        /// </summary>
        private string m_standardReference = string.Empty;
        /// <summary>
        /// Гиперссылка на нормативный документ
        /// </summary>
        public string StandardReference
        {
            get
            {
                return m_standardReference;
            }
            set
            {
                if (m_standardReference != value)
                {
                    m_standardReference = value;
                    Utils.PropertyChangedNotify(this, () => StandardReference, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeStandardReference()
        {
            return !IsFolder;
        }

        private string m_standardExcerpt;
        /// <summary>
        /// Ссылка на фрагмент нормативного документа
        /// </summary>
        public string StandardExcerpt
        {
            get
            {
                return m_standardExcerpt;
            }
            set
            {
                if (m_standardExcerpt != value)
                {
                    m_standardExcerpt = value;
                    Utils.PropertyChangedNotify(this, () => StandardExcerpt, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeStandardExcerpt()
        {
            return !IsFolder;
        }

        private string m_type;
        /// <summary>
        /// Тип правила
        /// </summary>
        public string Type
        {
            get
            {
                return m_type;
            }
            set
            {
                if (m_type != value)
                {
                    m_type = value;
                    Utils.PropertyChangedNotify(this, () => Type, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeType()
        {
            return !IsFolder;
        }

        private List<string> m_objectIfcTypesLeft = null;
        /// <summary>
        /// Параметр левой ветви С1 правила проверки: список имен классов Ifc, экземпляры которых необходимо проверить
        /// </summary>
        public List<string> ObjectIfcTypesLeft
        {
            get
            {
                return m_objectIfcTypesLeft;
            }
            set
            {
                // The incoming names are appended to the filter's existing ObjectTypes without
                // clearing them first, so assigning the same list twice adds each type twice.
                m_objectIfcTypesLeft = value;
                if (m_objectIfcTypesLeft != null)
                {
                    foreach (var r in ObjectIfcTypesLeft)
                    {
                        ObjectFilterLeft.ObjectTypes.Add(new FilterObjectType() { TypeName = r });
                    }
                }
            }
        }

        public bool ShouldSerializeObjectIfcTypesLeft()
        {
            // Serialization rebuilds the list from the left filter's current ObjectTypes, so the
            // JSON reflects the filter and not the last list assigned. Writing the field directly
            // avoids the setter, which would add the types to the filter a second time.
            if (!IsFolder)
            {
                m_objectIfcTypesLeft = new List<string>();
                foreach (var r in m_objectFilterLeft.ObjectTypes)
                {
                    m_objectIfcTypesLeft.Add(r.TypeName);
                }
                return true;
            }
            return false;
        }

        private List<string> m_objectIfcTypesRight = null;
        /// <summary>
        /// Параметр правой ветви С2 правила проверки: список имен классов Ifc, экземпляры которых необходимо проверить
        /// </summary>
        public List<string> ObjectIfcTypesRight
        {
            get
            {
                return m_objectIfcTypesRight;
            }
            set
            {
                m_objectIfcTypesRight = value;
                if (m_objectIfcTypesRight != null)
                {
                    foreach (var r in ObjectIfcTypesRight)
                    {
                        ObjectFilterRight.ObjectTypes.Add(new FilterObjectType() { TypeName = r });
                    }
                }
            }
        }

        public bool ShouldSerializeObjectIfcTypesRight()
        {
            // Same rebuild as for the left branch, but from ObjectFilterRight.
            if (!IsFolder)
            {
                m_objectIfcTypesRight = new List<string>();
                foreach (var r in m_objectFilterRight.ObjectTypes)
                {
                    m_objectIfcTypesRight.Add(r.TypeName);
                }
                return true;
            }
            return false;
        }

        private bool? m_isSingleObjectList = null;
        /// <summary>
        /// Параметр левой ветви правила С1: показывает, что правило проверки будет выполняться для одного элемента
        /// </summary>
        public bool? IsSingleObjectList
        {
            get
            {
                return m_isSingleObjectList;
            }
            set
            {
                if (m_isSingleObjectList != value)
                {
                    m_isSingleObjectList = value;
                    Utils.PropertyChangedNotify(this, () => IsSingleObjectList, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Omitted for folders, and also during rules or reports export.
        /// </summary>
        public bool ShouldSerializeIsSingleObjectList()
        {
            return !IsFolder && !Initializer.m_isRulesOrReportsExportInProgress;
        }

        private Filter m_objectFilterLeft = new Filter();
        /// <summary>
        /// Параметр левой ветви С1 правила проверки: фильтры с условиями проверки свойств объекта, которые необходимо проверить
        /// </summary>
        public Filter ObjectFilterLeft
        {
            // Get-only: the filter instance is created with the node and its contents are edited
            // in place.
            get
            {
                return m_objectFilterLeft;
            }
        }

        public bool ShouldSerializeObjectFilterLeft()
        {
            // An empty filter, with no object types and no conditions, is left out of the JSON as
            // well as any filter on a folder.
            if (IsFolder) return false;
            return m_objectFilterLeft.ObjectTypes.Count > 0 || m_objectFilterLeft.FilterConditions.Count > 0;
        }

        private Filter m_objectFilterRight = new Filter();
        /// <summary>
        /// Параметр правой ветви С2 правила проверки: фильтры с условиями проверки свойств объекта, которые необходимо проверить
        /// </summary>
        public Filter ObjectFilterRight
        {
            get
            {
                return m_objectFilterRight;
            }
        }

        public bool ShouldSerializeObjectFilterRight()
        {
            if (IsFolder) return false;
            return m_objectFilterRight.ObjectTypes.Count > 0 || m_objectFilterRight.FilterConditions.Count > 0;
        }

        
        private bool m_isCheckIfcObjectsLeft = true;
        /// <summary>
        /// Параметр левой ветви С1 правила проверки: информационный объект включен в проверку
        /// </summary>
        public bool IsCheckIfcObjectsLeft
        {
            get
            {
                return m_isCheckIfcObjectsLeft;
            }
            set
            {
                if (m_isCheckIfcObjectsLeft != value)
                {
                    m_isCheckIfcObjectsLeft = value;
                    Utils.PropertyChangedNotify(this, () => IsCheckIfcObjectsLeft, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsCheckIfcObjectsLeft()
        {
            return !IsFolder;
        }

        private bool m_isCheckIfcObjectsRight = true;
        /// <summary>
        /// Параметр правой ветви С2 правила проверки: информационный объект включен в проверку
        /// </summary>
        public bool IsCheckIfcObjectsRight
        {
            get
            {
                return m_isCheckIfcObjectsRight;
            }
            set
            {
                if (m_isCheckIfcObjectsRight != value)
                {
                    m_isCheckIfcObjectsRight = value;
                    Utils.PropertyChangedNotify(this, () => IsCheckIfcObjectsRight, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsCheckIfcObjectsRight()
        {
            return !IsFolder;
        }

        
        private bool m_isCheckFlatGeometryLeft = true;
        /// <summary>
        /// Параметр левой ветви С1 правила проверки: плоская графика включена в проверку
        /// </summary>
        public bool IsCheckFlatGeometryLeft
        {
            get
            {
                return m_isCheckFlatGeometryLeft;
            }
            set
            {
                if (m_isCheckFlatGeometryLeft != value)
                {
                    m_isCheckFlatGeometryLeft = value;
                    Utils.PropertyChangedNotify(this, () => IsCheckFlatGeometryLeft, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsCheckFlatGeometryLeft()
        {
            return !IsFolder;
        }

        private bool m_isCheckFlatGeometryRight = true;
        /// <summary>
        /// Параметр правой ветви С2 правила проверки: плоская графика включена в проверку
        /// </summary>
        public bool IsCheckFlatGeometryRight
        {
            get
            {
                return m_isCheckFlatGeometryRight;
            }
            set
            {
                if (m_isCheckFlatGeometryRight != value)
                {
                    m_isCheckFlatGeometryRight = value;
                    Utils.PropertyChangedNotify(this, () => IsCheckFlatGeometryRight, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsCheckFlatGeometryRight()
        {
            return !IsFolder;
        }

        
        private bool m_isCheckOtherObjectsLeft = true;
        /// <summary>
        /// Параметр левой ветви С1 правила проверки: объекты, не несущие некую информацию и не выгруженные в файл данных в явном виде, включены в проверку
        /// </summary>
        public bool IsCheckOtherObjectsLeft
        {
            get
            {
                return m_isCheckOtherObjectsLeft;
            }
            set
            {
                if (m_isCheckOtherObjectsLeft != value)
                {
                    m_isCheckOtherObjectsLeft = value;
                    Utils.PropertyChangedNotify(this, () => IsCheckOtherObjectsLeft, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsCheckOtherObjectsLeft()
        {
            return !IsFolder;
        }

        
        private bool m_isCheckOtherObjectsRight = true;
        /// <summary>
        /// Параметр правой ветви С2 правила проверки: объекты, не несущие некую информацию и не выгруженные в файл данных в явном виде, включены в проверку
        /// </summary>
        public bool IsCheckOtherObjectsRight
        {
            get
            {
                return m_isCheckOtherObjectsRight;
            }
            set
            {
                if (m_isCheckOtherObjectsRight != value)
                {
                    m_isCheckOtherObjectsRight = value;
                    Utils.PropertyChangedNotify(this, () => IsCheckOtherObjectsRight, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsCheckOtherObjectsRight()
        {
            return !IsFolder;
        }

        
        private ObservableCollection<JsRuleQueryParameter> m_parameters = new ObservableCollection<JsRuleQueryParameter>();
        /// <summary>
        /// Параметры, на основе которых созданы условия проверки
        /// </summary>
        public ObservableCollection<JsRuleQueryParameter> Parameters
        {
            get
            {
                return m_parameters;
            }
        }

        public bool ShouldSerializeParameters()
        {
            return !IsFolder;
        }

        /// <summary>
        /// Maps each Ifc class name to a set of object ids. Being a HashSet, each id is kept once
        /// per class.
        /// </summary>
        private Dictionary<string, HashSet<int>> m_objectIdsLeft = new Dictionary<string, HashSet<int>>();
        /// <summary>
        /// Карта имен Ifc классов и идентификаторов объектов левой ветви С1 правила проверки
        /// </summary>
        public Dictionary<string, HashSet<int>> ObjectIdsLeft
        {
            get
            {
                return m_objectIdsLeft;
            }
        }

        public bool ShouldSerializeObjectIdsLeft()
        {
            // The resolved object ids count as runtime state: they are kept in ordinary saves but
            // dropped from rules or reports exports.
            if (!IsFolder && !Initializer.m_isRulesOrReportsExportInProgress)
            {
                return true;
            }
            return false;
        }

        private Dictionary<string, HashSet<int>> m_objectIdsRight = new Dictionary<string, HashSet<int>>();
        /// <summary>
        /// Карта имен Ifc классов и идентификаторов объектов правой ветви С2 правила проверки
        /// </summary>
        public Dictionary<string, HashSet<int>> ObjectIdsRight
        {
            get
            {
                return m_objectIdsRight;
            }
        }

        public bool ShouldSerializeObjectIdsRight()
        {
            if (!IsFolder && !Initializer.m_isRulesOrReportsExportInProgress)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Карта объектов не Ifc класса левой ветви С1 правила проверки: идентификатор объекта, байтовое представление и список идентификаторов соседних объектов (подключённых к объекту через вершины)
        /// </summary>
        Dictionary<long, Tuple<byte[], List<string>>> m_otherObjectsLeft = new Dictionary<long, Tuple<byte[], List<string>>>();
        public Dictionary<long, Tuple<byte[], List<string>>> OtherObjectsLeft
        {
            get
            {
                return m_otherObjectsLeft;
            }
        }

        public bool ShouldSerializeOtherObjectsLeft()
        {
            return !IsFolder && !Initializer.m_isRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Карта объектов не Ifc класса правой ветви С2 правила проверки: идентификатор объекта, байтовое представление и список идентификаторов соседних объектов (подключённых к объекту через вершины)
        /// </summary>
        Dictionary<long, Tuple<byte[], List<string>>> m_otherObjectsRight = new Dictionary<long, Tuple<byte[], List<string>>>();
        public Dictionary<long, Tuple<byte[], List<string>>> OtherObjectsRight
        {
            get
            {
                return m_otherObjectsRight;
            }
        }

        public bool ShouldSerializeOtherObjectsRight()
        {
            return !IsFolder && !Initializer.m_isRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Unlike most properties here, this setter raises no PropertyChanged, so bound UI does not
        /// update when it changes.
        /// </summary>
        private bool m_isOtherObjectsSelectedLeft = false;
        public bool IsOtherObjectsSelectedLeft
        {
            get
            {
                return m_isOtherObjectsSelectedLeft;
            }
            set
            {
                if (m_isOtherObjectsSelectedLeft != value)
                {
                    m_isOtherObjectsSelectedLeft = value;
                }
            }
        }

        public bool ShouldSerializeIsOtherObjectsSelectedLeft()
        {
            return !IsFolder && !Initializer.m_isRulesOrReportsExportInProgress;
        }

        private bool m_isOtherObjectsSelectedRight = false;
        public bool IsOtherObjectsSelectedRight
        {
            get
            {
                return m_isOtherObjectsSelectedRight;
            }
            set
            {
                if (m_isOtherObjectsSelectedRight != value)
                {
                    m_isOtherObjectsSelectedRight = value;
                }
            }
        }

        public bool ShouldSerializeIsOtherObjectsSelectedRight()
        {
            return !IsFolder && !Initializer.m_isRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Keyed by string, unlike the long keys of the other-object maps. Saved for rules only and
        /// skipped during export, like the other runtime maps.
        /// </summary>
        private Dictionary<string, double[]> m_otherObjectsCenterLines = new Dictionary<string, double[]>();
        public Dictionary<string, double[]> OtherObjectsCenterLines
        {
            get
            {
                return m_otherObjectsCenterLines;
            }
        }

        public bool ShouldSerializeOtherObjectsCenterLines()
        {
            return !IsFolder && !Initializer.m_isRulesOrReportsExportInProgress;
        }

        private JsRuleQuery m_parent = null;
        /// <summary>
        /// The child-to-parent back link is kept out of JSON, since it would form a cycle with
        /// Children; the link has to be set again in code after loading.
        /// </summary>
        [JsonIgnore]
        public JsRuleQuery Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                // The check passes whenever the value differs or the current parent is null, so
                // the assignment is effectively unconditional.
                if (m_parent == null || m_parent != value)
                {
                    m_parent = value;
                }
            }
        }

        /// <summary>
        /// Holds the WPF generator of item containers for this node in the tree view. It is UI
        /// state only and is never serialized.
        /// </summary>
        private ItemContainerGenerator m_itemContainerGenerator = null;
        [JsonIgnore]
        public ItemContainerGenerator ItemContainerGenerator
        {
            get
            {
                return m_itemContainerGenerator;
            }
            set
            {
                if (m_itemContainerGenerator == null || m_itemContainerGenerator != value)
                {
                    m_itemContainerGenerator = value;
                }
            }
        }

        /// <summary>
        /// The measured width from the view, stored so bindings can read it. It raises a
        /// notification only when the width changes.
        /// </summary>
        private double m_actualWidth = 0;
        [JsonIgnore]
        public double ActualWidth
        {
            get
            {
                return m_actualWidth;
            }
            set
            {
                if (m_actualWidth != value)
                {
                    m_actualWidth = value;
                    Utils.PropertyChangedNotify(this, () => ActualWidth, PropertyChanged);
                }
            }
        }

        private bool m_isSelected = false;
        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                if (m_isSelected != value)
                {
                    m_isSelected = value;
                    Utils.PropertyChangedNotify(this, () => IsSelected, PropertyChanged);
                }
            }
        }
        
        private bool m_isHighlighted = false;
        [JsonIgnore]
        public bool IsHighlighted
        {
            get
            {
                return m_isHighlighted;
            }
            set
            {
                // Highlighting is sent to the nearest collapsed ancestor. That ancestor's setter
                // repeats the search above itself, so the outermost collapsed ancestor ends up
                // highlighted while this node's own field stays unchanged.
                bool isParentSetted = false;
                for (var curParent = this.Parent; curParent != null; curParent = curParent.Parent)
                {
                    if (!curParent.IsExpanded)
                    {
                        curParent.IsHighlighted = value;
                        isParentSetted = true;
                        break;
                    }
                }
                if (!isParentSetted)
                {
                    // Only when every ancestor is expanded, or there is no parent, does this node
                    // store the value itself.
                    m_isHighlighted = value;
                }
                // Raised even when the value was sent to an ancestor, so bindings on this node
                // re-read its unchanged field.
                Utils.PropertyChangedNotify(this, () => IsHighlighted, PropertyChanged);
            }
        }

        private bool m_isExpanded = false;
        [JsonIgnore]
        public bool IsExpanded
        {
            get
            {
                return m_isExpanded;
            }
            set
            {
                if (m_isExpanded != value)
                {
                    m_isExpanded = value;
                    Utils.PropertyChangedNotify(this, () => IsExpanded, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// The edit-mode flags are view state only: they are kept out of JSON and only raise
        /// notifications for the tree's templates.
        /// </summary>
        private bool m_isFolderEditMode = false;
        [JsonIgnore]
        public bool IsFolderEditMode
        {
            get
            {
                return m_isFolderEditMode;
            }
            set
            {
                if (m_isFolderEditMode != value)
                {
                    m_isFolderEditMode = value;
                    Utils.PropertyChangedNotify(this, () => IsFolderEditMode, PropertyChanged);
                }
            }
        }

        private bool m_isRuleEditMode = false;
        [JsonIgnore]
        public bool IsRuleEditMode
        {
            get
            {
                return m_isRuleEditMode;
            }
            set
            {
                if (m_isRuleEditMode != value)
                {
                    m_isRuleEditMode = value;
                    Utils.PropertyChangedNotify(this, () => IsRuleEditMode, PropertyChanged);
                }
            }
        }
    }

    /// <summary>
    /// One named, typed rule parameter. DataType is one of "String", "Int32", "Double" or "Boolean"
    /// for validation, and any other type is never validated.
    /// </summary>
    public class JsRuleQueryParameter : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string m_name;
        /// <summary>
        /// Наименование параметра
        /// </summary>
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
                    Utils.PropertyChangedNotify(this, () => Name, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
            }
        }

        public bool ShouldSerializeName()
        {
            // Name, DataType and IsValueFromList stay in the JSON during a rule templates export
            // even if the rules or reports export flag is also set.
            return !Initializer.m_isRulesOrReportsExportInProgress || Initializer.m_isRuleTemplatesExportInProgress;
        }

        private string m_value;
        /// <summary>
        /// Значение параметра (по его типу)
        /// </summary>
        public string Value
        {
            get
            {
                return m_value;
            }
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    Utils.PropertyChangedNotify(this, () => Value, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
                // Validation runs on every assignment, even when the value is unchanged, so
                // reassigning the same text refreshes IsValueValid.
                ValidateValue();
            }
        }

        private bool m_isChecked = false;
        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return m_isChecked;
            }
            set
            {
                if (m_isChecked != value)
                {
                    m_isChecked = value;
                    Utils.PropertyChangedNotify(this, () => IsChecked, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
                // Converts to "True" or "False" and pushes that text into Value when they differ;
                // Value's setter then revalidates and, for Boolean parameters, sets IsChecked
                // again.
                var isCheckedString = m_isChecked.ToString();
                if (Value != isCheckedString) 
                {
                    Value = isCheckedString;
                }
            }
        }

        private string m_dataType;
        /// <summary>
        /// Тип данных параметра
        /// </summary>
        public string DataType
        {
            get
            {
                return m_dataType;
            }
            set
            {
                if (m_dataType != value)
                {
                    m_dataType = value;
                    Utils.PropertyChangedNotify(this, () => DataType, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanel();
                    // Changing the type revalidates the current text. Example: Value "abc"
                    // switched from String to Int32 becomes invalid.
                    ValidateValue();
                }
            }
        }

        public bool ShouldSerializeDataType()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress || Initializer.m_isRuleTemplatesExportInProgress;
        }

        private bool? m_isValueFromList = null;
        /// <summary>
        /// Параметр правила: значение параметра выбирается из справочника значений
        /// </summary>
        public bool? IsValueFromList
        {
            get
            {
                return m_isValueFromList;
            }
            set
            {
                if (m_isValueFromList != value)
                {
                    m_isValueFromList = value;
                    Utils.PropertyChangedNotify(this, () => IsValueFromList, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
            }
        }

        public bool ShouldSerializeIsValueFromList()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress || Initializer.m_isRuleTemplatesExportInProgress;
        }

        private bool m_isHide = false;
        [JsonIgnore]
        public bool IsHide
        {
            get
            {
                return m_isHide;
            }
            set
            {
                if (m_isHide != value)
                {
                    m_isHide = value;
                    Utils.PropertyChangedNotify(this, () => IsHide, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
            }
        }

        /// <summary>
        /// Computed from IsValueValid and DataType. It is empty when the value is valid or the type
        /// is not one of the four handled cases.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                string errMsg = string.Empty;
                if (!IsValueValid)
                {
                    switch (DataType)
                    {
                        case "String":
                            errMsg += "Требуется текстовое значение";
                            break;
                        case "Int32":
                            errMsg += "Требуется целое число";
                            break;
                        case "Double":
                            errMsg += "Требуется целое или дробное число";
                            break;
                        case "Boolean":
                            errMsg += "Требуется true или false";
                            break;
                        default:
                            break;
                    }
                }
                return errMsg;
            }
        }

        public bool ShouldSerializeErrorMessage()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress;
        }

        private bool m_isValueValid = false;
        public bool IsValueValid
        {
            get
            {
                return m_isValueValid;
            }
            set
            {
                if (m_isValueValid != value)
                {
                    m_isValueValid = value;
                    Utils.PropertyChangedNotify(this, () => IsValueValid, PropertyChanged);
                    // ErrorMessage has no setter of its own, so its notification is raised here
                    // whenever validity flips.
                    Utils.PropertyChangedNotify(this, () => ErrorMessage, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsValueValid()
        {
            return !Initializer.m_isRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Name, type and list flag are written to the fields, so no notifications fire and the
        /// document is not marked as changed.
        /// </summary>
        public JsRuleQueryParameter(string name, string dataType, bool? isValueFromList, string defaultValue = null)
        {
            m_name = name;
            m_dataType = dataType;
            m_isValueFromList = isValueFromList;
            // Only a supplied default goes through the Value setter and is validated. Without one,
            // Value stays null and IsValueValid keeps its initial false.
            if (defaultValue != null)
            {
                Value = defaultValue;
            }
        }

        /// <summary>
        /// Sets IsValueValid for the current DataType, and may rewrite Value for Double and Boolean
        /// types, which re-enters this method once through Value's setter.
        /// </summary>
        private void ValidateValue()
        {
            if (this.DataType == "String")
            {
                // Null, empty and whitespace-only text are all invalid for strings.
                this.IsValueValid = !string.IsNullOrWhiteSpace(this.Value);
            }
            else if (this.DataType == "Int32")
            {
                int value;
                // int.TryParse uses the current culture and rejects values outside the Int32
                // range, for example "3000000000".
                if (int.TryParse(this.Value, out value))
                {
                    this.IsValueValid = true;
                }
                else
                {
                    this.IsValueValid = false;
                }
            }
            else if (this.DataType == "Double")
            {
                // With a null Value the Double branch leaves IsValueValid unchanged instead of
                // setting it.
                if (Value != null)
                {
                    // Each character matched by the class [.|,] is replaced with the current
                    // culture's decimal separator. Example: with a comma separator, "2.5" becomes
                    // "2,5".
                    var value = Regex.Replace(Value, "[.|,]", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    if (Value != value)
                    {
                        // The reassignment re-enters ValidateValue, where the text is already
                        // normalized, so the inner pass validates it and does not recurse again.
                        Value = value;
                    }
                    double outvalue;
                    // double.TryParse also runs after the reassignment, which already set
                    // IsValueValid, and it gives the same result on the same normalized text.
                    if (double.TryParse(Value, out outvalue))
                    {
                        this.IsValueValid = true;
                    }
                    else
                    {
                        IsValueValid = false;
                    }
                }
            }
            else if (DataType == "Boolean")
            {
                // Any text counts as valid for Boolean, because unparsable text is coerced into a
                // valid form below.
                IsValueValid = true;
                bool isChecked = false;
                // Parsing ignores case, and failure leaves false. Example: "true" gives IsChecked
                // true and Value is rewritten to "True"; "yes" gives false and Value becomes
                // "False".
                bool.TryParse(Value, out isChecked);
                IsChecked = isChecked;
            }
        }

    }
}
