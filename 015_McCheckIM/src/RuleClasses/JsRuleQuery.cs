/*
 * Models one node of a tree of checking rules, where each node is either a folder or a rule, and
 * keeps the tree consistent as its properties change. Setters raise change notifications for the
 * bound view, mark the document changed and push state along Parent links. Enabling spreads down
 * to Children and up to ancestors, while issue counts and done status roll up into folder totals.
 * Each rule chooses left and right input sets, and while IsSelectPairs holds, the left and right
 * Which values are kept equal. The ShouldSerialize methods decide what Json.NET writes, leaving
 * out rule-only values for folders, default values and, during rules or reports export, run-time
 * state; the indexer validates references to other rules.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelvira;
using Pelvira.ApplicationServices;
using DalmeDex;
using McCheckIM.Properties;
using McCheckIM.FilterClasses;
using Newtonsoft.Json;

namespace McCheckIM.RuleClasses
{
    /// <summary>
    /// One type serves both folders and rules. IsFolder decides which properties count and which
    /// ones most ShouldSerialize methods allow to be written.
    /// </summary>
    public class JsRuleQuery : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Each instance starts with a fresh GUID string, and an assignment through Guid replaces
        /// it.
        /// </summary>
        private string m_guid = System.Guid.NewGuid().ToString();

        /// <summary>
        /// CheckError raises this flag when the mapped error is the cyclic-dependency text. While
        /// the flag is raised, the indexer reports an input-set error, and it clears the flag when
        /// it does.
        /// </summary>
        private bool m_isCyclingDependencyByCheck;

        private bool m_isFolder;

        private string m_name;

        private bool m_isEnabled;

        /// <summary>
        /// Tri-state mirror of IsEnabled for the check box. A folder holds null here when its
        /// children disagree. It starts at false, matching the unset m_isEnabled.
        /// </summary>
        private bool? m_isEnabledCheckBox = false;

        private int m_unresolvedIssuesCount;

        private bool? m_checkDoneStatus;

        private string m_checkError;

        private string m_sysName;

        private string m_description;

        private string m_standard;

        private string m_standardReferenceText;

        /// <summary>
        /// Starts empty rather than null, and ShouldSerializeStandardReference treats both the same
        /// way.
        /// </summary>
        private string m_standardReference = string.Empty;

        private string m_standardExcerpt;

        private string m_type;

        /// <summary>
        /// Input-set kinds for the two sides. IsSelectPairs compares them with "Check", and new
        /// rules start with "Document" on both sides.
        /// </summary>
        private string m_inputSetLeft = "Document";

        private string m_inputSetRight = "Document";

        /// <summary>
        /// Number text given through the setter. The getter hands it back once and then clears it.
        /// </summary>
        private string m_inputSetCheckNumberLeft;

        private string m_inputSetCheckNumberRight;

        /// <summary>
        /// These defaults make the Left/Right arrangement that IsSelectPairs accepts.
        /// </summary>
        private string m_selectLeft = "Left";

        private string m_selectRight = "Right";

        private string m_whichLeft = "All";

        private string m_whichRight = "All";

        /// <summary>
        /// The type names as a set. It is rebuilt from m_objectTypesCollectionLeft whenever
        /// ShouldSerializeObjectTypesLeft runs, and between those runs the collection holds the
        /// current choice.
        /// </summary>
        private HashSet<string> m_objectTypesLeft;

        private HashSet<string> m_objectTypesRight;

        private FilterSet m_filterSetLeft = new FilterSet();

        private FilterSet m_filterSetRight = new FilterSet();

        /// <summary>
        /// These six flags default to true. Their ShouldSerialize methods write them only when
        /// false, so a missing entry loads back as true.
        /// </summary>
        private bool m_isCheckIfcObjectsLeft = true;

        private bool m_isCheckIfcObjectsRight = true;

        private bool m_isCheckFlatGeometryLeft = true;

        private bool m_isCheckFlatGeometryRight = true;

        private bool m_isCheckOtherObjectsLeft = true;

        private bool m_isCheckOtherObjectsRight = true;

        private ObservableCollection<JsRuleQueryParameter> m_parameters = new ObservableCollection<JsRuleQueryParameter>();

        private bool m_isAuxiliary;

        /// <summary>
        /// This is raised only while IsAuxiliary reassigns the count after a toggle.
        /// </summary>
        private bool m_isAuxiliaryToggling;

        /// <summary>
        /// Tri-state. For a non-grouping check, IsSelectPairs passes only on an explicit false, and
        /// null does not qualify.
        /// </summary>
        private bool? m_isSingleObjectList;

        private Dictionary<string, HashSet<IfcIdSet>> m_ifcObjectIdsLeft = new Dictionary<string, HashSet<IfcIdSet>>();

        private Dictionary<string, HashSet<IfcIdSet>> m_ifcObjectIdsRight = new Dictionary<string, HashSet<IfcIdSet>>();

        private HashSet<long> m_notIfcObjectIdsLeft = new HashSet<long>();

        private HashSet<long> m_notIfcObjectIdsRight = new HashSet<long>();

        private Dictionary<long, NotIfcObject> m_notIfcObjects = new Dictionary<long, NotIfcObject>();

        private Dictionary<long, Dictionary<string, string>> m_notIfcObjectsProperties = new Dictionary<long, Dictionary<string, string>>();

        private bool m_isNotIfcObjectsSelectedLeft;

        private bool m_isNotIfcObjectsSelectedRight;

        private Dictionary<long, double[]> m_notIfcObjectsCenterLines = new Dictionary<long, double[]>();

        private string m_inputSetCheckGuidLeft;

        private string m_inputSetCheckGuidRight;

        private List<string[]> m_pairs = new List<string[]>();

        /// <summary>
        /// Display number. Number carries JsonIgnore, so it is not written with the rule.
        /// </summary>
        private string m_number;

        /// <summary>
        /// Filled by CreateCopy and null when the last copy attempt failed.
        /// </summary>
        private JsRuleQuery m_copy;

        /// <summary>
        /// Link to the enclosing folder or rule. It is not serialized, and every upward step in
        /// this class follows it, so a node without it affects no ancestor.
        /// </summary>
        private JsRuleQuery m_parent;

        private ObservableCollection<string> m_notAvailableToCheckIfcFilePaths = new ObservableCollection<string>();

        private ItemContainerGenerator m_itemContainerGenerator;

        private ObservableCollection<FilterObjectType> m_objectTypesCollectionLeft = new ObservableCollection<FilterObjectType>();

        private ObservableCollection<FilterObjectType> m_objectTypesCollectionRight = new ObservableCollection<FilterObjectType>();

        private ObservableCollection<KeyValuePair<string, TextBlock>> m_inputSetChecksSourceLeft = new ObservableCollection<KeyValuePair<string, TextBlock>>();

        private ObservableCollection<KeyValuePair<string, TextBlock>> m_inputSetChecksSourceRight = new ObservableCollection<KeyValuePair<string, TextBlock>>();

        private double m_actualWidth;

        private bool m_isSelected;

        private bool m_isHighlighted;

        private bool m_isExpanded;

        private bool m_isFolderEditMode;

        private bool m_isRuleEditMode;

        /// <summary>
        /// Child nodes. A folder's aggregate check box, issue total and done status are derived
        /// from these.
        /// </summary>
        private ObservableCollection<JsRuleQuery> m_children = new ObservableCollection<JsRuleQuery>();

        /// <summary>
        /// The object-level error is always empty. Validation is reported per column through the
        /// indexer only.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get { return string.Empty; }            
        }

        /// <summary>
        /// Column validation for IDataErrorInfo. Only the two input-set reference columns can
        /// report an error, and every other name gets an empty string. Reading it can change state:
        /// it may clear the cyclic-dependency flag and set a dangling reference to null.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string error = string.Empty;

                bool isCheckGuidLeft = columnName == "InputSetCheckGuidLeft";
                bool isCheckGuidRight = !isCheckGuidLeft && columnName == "InputSetCheckGuidRight";

                if (isCheckGuidLeft || isCheckGuidRight)
                {
                    bool validateError = false;

                    // The reference test fails on null, or on "Parent" when there is no parent or
                    // the parent is a folder, so "Parent" passes only under a rule. The
                    // cyclic-dependency clause sits outside both column tests, so a raised flag
                    // makes whichever of the two columns is read first report the error.
                    if (isCheckGuidLeft && (InputSetCheckGuidLeft == null ||
                                            (InputSetCheckGuidLeft == "Parent" &&
                                             ((Parent == null) || Parent.IsFolder))) ||
                        ((isCheckGuidRight &&
                          (InputSetCheckGuidRight == null ||
                           (InputSetCheckGuidRight == "Parent" &&
                            ((Parent == null) || Parent.IsFolder)))) ||
                         (m_isCyclingDependencyByCheck &&
                          CheckError == Resources.IDS_CYCLIC_DEPENDENCY)))
                    {
                        // Clearing the flag here means one cyclic dependency is reported once per
                        // raise. That is why CheckError raises it again before reassigning the
                        // right-hand reference.
                        m_isCyclingDependencyByCheck = false;
                        validateError = true;
                    }
                    else if ((Initializer.CheckIMPanelInstance != null) && 
                        (Initializer.CheckIMPanelInstance.ActiveDocRep != null) &&
                        (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict != null))
                    {
                        // A reference other than "Parent" whose rule is missing from the
                        // dictionary counts as dangling. Inside this block, !isCheckGuidLeft means
                        // the right column.
                        if ((isCheckGuidLeft && InputSetCheckGuidLeft != null && 
                            (InputSetCheckGuidLeft != "Parent") && (!Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidLeft))) ||
                            ((!isCheckGuidLeft) && InputSetCheckGuidRight != null && 
                            (InputSetCheckGuidRight != "Parent") && (!Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidRight))))
                        {
                            // Clearing goes through the property setter, so this getter also
                            // notifies, re-runs the Which mirror when IsSelectPairs holds and
                            // marks the document changed.
                            if (isCheckGuidLeft)
                            {
                                InputSetCheckGuidLeft = null;
                            }
                            else
                            {
                                InputSetCheckGuidRight = null;
                            }

                            validateError = true;
                        }
                    }

                    if (validateError)
                    {
                        error = Resources.IDS_SELECT_RULE_OR_CHANGE_INPUT_SET;
                    }
                }

                return error;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsFolder
        {
            get { return m_isFolder; }
            set
            {
                if (m_isFolder != value)
                {
                    m_isFolder = value;
                }
            }
        }

        /// <summary>
        /// Written only when true, so rules carry no IsFolder entry and load back as false.
        /// </summary>
        public bool ShouldSerializeIsFolder()
        {
            return IsFolder;
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                // The null test means that while the name is null, every assignment notifies and
                // marks the document changed, even when null is assigned again.
                if ((m_name == null) || (m_name != value))
                {
                    m_name = value;
                    Utils.PropertyChangedNotify(this, () => Name, PropertyChanged);
                    // NumberWithSharpAndName is built from the name, so its binding is refreshed
                    // as well.
                    Utils.PropertyChangedNotify(this, () => NumberWithSharpAndName, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeName()
        {
            return !string.IsNullOrEmpty(Name);
        }

        public string Guid
        {
            get { return m_guid; }
            set
            {
                if (m_guid != value)
                {
                    m_guid = value;
                }
            }
        }

        public bool ShouldSerializeGuid()
        {
            // During rules or reports export no Guid is written, so an instance loaded from such a
            // file keeps the GUID it generated at construction.
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                // There is no equality check. Every assignment updates the check box, recurses
                // into each descendant, walks all ancestors and updates the enabled-rule
                // collection, even when the value is unchanged.
                m_isEnabled = value;
                IsEnabledCheckBox = value;

                // Each child's own setter repeats the whole process for its subtree, including its
                // own walk up through the ancestors.
                foreach (JsRuleQuery child in Children)
                {
                    child.IsEnabled = value;
                }

                // The walk covers every ancestor, not just the nearest. Folder ancestors recompute
                // their aggregate check box, and rule ancestors may be switched on.
                JsRuleQuery jsRQ = Parent;

                while (jsRQ != null)
                {
                    if (jsRQ.IsFolder)
                    {
                        if (jsRQ.Children.Any())
                        {
                            // The folder's result starts from its current check-box value. With
                            // one child, that child's value is taken as is. With several, the
                            // result is null when any child is null or differs from the value so
                            // far; otherwise the last child's value is kept. Example: children
                            // true and false give null. With the folder at null, children false
                            // and false give false. With the folder at true, the first false child
                            // already differs and gives null.
                            bool? isEnabledCheckBox = jsRQ.IsEnabledCheckBox;

                            if (jsRQ.Children.Count == 1)
                            {
                                isEnabledCheckBox = jsRQ.Children.First().IsEnabledCheckBox;
                            }
                            else
                            {
                                foreach (JsRuleQuery child in jsRQ.Children)
                                {
                                    if ((child.IsEnabledCheckBox == null) ||
                                        ((isEnabledCheckBox != null) && (isEnabledCheckBox != child.IsEnabledCheckBox)))
                                    {
                                        isEnabledCheckBox = null;

                                        break;
                                    }

                                    isEnabledCheckBox = child.IsEnabledCheckBox;
                                }
                            }

                            jsRQ.IsEnabledCheckBox = isEnabledCheckBox;
                        }
                    }
                    else
                    {
                        // A rule ancestor is only ever switched on here. Enabling a rule nested
                        // under another rule enables that rule, and its setter in turn enables all
                        // of its own children. Disabling never reaches a rule ancestor.
                        if (m_isEnabled && (jsRQ.IsEnabled != m_isEnabled))
                        {
                            jsRQ.IsEnabled = m_isEnabled;
                        }
                    }

                    jsRQ = jsRQ.Parent;
                }

                // Only rules count toward the enabled collection, which lives on
                // CheckIMSharedPanelsData.ActiveDocRep and not on the panel instance. The start
                // button is enabled whenever that collection holds any entry.
                if (!IsFolder && Initializer.CheckIMSharedPanelsData.ActiveDocRep != null)
                {
                    if (m_isEnabled)
                    {
                        Initializer.CheckIMSharedPanelsData.ActiveDocRep.CheckIMNotFolderEnabledRules.Add(Guid);
                    }
                    else
                    {
                        Initializer.CheckIMSharedPanelsData.ActiveDocRep.CheckIMNotFolderEnabledRules.Remove(Guid);
                    }

                    ButtonStateProvider.ButtonState.ButtonStartEnabled = Initializer.CheckIMSharedPanelsData.ActiveDocRep.CheckIMNotFolderEnabledRules.Any();
                }
            }
        }

        public bool ShouldSerializeIsEnabled()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public bool? IsEnabledCheckBox
        {
            get { return m_isEnabledCheckBox; }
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
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public int UnresolvedIssuesCount
        {
            get { return m_unresolvedIssuesCount; }
            set
            {
                // difCount is the old count minus the new one, so a rise from 3 to 5 gives -2 and
                // moves the folder total by +2 below. There is no equality check, which lets
                // IsAuxiliary reassign the same value and still reach the folder.
                int difCount = m_unresolvedIssuesCount - value;

                m_unresolvedIssuesCount = value;

                Utils.PropertyChangedNotify(this, () => UnresolvedIssuesCount, PropertyChanged);

                // Only the nearest folder ancestor is updated, and rule ancestors in between are
                // skipped. That folder's own setter then carries the change on to its nearest
                // folder, and so on up the tree.
                JsRuleQuery jsRQ = Parent;

                while (jsRQ != null)
                {
                    if (jsRQ.IsFolder)
                    {
                        // The self-assignment made by IsAuxiliary after a toggle moves the whole
                        // count. It is added to the folder for a normal rule and
                        // subtracted for an auxiliary one. Example: a rule with 5 issues that is
                        // made auxiliary takes 5 off its folder, and made normal again it puts 5
                        // back.
                        if (m_isAuxiliaryToggling)
                        {
                            int value2;

                            if (IsAuxiliary)
                            {
                                value2 = -m_unresolvedIssuesCount;
                            } 
                            else
                            {
                                value2 = m_unresolvedIssuesCount;
                            }

                            jsRQ.UnresolvedIssuesCount += value2;
                        }
                        else if (!IsAuxiliary)
                        {
                            // Auxiliary rules do not count toward folder totals, so their ordinary
                            // changes stop here. Example: a normal rule going from 2 to 0 gives
                            // difCount 2 and lowers its folder by 2.
                            jsRQ.UnresolvedIssuesCount -= difCount;
                        }

                        // A rule whose check status is unset leaves the folder's status alone.
                        // Otherwise the folder's status becomes whether its total is zero, and
                        // that assignment starts the folder's own status roll-up.
                        if (!CheckDoneStatus.HasValue)
                        {
                            break;
                        }

                        jsRQ.CheckDoneStatus = jsRQ.UnresolvedIssuesCount == 0;

                        // The walk always ends at the first folder reached.
                        break;
                    }

                    jsRQ = jsRQ.Parent;
                }
            }
        }

        public bool ShouldSerializeUnresolvedIssuesCount()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public bool? CheckDoneStatus
        {
            get { return m_checkDoneStatus; }
            set
            {
                // There is no equality check. Each assignment notifies and recomputes the parent
                // folder from all of its children.
                m_checkDoneStatus = value;
                Utils.PropertyChangedNotify(this, () => CheckDoneStatus, PropertyChanged);

                JsRuleQuery parent = Parent;

                if ((parent != null) && (parent.IsFolder))
                {
                    // The folder's status is null when no child has a status or there are no
                    // children. It is true when every child with a status is true, and false
                    // otherwise. Example: children true, null, true give 3 - 1 = 2 true children,
                    // so true. Children true, false, null give false.
                    bool? status = false;
                    int childrenCount = parent.Children.Count;
                    int childrenNullStatus = 0;
                    int childrenFalseStatus = 0;
                    int childrenTrueStatus = 0;

                    if (childrenCount > 0)
                    {
                        foreach (JsRuleQuery child in parent.Children)
                        {
                            if (child.CheckDoneStatus == null)
                            {
                                childrenNullStatus++;
                            }
                            else if (child.CheckDoneStatus == false)
                            {
                                childrenFalseStatus++;
                            }
                            else
                            {
                                childrenTrueStatus++;
                            }
                        }

                        if (childrenNullStatus == childrenCount)
                        {
                            status = null;
                        }
                        else if (childrenCount - childrenNullStatus == childrenTrueStatus)
                        {
                            status = true;
                        }
                    }
                    else
                    {
                        status = null;
                    }
                    
                    // Assigning the parent runs this setter on the parent. The status therefore
                    // climbs folder by folder until it reaches a rule parent or the root.
                    parent.CheckDoneStatus = status;
                }
            }
        }

        public bool ShouldSerializeCheckDoneStatus()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public string CheckError
        {
            get { return m_checkError; }
            set
            {
                if (value == null)
                {
                    // Clearing the error reassigns both references to themselves. Their setters
                    // have no equality check, so this re-raises their notifications and the column
                    // validation in the indexer can run again without the error.
                    m_checkError = value;

                    InputSetCheckGuidLeft = InputSetCheckGuidLeft;
                    InputSetCheckGuidRight = InputSetCheckGuidRight;
                }
                else
                {
                    // Raw error codes are mapped to display text, and any code missing from the
                    // mapping becomes the generic error text.
                    if (Globals.ErrorMapping.ContainsKey(value))
                    {
                        m_checkError = Globals.ErrorMapping[value];
                    }
                    else
                    {
                        m_checkError = Resources.IDS_ERROR;
                    }

                    if (m_checkError == Resources.IDS_CYCLIC_DEPENDENCY)
                    {
                        // The indexer clears this flag when it reports the error. It is raised
                        // before each of the two reassignments so that both the left and the right
                        // column can report the cyclic dependency.
                        m_isCyclingDependencyByCheck = true;

                        InputSetCheckGuidLeft = InputSetCheckGuidLeft;

                        m_isCyclingDependencyByCheck = true;
                        
                        InputSetCheckGuidRight = InputSetCheckGuidRight;
                    }

                    // While CreateCopy is running, errors set on the copy show no notification.
                    if (!Initializer.IsRuleCopyInProgress)
                    {
                        OutputCheckError(this);
                    }
                }

                Utils.PropertyChangedNotify(this, () => CheckError, PropertyChanged);
            }
        }

        public bool ShouldSerializeCheckError()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        public string SysName
        {
            get { return m_sysName; }
            set
            {
                if (m_sysName != value)
                {
                    m_sysName = value;
                    Utils.PropertyChangedNotify(this, () => SysName, PropertyChanged);

                    // Type is rebuilt from SysName. It is emptied first and takes the template's
                    // name only when the mapping holds a non-null name for this SysName. After any
                    // change of SysName, Type is non-null, which is what the input-set
                    // ShouldSerialize methods test.
                    Type = string.Empty;

                    if ((!string.IsNullOrWhiteSpace(SysName)) &&
                        (Initializer.CheckIMPanelInstance != null) &&
                        (Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping != null) &&
                        (Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping.ContainsKey(SysName)) &&
                        (Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping[SysName].Name != null))
                    {
                        Type = Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping[SysName].Name;
                    }
                }
            }
        }

        public bool ShouldSerializeSysName()
        {
            // Rule-only text values are written only for rules, and only when non-empty. The same
            // holds for Description, the three Standard texts and Type below.
            return (!IsFolder && (!string.IsNullOrEmpty(SysName)));
        }

        public string Description
        {
            get { return m_description; }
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
            return (!IsFolder && (!string.IsNullOrEmpty(Description)));
        }

        public string Standard
        {
            get { return m_standard; }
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
            return (!IsFolder && (!string.IsNullOrEmpty(Standard)));
        }

        public string StandardReferenceText
        {
            get { return m_standardReferenceText; }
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
            return (!IsFolder && (!string.IsNullOrEmpty(StandardReferenceText)));
        }

        public string StandardReference
        {
            get { return m_standardReference; }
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
            return (!IsFolder && (!string.IsNullOrEmpty(StandardReference)));
        }

        public string StandardExcerpt
        {
            get { return m_standardExcerpt; }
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
            return (!IsFolder && (!string.IsNullOrEmpty(StandardExcerpt)));
        }

        public string Type
        {
            get { return m_type; }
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
            return (!IsFolder && (!string.IsNullOrEmpty(Type)));
        }

        public string InputSetLeft
        {
            get { return m_inputSetLeft; }
            set
            {
                if ((m_inputSetLeft == null) || (m_inputSetLeft != value))
                {
                    m_inputSetLeft = value;

                    Utils.PropertyChangedNotify(this, () => InputSetLeft, PropertyChanged);

                    // A left-side change copies WhichLeft onto WhichRight while the pairing rule
                    // holds. The right-side setters copy the other way.
                    if (IsSelectPairs())
                    {
                        WhichRight = WhichLeft;
                    }

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeInputSetLeft()
        {
            // Written for rules once Type is non-null, which includes an empty Type.
            return (!IsFolder && (Type != null));
        }

        public string InputSetRight
        {
            get { return m_inputSetRight; }
            set
            {
                if ((m_inputSetRight == null) || (m_inputSetRight != value))
                {
                    m_inputSetRight = value;

                    Utils.PropertyChangedNotify(this, () => InputSetRight, PropertyChanged);

                    if (IsSelectPairs())
                    {
                        WhichLeft = WhichRight;
                    }

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeInputSetRight()
        {
            return (!IsFolder && (Type != null));
        }

        public string InputSetCheckNumberLeft
        {
            get
            {
                // The read is one-shot: a number stored through the setter is returned by the next
                // read and then dropped. Otherwise the result is the referenced rule's Number when
                // that rule is in the active document and has one, or else the reference itself.
                // Example: after storing "7", the first read gives "7" and later reads give the
                // live value.
                string guidOrNumber = null;

                if (m_inputSetCheckNumberLeft != null)
                {
                   guidOrNumber = m_inputSetCheckNumberLeft;
                   m_inputSetCheckNumberLeft = null;
                }
                else                
                {
                    guidOrNumber = InputSetCheckGuidLeft;

                    if ((InputSetCheckGuidLeft != null) && (Initializer.CheckIMPanelInstance != null) &&
                            (Initializer.CheckIMPanelInstance.ActiveDocRep != null) &&
                            (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict != null) &&
                            (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidLeft)))
                    {
                        JsRuleQuery checkRule = Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict[InputSetCheckGuidLeft];

                        if (!string.IsNullOrEmpty(checkRule.Number))
                        {
                            guidOrNumber = checkRule.Number;
                        }
                    }
                }

                return guidOrNumber;
            }
            set { m_inputSetCheckNumberLeft = value; }
        }

        public bool ShouldSerializeInputSetCheckNumberLeft()
        {
            // Written only for rules with a left reference. During export the reference guid is
            // left out, so the export still names the referenced rule by its number.
            return (!IsFolder && (InputSetCheckGuidLeft != null));
        }

        public string InputSetCheckNumberRight
        {
            get
            {
                string guidOrNumber = null;

                if (m_inputSetCheckNumberRight != null)
                {
                    guidOrNumber = m_inputSetCheckNumberRight;
                    m_inputSetCheckNumberRight = null;
                }
                else
                {
                    guidOrNumber = InputSetCheckGuidRight;

                    if ((InputSetCheckGuidRight != null) && (Initializer.CheckIMPanelInstance != null) &&
                            (Initializer.CheckIMPanelInstance.ActiveDocRep != null) &&
                            (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict != null) &&
                            (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidRight)))
                    {
                        JsRuleQuery checkRule = Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict[InputSetCheckGuidRight];

                        if (!string.IsNullOrEmpty(checkRule.Number))
                        {
                            guidOrNumber = checkRule.Number;
                        }
                    }
                }

                return guidOrNumber;
            }
            set { m_inputSetCheckNumberRight = value; }
        }

        public bool ShouldSerializeInputSetCheckNumberRight()
        {
            return (!IsFolder && (InputSetCheckGuidRight != null));
        }

        public string SelectLeft
        {
            get { return m_selectLeft; }
            set
            {
                if ((m_selectLeft == null) || (m_selectLeft != value))
                {
                    m_selectLeft = value;

                    Utils.PropertyChangedNotify(this, () => SelectLeft, PropertyChanged);

                    if (IsSelectPairs())
                    {
                        WhichRight = WhichLeft;
                    }

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeSelectLeft()
        {
            // The selection is written only for rules with a Type and a left reference.
            return (!IsFolder && (Type != null) && (InputSetCheckGuidLeft != null));
        }

        public string SelectRight
        {
            get { return m_selectRight; }
            set
            {
                if ((m_selectRight == null) || (m_selectRight != value))
                {
                    m_selectRight = value;

                    Utils.PropertyChangedNotify(this, () => SelectRight, PropertyChanged);

                    if (IsSelectPairs())
                    {
                        WhichLeft = WhichRight;
                    }

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeSelectRight()
        {
            return (!IsFolder && (Type != null) && (InputSetCheckGuidRight != null));
        }

        public string WhichLeft
        {
            get { return m_whichLeft; }
            set
            {
                if ((m_whichLeft == null) || (m_whichLeft != value))
                {
                    m_whichLeft = value;

                    Utils.PropertyChangedNotify(this, () => WhichLeft, PropertyChanged);

                    // The mirror stops on its own. Example: setting WhichLeft to X copies X into
                    // WhichRight, whose setter copies it back, and the left setter then finds X
                    // already stored and does nothing more.
                    if (IsSelectPairs())
                    {
                        WhichRight = WhichLeft;
                    }

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeWhichLeft()
        {
            return (!IsFolder && (Type != null) && (InputSetCheckGuidLeft != null));
        }

        public string WhichRight
        {
            get { return m_whichRight; }
            set
            {
                if ((m_whichRight == null) || (m_whichRight != value))
                {
                    m_whichRight = value;

                    Utils.PropertyChangedNotify(this, () => WhichRight, PropertyChanged);

                    if (IsSelectPairs())
                    {
                        WhichLeft = WhichRight;
                    }

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public bool ShouldSerializeWhichRight()
        {
            return (!IsFolder && (Type != null) && (InputSetCheckGuidRight != null));
        }

        public HashSet<string> ObjectTypesLeft
        {
            get { return m_objectTypesLeft; }
            set
            {
                // Replacing the set rebuilds the bound collection from it, one FilterObjectType
                // per name. A null set leaves the collection empty.
                m_objectTypesLeft = value;

                m_objectTypesCollectionLeft.Clear();

                if (m_objectTypesLeft != null)
                {
                    foreach (string objectTypeName in m_objectTypesLeft)
                    {
                        m_objectTypesCollectionLeft.Add(new FilterObjectType { TypeName = objectTypeName });
                    }
                }
            }
        }

        public bool ShouldSerializeObjectTypesLeft()
        {
            if (!IsFolder)
            {
                // The set is refreshed here from the bound collection, which is the only place
                // edits are copied back. Json.NET asks this method before it reads
                // ObjectTypesLeft, so it writes the current types. Duplicate names collapse into
                // one entry, and an empty result is not written.
                m_objectTypesLeft = new HashSet<string>();

                foreach (FilterObjectType filterObjectType in m_objectTypesCollectionLeft)
                {
                    m_objectTypesLeft.Add(filterObjectType.TypeName);
                }

                return m_objectTypesLeft.Any();
            }

            return false;
        }

        public HashSet<string> ObjectTypesRight
        {
            get { return m_objectTypesRight; }
            set
            {
                m_objectTypesRight = value;

                m_objectTypesCollectionRight.Clear();

                if (m_objectTypesRight != null)
                {
                    foreach (string objectTypeName in m_objectTypesRight)
                    {
                        m_objectTypesCollectionRight.Add(new FilterObjectType { TypeName = objectTypeName });
                    }
                }
            }
        }

        public bool ShouldSerializeObjectTypesRight()
        {
            if (!IsFolder)
            {
                // Same refresh as on the left side, using the right-hand collection.
                m_objectTypesRight = new HashSet<string>();

                foreach (FilterObjectType filterObjectType in m_objectTypesCollectionRight)
                {
                    m_objectTypesRight.Add(filterObjectType.TypeName);
                }

                return m_objectTypesRight.Any();
            }

            return false;
        }

        public FilterSet FilterSetLeft
        {
            get { return m_filterSetLeft; }
        }

        public bool ShouldSerializeFilterSetLeft()
        {
            if (!IsFolder)
            {
                // Written for rules only, and only when at least one filter exists.
                return FilterSetLeft.Filters.Any();
            }

            return false;
        }

        public FilterSet FilterSetRight
        {
            get { return m_filterSetRight; }
        }

        public bool ShouldSerializeFilterSetRight()
        {
            if (!IsFolder)
            {
                return FilterSetRight.Filters.Any();
            }

            return false;
        }

        public bool IsCheckIfcObjectsLeft
        {
            get { return m_isCheckIfcObjectsLeft; }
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
            // Since the default is true, only a false value is written.
            return (!IsFolder && (!IsCheckIfcObjectsLeft));
        }

        public bool IsCheckIfcObjectsRight
        {
            get { return m_isCheckIfcObjectsRight; }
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
            return (!IsFolder && (!IsCheckIfcObjectsRight));
        }

        public bool IsCheckFlatGeometryLeft
        {
            get { return m_isCheckFlatGeometryLeft; }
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
            return (!IsFolder && (!IsCheckFlatGeometryLeft));
        }

        public bool IsCheckFlatGeometryRight
        {
            get { return m_isCheckFlatGeometryRight; }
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
            return (!IsFolder && (!IsCheckFlatGeometryRight));
        }

        public bool IsCheckOtherObjectsLeft
        {
            get { return m_isCheckOtherObjectsLeft; }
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
            return (!IsFolder && (!IsCheckOtherObjectsLeft));
        }

        public bool IsCheckOtherObjectsRight
        {
            get { return m_isCheckOtherObjectsRight; }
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
            return (!IsFolder && (!IsCheckOtherObjectsRight));
        }

        public ObservableCollection<JsRuleQueryParameter> Parameters
        {
            get { return m_parameters; }
        }

        public bool ShouldSerializeParameters()
        {
            // Parameters are written for rules only, and only when there is at least one.
            return (!IsFolder && Parameters.Any());
        }

        public bool IsAuxiliary
        {
            get { return m_isAuxiliary; }
            set
            {
                if (m_isAuxiliary != value)
                {
                    m_isAuxiliary = value;

                    Utils.PropertyChangedNotify(this, () => IsAuxiliary, PropertyChanged);

                    // Assigning the count to itself while the toggle flag is raised makes the count
                    // setter move this rule's whole count into or out of the nearest folder total.
                    m_isAuxiliaryToggling = true;
                    UnresolvedIssuesCount = UnresolvedIssuesCount;
                    m_isAuxiliaryToggling = false;
                }
            }
        }

        public bool ShouldSerializeIsAuxiliary()
        {
            return (!IsFolder);
        }

        public bool? IsSingleObjectList
        {
            get { return m_isSingleObjectList; }
            set
            {
                if (m_isSingleObjectList != value)
                {
                    m_isSingleObjectList = value;
                    
                    Utils.PropertyChangedNotify(this, () => IsSingleObjectList, PropertyChanged);
                }
            }
        }

        public bool ShouldSerializeIsSingleObjectList()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public Dictionary<string, HashSet<IfcIdSet>> IfcObjectIdsLeft
        {
            get { return m_ifcObjectIdsLeft; }
        }

        public bool ShouldSerializeIfcObjectIdsLeft()
        {
            // Object ids and the non-IFC object data are written for rules, but never during rules
            // or reports export. The same condition guards the related properties below.
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public Dictionary<string, HashSet<IfcIdSet>> IfcObjectIdsRight
        {
            get { return m_ifcObjectIdsRight; }
        }

        public bool ShouldSerializeIfcObjectIdsRight()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public HashSet<long> NotIfcObjectIdsLeft
        {
            get { return m_notIfcObjectIdsLeft; }
        }

        public bool ShouldSerializeNotIfcObjectIdsLeft()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public HashSet<long> NotIfcObjectIdsRight
        {
            get { return m_notIfcObjectIdsRight; }
        }

        public bool ShouldSerializeNotIfcObjectIdsRight()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public Dictionary<long, NotIfcObject> NotIfcObjects
        {
            get { return m_notIfcObjects; }
        }

        public bool ShouldSerializeNotIfcObjects()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public Dictionary<long, Dictionary<string, string>> NotIfcObjectsProperties
        {
            get { return m_notIfcObjectsProperties; }
        }

        public bool ShouldSerializeNotIfcObjectsProperties()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public bool IsNotIfcObjectsSelectedLeft
        {
            get
            {
                return m_isNotIfcObjectsSelectedLeft;
            }
            set
            {
                // These selection flags raise no change notification.
                if (m_isNotIfcObjectsSelectedLeft != value)
                {
                    m_isNotIfcObjectsSelectedLeft = value;
                }
            }
        }

        public bool ShouldSerializeIsNotIfcObjectsSelectedLeft()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public bool IsNotIfcObjectsSelectedRight
        {
            get
            {
                return m_isNotIfcObjectsSelectedRight;
            }
            set
            {
                if (m_isNotIfcObjectsSelectedRight != value)
                {
                    m_isNotIfcObjectsSelectedRight = value;
                }
            }
        }

        public bool ShouldSerializeIsNotIfcObjectsSelectedRight()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public Dictionary<long, double[]> NotIfcObjectsCenterLines
        {
            get { return m_notIfcObjectsCenterLines; }
        }

        public bool ShouldSerializeNotIfcObjectsCenterLines()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public string InputSetCheckGuidLeft
        {
            get { return m_inputSetCheckGuidLeft; }
            set
            {
                // There is no equality check. Self-assignment from CheckError and clearing from
                // the indexer therefore always notify, re-run the Which mirror and mark the
                // document changed.
                m_inputSetCheckGuidLeft = value;
                
                Utils.PropertyChangedNotify(this, () => InputSetCheckGuidLeft, PropertyChanged);

                if (IsSelectPairs())
                {
                    WhichRight = WhichLeft;                    
                }

                Initializer.SetDocumentChangedByCheckIMPanels();
            }
        }

        public bool ShouldSerializeInputSetCheckGuidLeft()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public string InputSetCheckGuidRight
        {
            get { return m_inputSetCheckGuidRight; }
            set
            {
                m_inputSetCheckGuidRight = value;
                
                Utils.PropertyChangedNotify(this, () => InputSetCheckGuidRight, PropertyChanged);

                if (IsSelectPairs())
                {
                    WhichLeft = WhichRight;                    
                }

                Initializer.SetDocumentChangedByCheckIMPanels();
            }
        }

        public bool ShouldSerializeInputSetCheckGuidRight()
        {
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress);
        }

        public List<string[]> Pairs
        {
            get { return m_pairs; }
        }

        public bool ShouldSerializePairs()
        {
            // Pairs are left out for folders, during export and when the list is empty.
            return (!IsFolder && !Initializer.IsRulesOrReportsExportInProgress && Pairs.Any());
        }

        [JsonIgnore]
        public string Number
        {
            get { return m_number; }
            set
            {
                if ((m_number == null) || (m_number != value))
                {
                    m_number = value;
                    Utils.PropertyChangedNotify(this, () => Number, PropertyChanged);
                    // Both derived texts read m_number, so they are refreshed along with it.
                    Utils.PropertyChangedNotify(this, () => NumberWithSharp, PropertyChanged);
                    Utils.PropertyChangedNotify(this, () => NumberWithSharpAndName, PropertyChanged);

                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        [JsonIgnore]
        public string NumberWithSharp
        {
            get
            {
                string text = null;

                // Example: "12" gives "#12", and a null or empty number gives null.
                if (!string.IsNullOrEmpty(m_number))
                {
                    text = '#' + m_number;
                }

                return text;
            }
        }

        [JsonIgnore]
        public string NumberWithSharpAndName
        {
            get
            {
                string text = null;
                string numberWithSharp = NumberWithSharp;

                // Example: number "12" with name "Walls" gives "#12 Walls". Without a name it
                // gives "#12", and without a number it gives null whatever the name.
                if (!string.IsNullOrEmpty(numberWithSharp))
                {
                    string name = m_name ?? string.Empty;
                    string space = string.IsNullOrEmpty(name) ? string.Empty : " ";
                    
                    text = $"{numberWithSharp}{space}{name}";
                }

                return text;
            }
        }

        [JsonIgnore]
        public JsRuleQuery Copy
        {
            get { return m_copy; }
            set { m_copy = value; }
        }

        [JsonIgnore]
        public JsRuleQuery Parent
        {
            get { return m_parent; }
            set
            {
                if ((m_parent == null) || (m_parent != value))
                {
                    m_parent = value;
                }
            }
        }

        [JsonIgnore]
        public ObservableCollection<string> NotAvailableToCheckIfcFilePaths
        {
            get { return m_notAvailableToCheckIfcFilePaths; }
        }

        [JsonIgnore]
        public ObservableCollection<FilterObjectType> ObjectTypesCollectionLeft
        {
            // Working copy of the left object types for the view. It is not serialized itself and
            // reaches ObjectTypesLeft only through ShouldSerializeObjectTypesLeft.
            get { return m_objectTypesCollectionLeft; }
        }

        [JsonIgnore]
        public ObservableCollection<FilterObjectType> ObjectTypesCollectionRight
        {
            get { return m_objectTypesCollectionRight; }
        }

        [JsonIgnore]
        public ObservableCollection<KeyValuePair<string, TextBlock>> InputSetChecksSourceLeft
        {
            get { return m_inputSetChecksSourceLeft; }
        }

        [JsonIgnore]
        public ObservableCollection<KeyValuePair<string, TextBlock>> InputSetChecksSourceRight
        {
            get { return m_inputSetChecksSourceRight; }
        }

        [JsonIgnore]
        public ItemContainerGenerator ItemContainerGenerator
        {
            get { return m_itemContainerGenerator; }
            set
            {
                if ((m_itemContainerGenerator == null) || (m_itemContainerGenerator != value))
                {
                    m_itemContainerGenerator = value;
                }
            }
        }

        [JsonIgnore]
        public double ActualWidth
        {
            get { return m_actualWidth; }
            set
            {
                if (m_actualWidth != value)
                {
                    m_actualWidth = value;
                    Utils.PropertyChangedNotify(this, () => ActualWidth, PropertyChanged);
                }
            }
        }

        [JsonIgnore]
        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                if (m_isSelected != value)
                {
                    m_isSelected = value;
                    Utils.PropertyChangedNotify(this, () => IsSelected, PropertyChanged);
                }
            }
        }

        [JsonIgnore]
        public bool IsHighlighted
        {
            get { return m_isHighlighted; }
            set
            {
                // The highlight is handed to the first collapsed ancestor, whose setter hands it
                // on again, so it lands on the highest collapsed ancestor in the chain. The node
                // keeps its own flag only when no ancestor is collapsed. Example: for C under
                // collapsed P under collapsed root G, G gets the flag while P and C keep their old
                // values.
                bool isParentExpanded = false;

                JsRuleQuery parent = Parent;

                while (parent != null)
                {
                    if (!parent.IsExpanded)
                    {
                        parent.IsHighlighted = value;
                        isParentExpanded = true;
                        break;
                    }

                    parent = parent.Parent;
                }

                if (!isParentExpanded)
                {
                    m_isHighlighted = value;
                }
                
                // The notification is raised even when the value was passed upward and this node's
                // own flag did not change.
                Utils.PropertyChangedNotify(this, () => IsHighlighted, PropertyChanged);
            }
        }

        [JsonIgnore]
        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                if (m_isExpanded != value)
                {
                    m_isExpanded = value;
                    Utils.PropertyChangedNotify(this, () => IsExpanded, PropertyChanged);
                }
            }
        }

        [JsonIgnore]
        public bool IsFolderEditMode
        {
            get { return m_isFolderEditMode; }
            set
            {
                if (m_isFolderEditMode != value)
                {
                    m_isFolderEditMode = value;
                    Utils.PropertyChangedNotify(this, () => IsFolderEditMode, PropertyChanged);
                }
            }
        }

        [JsonIgnore]
        public bool IsRuleEditMode
        {
            get { return m_isRuleEditMode; }
            set
            {
                if (m_isRuleEditMode != value)
                {
                    m_isRuleEditMode = value;
                    Utils.PropertyChangedNotify(this, () => IsRuleEditMode, PropertyChanged);
                }
            }
        }

        public ObservableCollection<JsRuleQuery> Children
        {
            get { return m_children; }
        }

        public bool ShouldSerializeChildren()
        {
            // Written only when there are children, so rules without children carry no Children
            // entry.
            return ((m_children != null) && (m_children.Any()));
        }

        public bool CreateCopy()
        {
            bool isCopyCreated = false;

            // The global flag silences CheckError notifications while the copy is being made.
            Initializer.IsRuleCopyInProgress = true;

            // Cleared first, so a failed copy leaves Copy null and the method returns false.
            Copy = null;
            
            object ruleCopy = Utils.CreateObjectCopy(this);

            if (ruleCopy is JsRuleQuery)
            {
                Copy = (JsRuleQuery)ruleCopy;
                // Parent is not serialized, so it is set by hand. The copy is not added to the
                // parent's Children, yet setters on the copy that roll up, such as the issue
                // count, still act on the real parent.
                Copy.Parent = Parent;
                isCopyCreated = true;
            }

            Initializer.IsRuleCopyInProgress = false;

            return isCopyCreated;
        }

        private void OutputCheckError(JsRuleQuery jsRQ)
        {
            // Nothing is shown when the rule has no error text.
            if ((jsRQ == null) || (string.IsNullOrEmpty(jsRQ.CheckError)))
            {
                return;
            }

            // The number part is " #12", with its own leading space, or nothing.
            string space = string.Empty;

            if (!string.IsNullOrEmpty(jsRQ.NumberWithSharp))
            {
                space = " " + jsRQ.NumberWithSharp;
            }

            // The name is used if present, else the Type, else nothing. A non-empty part brings
            // its own leading space.
            string nameOrType = " ";

            if (!string.IsNullOrEmpty(jsRQ.Name))
            {
                nameOrType += jsRQ.Name;
            }
            else if (!string.IsNullOrEmpty(jsRQ.Type))
            {
                nameOrType += jsRQ.Type;
            }
            else
            {
                nameOrType = string.Empty;
            }

            // Example: number "4", no name and Type "T" give the check label, " #4", " T", " - "
            // and then the error text.
            string message = $"{Resources.IDS_CHECK}{space}{nameOrType} - {jsRQ.CheckError}";

            McContext.ShowNotification(message);
        }

        public bool IsSelectPairs()
        {
            // Grouping checks always count as paired, whatever their inputs.
            if (!Globals.GroupingChecks.Contains(SysName))
            {
                // Otherwise pairing needs an explicit false single-object list, both sides taking
                // input from a check, both naming the same non-blank rule, and selections that are
                // Left/Right or Right/Left. Example: both references "g", SelectLeft "Right",
                // SelectRight "Left" and IsSingleObjectList false give true. With
                // IsSingleObjectList null the same inputs give false.
                return (IsSingleObjectList == false) && (InputSetLeft == "Check") &&
                    (InputSetRight == "Check") && (!string.IsNullOrWhiteSpace(InputSetCheckGuidLeft)) && (!string.IsNullOrWhiteSpace(InputSetCheckGuidRight)) &&
                    (InputSetCheckGuidLeft == InputSetCheckGuidRight) && (((SelectLeft == "Left") && (SelectRight == "Right")) ||
                    ((SelectLeft == "Right" && SelectRight == "Left")));
            }
            else
            {
                return true;
            }
        }
    }
}
