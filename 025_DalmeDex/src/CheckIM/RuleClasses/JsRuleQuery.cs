/*
 * Holds one node of a tree of check rules and folders, serving both as the object the panel's
 * bindings edit and as the shape Newtonsoft.Json writes and reads. Folders and checks share the
 * class. IsFolder switches most ShouldSerialize methods off. Changes to enabled state, issue
 * counts, done status and highlight walk up through Parent and read the parent's Children to
 * recompute folder values. Left and right input-set settings are kept in step through
 * IsSelectPairs, and CheckError and the IDataErrorInfo indexer share a flag to surface
 * cyclic-dependency and missing-rule messages. Many setters mark the document changed through
 * Initializer, and an export mode read from Initializer leaves run-time state out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using Pelvira;
using Pelvira.AplicationServices;
using DalmeDex.CheckIM.FilterClasses;
using Newtonsoft.Json;
using McBimCheck;

namespace DalmeDex.CheckIM.RuleClasses
{
    /// <summary>
    /// Запрос на проверку.
    /// </summary>
    public class JsRuleQuery : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Public Events

        /// <summary>
        /// Passed to Utils.PropertyChangedNotify by each notifying setter, together with an
        /// expression naming the changed property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Always empty, so IDataErrorInfo consumers see no object-level error; messages come only
        /// from the per-property indexer below.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Per-property validation message for IDataErrorInfo. Only InputSetCheckGuidLeft and
        /// InputSetCheckGuidRight are examined; any other property name returns an empty string,
        /// which means no error.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                bool IsInputSetCheckGuidLeftFocused = columnName == "InputSetCheckGuidLeft";
                // Right counts only when left did not match, so at most one side is examined per
                // call.
                bool IsInputSetCheckGuidRightFocused = !IsInputSetCheckGuidLeftFocused && columnName == "InputSetCheckGuidRight";

                if (IsInputSetCheckGuidLeftFocused || IsInputSetCheckGuidRightFocused)
                {
                    bool resetInputSetCheckGuid = false;
                    // A side needs attention when its guid is unset, or is "Parent" while there is
                    // no parent or the parent is a folder, or when the shared flag is set and
                    // CheckError holds the cyclic-dependency text. For example, a check sitting
                    // directly in a folder whose left guid is "Parent" gets the message for the
                    // left column.
                    if ((IsInputSetCheckGuidLeftFocused && (InputSetCheckGuidLeft == null || (InputSetCheckGuidLeft == "Parent" && (Parent == null || Parent.IsFolder))))
                        || (IsInputSetCheckGuidRightFocused && (InputSetCheckGuidRight == null || (InputSetCheckGuidRight == "Parent" && (Parent == null || Parent.IsFolder))))
                        || ((m_isCyclingDependencyByCheck) && (CheckError == (Properties.Resources.IDS_CYCLIC_DEPENDENCY))))
                    {
                        // hack for updating tooltip on focussed input set check combobox (for white cell bg)
                        m_isCyclingDependencyByCheck = false;
                        // The flag has just been consumed by this query, so the other column
                        // reports the cyclic error again only if CheckError sets the flag once
                        // more.
                        resetInputSetCheckGuid = true;
                    }
                    else if (Initializer.CheckIMPanelInstance != null && Initializer.IfcPanelInstance.ActiveDocRep != null && Initializer.IfcPanelInstance.ActiveDocRep.CheckIMRulesDict != null)
                    {
                        // A guid other than "Parent" must be a key in the active document's rule
                        // dictionary. One that is not found is cleared on the spot and reported,
                        // so reading the message changes state: the guid setter notifies, reruns
                        // pair syncing and marks the document changed.
                        if ((IsInputSetCheckGuidLeftFocused && (InputSetCheckGuidLeft != null) && (InputSetCheckGuidLeft != "Parent") && !Initializer.IfcPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidLeft))
                            || ((!IsInputSetCheckGuidLeftFocused) && (InputSetCheckGuidRight != null) && (InputSetCheckGuidRight != "Parent") && !Initializer.IfcPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidRight)))
                        {
                            if (IsInputSetCheckGuidLeftFocused)
                            {
                                InputSetCheckGuidLeft = null;
                            }
                            else
                            {
                                InputSetCheckGuidRight = null;
                            }

                            resetInputSetCheckGuid = true;
                        }
                    }

                    // This message is the only non-empty value the indexer returns.
                    if (resetInputSetCheckGuid)
                    {
                        result = Properties.Resources.IDS_SELECT_RULE_OR_CHANGE_INPUT_SET;
                    }
                }

                return result;
            }
        }

        #endregion

        #region Public Boolean Properties

        /// <summary>
        /// Marks a grouping node rather than a check. Most ShouldSerialize methods return false for
        /// folders, so a folder is written mainly with its name, state fields and children. The
        /// setter raises no change notification.
        /// </summary>
        bool m_isFolder;
        public bool IsFolder
        {
            get
            {
                return m_isFolder;
            }
            set
            {
                if ((m_isFolder != value))
                {
                    m_isFolder = value;
                }
            }
        }

        /// <summary>
        /// Written only when true; an absent value reads back as the default false.
        /// </summary>
        public bool ShouldSerializeIsFolder()
        {
            return IsFolder;
        }

        /// <summary>
        /// Set by CheckError when the mapped error is the cyclic-dependency text, and cleared by
        /// the indexer once it has reported the message for a column.
        /// </summary>
        bool m_isCyclingDependencyByCheck;

        #endregion

        #region Public String Properties

        string m_name;
        /// <summary>
        /// Наименование.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                // A null current name counts as a change, so an assignment made while the name is
                // null always notifies and marks the document changed.
                if ((m_name == null) || (m_name != value))
                {
                    m_name = value;
                    Utils.PropertyChangedNotify(this, () => Name, PropertyChanged);
                    // NumberWithSharpAndName is built from the name, so its display is refreshed
                    // as well.
                    Utils.PropertyChangedNotify(this, () => NumberWithSharpAndName, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        /// <summary>
        /// Null and empty names are both left out of the JSON.
        /// </summary>
        public bool ShouldSerializeName()
        {
            return !string.IsNullOrEmpty(Name);
        }

        /// <summary>
        /// Each instance starts with a new random GUID string. Input-set guids are looked up as
        /// keys of the active document's rule dictionary, and enabled checks are tracked by this
        /// value.
        /// </summary>
        string m_guid = System.Guid.NewGuid().ToString();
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

        /// <summary>
        /// Left out during rule or report export, so a rule read back from such a file keeps the
        /// fresh GUID its field initializer created.
        /// </summary>
        public bool ShouldSerializeGuid()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        bool m_isEnabled;
        /// <summary>
        /// Applied down the whole subtree and reconciled up the ancestor chain. Unlike most setters
        /// here there is no equality guard, so every assignment repeats the full propagation.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_isEnabled;
            }
            set
            {
                m_isEnabled = value;
                // The checkbox mirrors the plain value here; a folder's checkbox may later be set
                // to null from its children.
                IsEnabledCheckBox = value;

                // Each child's setter recurses in turn, so the new value reaches every descendant.
                foreach (JsRuleQuery jsRQ in Children)
                {
                    jsRQ.IsEnabled = value;
                }

                // Visits every ancestor up to the root. Folder ancestors recompute their tri-state
                // checkbox; a non-folder ancestor is only switched on, never off, when this node
                // becomes enabled.
                for (JsRuleQuery parent = Parent; parent != null; parent = parent.Parent)
                {
                    if (parent.IsFolder)
                    {
                        if (parent.Children.Any())
                        {
                            // The recomputation starts from the folder's current checkbox value.
                            bool? newState = parent.IsEnabledCheckBox;

                            if (parent.Children.Count == 1)
                            {
                                // если одно дочернее правило, то состояние правила равно состоянию группы
                                newState = parent.Children.First().IsEnabledCheckBox;
                            }
                            else
                            {
                                // A null child or a mismatch with the running value ends the loop
                                // with null, the mixed state. For example, starting from null with
                                // children true and true gives true; with children true and false
                                // it gives null.
                                foreach (JsRuleQuery childRQ in parent.Children)
                                {
                                    // если состояния правил совпадают, то состояние группы равно состоянию правила
                                    if ((childRQ.IsEnabledCheckBox != null) && ((newState == null) || (newState == childRQ.IsEnabledCheckBox)))
                                    {
                                        newState = childRQ.IsEnabledCheckBox;
                                    }
                                    else
                                    {
                                        newState = null;
                                        break;
                                    }
                                }
                            }

                            // Only the checkbox changes; the folder's own m_isEnabled keeps its
                            // value.
                            parent.IsEnabledCheckBox = newState;
                        }
                    }
                    else if ((m_isEnabled != false) && (parent.IsEnabled != m_isEnabled))
                    {
                        // Enabling the parent re-enables all of its children, this node and its
                        // siblings included. That nested call finds the parent already enabled, so
                        // it does not assign the parent again.
                        parent.IsEnabled = m_isEnabled;
                    }
                }

                // Only checks, not folders, are tracked in the active document's set of enabled
                // rule guids; nothing is tracked while there is no active document.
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

                    // The start button is enabled while at least one check remains enabled in the
                    // active document.
                    ButtonStateProvider.ButtonState.ButtonStartEnabled = Initializer.CheckIMSharedPanelsData.ActiveDocRep.CheckIMNotFolderEnabledRules.Any();
                }
            }
        }

        public bool ShouldSerializeIsEnabled()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Nullable so a folder can show the mixed state; starts false.
        /// </summary>
        bool? m_isEnabledCheckBox = false;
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

        /// <summary>
        /// Checkbox state is run-time display data and is left out of exports.
        /// </summary>
        public bool ShouldSerializeIsEnabledCheckBox()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Per-node issue total. For a folder it is the sum kept up to date by its non-auxiliary
        /// children through the setter below.
        /// </summary>
        int m_unresolvedIssuesCount;
        /// <summary>
        /// Количество нерешенных проблем
        /// </summary>
        public int UnresolvedIssuesCount
        {
            get
            {
                return m_unresolvedIssuesCount;
            }
            set
            {
                // valueDelta is old minus new. For example, going from 3 to 5 gives -2, and
                // subtracting it below raises the folder total by 2.
                int valueDelta = m_unresolvedIssuesCount - value;
                m_unresolvedIssuesCount = value;
                // No equality guard, so a self-assignment still runs the folder update;
                // IsAuxiliary relies on this.
                Utils.PropertyChangedNotify(this, () => UnresolvedIssuesCount, PropertyChanged);

                // пересчет по группам
                for (var parent = Parent; parent != null; parent = parent.Parent)
                {
                    // Only the nearest folder ancestor is updated, as the break shows; its own
                    // setter carries the change further up the chain.
                    if (parent.IsFolder)
                    {
                        // IsAuxiliary re-assigns the same value when the flag changes, to move the
                        // rule's whole count into or out of the folder total: a normal rule adds
                        // its count and an auxiliary rule subtracts it. For example, a rule with 4
                        // issues that becomes auxiliary takes 4 off its folder.
                        if (m_isAuxiliaryToggle)
                        {
                            int delta = (IsAuxiliary) ? -m_unresolvedIssuesCount : m_unresolvedIssuesCount;

                            parent.UnresolvedIssuesCount += delta;
                        }
                        else if (!IsAuxiliary)
                        {
                            // Auxiliary checks do not count toward the folder total, so changes to
                            // their own count are ignored.
                            parent.UnresolvedIssuesCount -= valueDelta;
                        }

                        // While this node's status is null the folder status is left alone.
                        // Otherwise the folder is marked done exactly when its total is zero, and
                        // that assignment reaggregates the folder's own parent.
                        if (CheckDoneStatus != null)
                        {
                            parent.CheckDoneStatus = (parent.UnresolvedIssuesCount == 0);
                        }

                        break;
                    }
                }
            }
        }

        public bool ShouldSerializeUnresolvedIssuesCount()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        bool? m_checkDoneStatus;
        /// <summary>
        /// Статус выполнения обработки.
        /// </summary>
        public bool? CheckDoneStatus
        {
            get
            {
                return m_checkDoneStatus;
            }
            // No equality guard: each assignment recomputes the parent folder's status from all
            // its children and assigns it, which repeats at every folder up the chain.
            set
            {
                m_checkDoneStatus = value;
                Utils.PropertyChangedNotify(this, () => CheckDoneStatus, PropertyChanged);

                JsRuleQuery parent = Parent;
                if (parent != null && parent.IsFolder)
                {
                    // Aggregation rule: all children null gives null, no false child with at least
                    // one non-null gives true, and any false child gives false. For example,
                    // children true, null and true give true; true and false give false. An empty
                    // child list also yields null.
                    bool? newCheckDoneStatus = false;
                    int childrenCount = parent.Children.Count;
                    int nullCheckDoneStatusCount = 0;
                    int falseCheckDoneStatusCount = 0;
                    int trueCheckDoneStatusCount = 0;

                    if (childrenCount > 0)
                    {
                        foreach (var item in parent.Children)
                        {
                            if (item.CheckDoneStatus == null)
                            {
                                nullCheckDoneStatusCount++;
                            }
                            else if (item.CheckDoneStatus == false)
                            {
                                falseCheckDoneStatusCount++;
                            }
                            else
                            {
                                trueCheckDoneStatusCount++;
                            }
                        }

                        if (nullCheckDoneStatusCount == childrenCount)
                        {
                            newCheckDoneStatus = null;
                        }
                        else if (falseCheckDoneStatusCount == 0 && nullCheckDoneStatusCount != childrenCount)
                        {
                            newCheckDoneStatus = true;
                        }
                    }
                    else
                    {
                        newCheckDoneStatus = null;
                    }

                    parent.CheckDoneStatus = newCheckDoneStatus;
                }
            }
        }

        public bool ShouldSerializeCheckDoneStatus()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Holds display text, not the raw key passed to the setter.
        /// </summary>
        string m_checkError;
        /// <summary>
        /// Информация об ошибке.
        /// </summary>
        public string CheckError
        {
            get
            {
                return m_checkError;
            }
            set
            {
                // Null clears the error. The two input-set guid properties are then assigned to
                // themselves, which reruns their setters: change notifications, pair syncing and
                // marking the document changed, so anything bound to them can query the indexer
                // again.
                if (value == null)
                {
                    m_checkError = value;

                    InputSetCheckGuidLeft = InputSetCheckGuidLeft;
                    InputSetCheckGuidRight = InputSetCheckGuidRight;
                }
                else
                {
                    // Raw error keys are translated through Globals.ErrorMapping; an unknown key
                    // becomes the generic IDS_ERROR text. Reading the property therefore never
                    // returns the key itself for a non-null assignment.
                    if (Globals.ErrorMapping.ContainsKey(value))
                    {
                        m_checkError = Globals.ErrorMapping[value];
                    }
                    else
                    {
                        m_checkError = Properties.Resources.IDS_ERROR;
                    }

                    if (m_checkError == Properties.Resources.IDS_CYCLIC_DEPENDENCY)
                    {
                        // hack for correct resetting validation error on input set check combobox
                        m_isCyclingDependencyByCheck = true;
                        InputSetCheckGuidLeft = InputSetCheckGuidLeft;
                        // Set again before the right side because handling the left side may
                        // already have consumed the flag in the indexer; each side gets its own
                        // chance to report the cyclic error.
                        m_isCyclingDependencyByCheck = true;
                        InputSetCheckGuidRight = InputSetCheckGuidRight;
                    }

                    // While CreateCopy runs, the error is stored without the notification that
                    // OutputCheckError would show.
                    if (!Initializer.IsRuleCopyInProgress)
                    {
                        OutputCheckError(this);
                    }
                }

                // Notifies even when the value did not change, since there is no equality guard.
                Utils.PropertyChangedNotify(this, () => CheckError, PropertyChanged);
            }
        }

        public bool ShouldSerializeCheckError()
        {
            return !Initializer.IsRulesOrReportsExportInProgress;
        }

        string m_sysName;
        /// <summary>
        /// Системное имя.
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

                    // Type is cleared first and then filled from the template mapping's Name for
                    // this system name. If the panel, the mapping, the key or the template name is
                    // missing, Type stays empty rather than null.
                    Type = string.Empty;

                    if (!string.IsNullOrWhiteSpace(SysName) && Initializer.CheckIMPanelInstance != null
                        && Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping != null
                        && Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping.ContainsKey(SysName)
                        && Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping[SysName].Name != null)
                    {
                        Type = Initializer.CheckIMPanelInstance.CheckingRulesTemplateMapping[SysName].Name;
                    }
                }
            }
        }

        public bool ShouldSerializeSysName()
        {
            // Folders never write a system name.
            return !IsFolder && !string.IsNullOrEmpty(SysName);
        }

        string m_description;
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
            return !IsFolder && !string.IsNullOrEmpty(Description);
        }

        string m_standard;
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
            return !IsFolder && !string.IsNullOrEmpty(Standard);
        }

        string m_standardReferenceText;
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
            return !IsFolder && !string.IsNullOrEmpty(StandardReferenceText);
        }

        /// <summary>
        /// Starts as an empty string rather than null; ShouldSerialize treats both alike.
        /// </summary>
        string m_standardReference = string.Empty;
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
            return !IsFolder && !string.IsNullOrEmpty(StandardReference);
        }

        string m_standardExcerpt;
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
            return !IsFolder && !string.IsNullOrEmpty(StandardExcerpt);
        }

        string m_type;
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
            // Type is derived from SysName, yet it is still written for checks when non-empty.
            return !IsFolder && !string.IsNullOrEmpty(Type);
        }

        /// <summary>
        /// Defaults to "Document"; IsSelectPairs looks for the value "Check" on both sides.
        /// </summary>
        string m_inputSetLeft = "Document";
        public string InputSetLeft
        {
            get
            {
                return m_inputSetLeft;
            }
            set
            {
                if ((m_inputSetLeft == null) || (m_inputSetLeft != value))
                {
                    m_inputSetLeft = value;
                    Utils.PropertyChangedNotify(this, () => InputSetLeft, PropertyChanged);

                    // When the two sides select pairs (see IsSelectPairs), a change on the left
                    // copies WhichLeft to WhichRight so both sides keep the same Which value.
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
            // Type != null holds after any SysName assignment, because the SysName setter sets
            // Type to at least an empty string.
            return !IsFolder && Type != null;
        }

        string m_inputSetRight = "Document";
        public string InputSetRight
        {
            get
            {
                return m_inputSetRight;
            }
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
            return !IsFolder && Type != null;
        }

        string m_inputSetCheckNumberLeft;
        /// <summary>
        /// Display number of the rule named by InputSetCheckGuidLeft. A value assigned through the
        /// setter is returned by the next read only and then discarded; later reads compute the
        /// number again.
        /// </summary>
        public string InputSetCheckNumberLeft
        {
            get
            {
                string result = null;

                if (m_inputSetCheckNumberLeft != null)
                {
                    result = m_inputSetCheckNumberLeft;
                    m_inputSetCheckNumberLeft = null;
                }
                else
                {
                    // Falls back to the guid itself when the referenced rule is not found or has
                    // no number. For example, a guid found in the dictionary whose rule has number
                    // "4" reads as "4"; an unknown guid reads as the guid string.
                    result = InputSetCheckGuidLeft;

                    if ((InputSetCheckGuidLeft != null) && (Initializer.CheckIMPanelInstance != null)
                        && (Initializer.CheckIMPanelInstance.ActiveDocRep != null) 
                        && (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict != null)
                        && (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidLeft)))
                    {
                        var checkRule = Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict[InputSetCheckGuidLeft];

                        if (!string.IsNullOrEmpty(checkRule.m_number))
                        {
                            result = checkRule.m_number;
                        }
                    }
                }

                return result;
            }
            set
            {
                m_inputSetCheckNumberLeft = value;
            }
        }

        public bool ShouldSerializeInputSetCheckNumberLeft()
        {
            // Written only when a left guid is set.
            return !IsFolder && (InputSetCheckGuidLeft != null);
        }

        string m_inputSetCheckNumberRight;
        /// <summary>
        /// Same one-shot behaviour as the left side, using InputSetCheckGuidRight and the
        /// referenced rule's number.
        /// </summary>
        public string InputSetCheckNumberRight
        {
            get
            {
                string result = null;

                if (m_inputSetCheckNumberRight != null)
                {
                    result = m_inputSetCheckNumberRight;
                    m_inputSetCheckNumberRight = null;
                }
                else
                {
                    result = InputSetCheckGuidRight;

                    if ((InputSetCheckGuidRight != null) && (Initializer.CheckIMPanelInstance != null)
                        && (Initializer.CheckIMPanelInstance.ActiveDocRep != null) 
                        && (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict != null)
                        && (Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.ContainsKey(InputSetCheckGuidRight)))
                    {
                        var checkRule = Initializer.CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict[InputSetCheckGuidRight];

                        if (!string.IsNullOrEmpty(checkRule.m_number))
                        {
                            result = checkRule.m_number;
                        }
                    }
                }

                return result;
            }
            set
            {
                m_inputSetCheckNumberRight = value;
            }
        }

        public bool ShouldSerializeInputSetCheckNumberRight()
        {
            return !IsFolder && (InputSetCheckGuidRight != null);
        }

        /// <summary>
        /// Default "Left" pairs with SelectRight's default "Right", which is one of the two
        /// combinations IsSelectPairs accepts.
        /// </summary>
        string m_selectLeft = "Left";
        public string SelectLeft
        {
            get
            {
                return m_selectLeft;
            }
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
            // Written only when the left side refers to another rule through a guid.
            return !IsFolder && Type != null && InputSetCheckGuidLeft != null;
        }

        string m_selectRight = "Right";
        public string SelectRight
        {
            get
            {
                return m_selectRight;
            }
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
            return !IsFolder && Type != null && InputSetCheckGuidRight != null;
        }

        /// <summary>
        /// Defaults to "All" on both sides, so the two start equal.
        /// </summary>
        string m_whichLeft = "All";
        public string WhichLeft
        {
            get
            {
                return m_whichLeft;
            }
            set
            {
                if ((m_whichLeft == null) || (m_whichLeft != value))
                {
                    m_whichLeft = value;
                    Utils.PropertyChangedNotify(this, () => WhichLeft, PropertyChanged);

                    // Copying into WhichRight runs its setter, which copies the same value back;
                    // the inequality guard then stops the exchange after one round.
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
            return !IsFolder && Type != null && InputSetCheckGuidLeft != null;
        }

        string m_whichRight = "All";
        public string WhichRight
        {
            get
            {
                return m_whichRight;
            }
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
            return !IsFolder && Type != null && InputSetCheckGuidRight != null;
        }

        /// <summary>
        /// Serialized form of the left object types; the bound collection below is the copy the
        /// panel edits.
        /// </summary>
        HashSet<string> m_objectTypesLeft;
        public HashSet<string> ObjectTypesLeft
        {
            get
            {
                return m_objectTypesLeft;
            }
            set
            {
                // Replacing the set rebuilds the bound collection with one FilterObjectType per
                // type name; null leaves the collection empty.
                m_objectTypesLeft = value;

                m_objectTypesCollectionLeft.Clear();
                if (m_objectTypesLeft != null)
                {
                    foreach (string typeName in m_objectTypesLeft)
                    {
                        m_objectTypesCollectionLeft.Add(new FilterObjectType() { TypeName = typeName });
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds m_objectTypesLeft from the bound collection before Newtonsoft.Json reads the
        /// property, so edits made through the collection are what gets written. Duplicate type
        /// names collapse into one entry. Written only when at least one type remains.
        /// </summary>
        public bool ShouldSerializeObjectTypesLeft()
        {
            if (!IsFolder)
            {
                m_objectTypesLeft = new HashSet<string>();
                foreach (var filterObjectType in m_objectTypesCollectionLeft)
                {
                    m_objectTypesLeft.Add(filterObjectType.TypeName);
                }

                return m_objectTypesLeft.Any();
            }

            return false;
        }

        HashSet<string> m_objectTypesRight;
        public HashSet<string> ObjectTypesRight
        {
            get
            {
                return m_objectTypesRight;
            }
            set
            {
                m_objectTypesRight = value;

                m_objectTypesCollectionRight.Clear();
                if (m_objectTypesRight != null)
                {
                    foreach (string typeName in m_objectTypesRight)
                    {
                        m_objectTypesCollectionRight.Add(new FilterObjectType() { TypeName = typeName });
                    }
                }
            }
        }

        /// <summary>
        /// Same rebuild as the left side, from the right bound collection.
        /// </summary>
        public bool ShouldSerializeObjectTypesRight()
        {
            if (!IsFolder)
            {
                m_objectTypesRight = new HashSet<string>();
                foreach (var filterObjectType in m_objectTypesCollectionRight)
                {
                    m_objectTypesRight.Add(filterObjectType.TypeName);
                }

                return m_objectTypesRight.Any();
            }

            return false;
        }

        /// <summary>
        /// Get-only and created with the instance, so the same set lives as long as the rule.
        /// </summary>
        FilterSet m_filterSetLeft = new FilterSet();
        public FilterSet FilterSetLeft
        {
            get
            {
                return m_filterSetLeft;
            }
        }

        /// <summary>
        /// Written only for checks that have at least one filter.
        /// </summary>
        public bool ShouldSerializeFilterSetLeft()
        {
            if (IsFolder)
            {
                return false;
            }

            return FilterSetLeft.Filters.Any();
        }

        FilterSet m_filterSetRight = new FilterSet();
        public FilterSet FilterSetRight
        {
            get
            {
                return m_filterSetRight;
            }
        }

        public bool ShouldSerializeFilterSetRight()
        {
            if (IsFolder)
            {
                return false;
            }

            return FilterSetRight.Filters.Any();
        }

        bool m_isCheckIfcObjectsLeft = true;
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

        /// <summary>
        /// Defaults to true and is written only when false, so an absent value reads back as the
        /// true default. The other IsCheck flags below follow the same rule.
        /// </summary>
        public bool ShouldSerializeIsCheckIfcObjectsLeft()
        {
            return !IsFolder && !IsCheckIfcObjectsLeft;
        }

        bool m_isCheckIfcObjectsRight = true;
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
            return !IsFolder && !IsCheckIfcObjectsRight;
        }

        bool m_isCheckFlatGeometryLeft = true;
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
            return !IsFolder && !IsCheckFlatGeometryLeft;
        }

        bool m_isCheckFlatGeometryRight = true;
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
            return !IsFolder && !IsCheckFlatGeometryRight;
        }

        bool m_isCheckOtherObjectsLeft = true;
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
            return !IsFolder && !IsCheckOtherObjectsLeft;
        }

        bool m_isCheckOtherObjectsRight = true;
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
            return !IsFolder && !IsCheckOtherObjectsRight;
        }

        /// <summary>
        /// Get-only collection created with the instance; written only for checks with at least one
        /// parameter.
        /// </summary>
        ObservableCollection<JsRuleQueryParameter> m_parameters = new ObservableCollection<JsRuleQueryParameter>();
        public ObservableCollection<JsRuleQueryParameter> Parameters
        {
            get
            {
                return m_parameters;
            }
        }

        public bool ShouldSerializeParameters()
        {
            return !IsFolder && Parameters.Any();
        }

        bool m_isAuxiliary;
        /// <summary>
        /// True only during the self-assignment of UnresolvedIssuesCount inside the IsAuxiliary
        /// setter.
        /// </summary>
        bool m_isAuxiliaryToggle;
        public bool IsAuxiliary
        {
            get
            {
                return m_isAuxiliary;
            }
            set
            {
                if (m_isAuxiliary != value)
                {
                    m_isAuxiliary = value;
                    Utils.PropertyChangedNotify(this, () => IsAuxiliary, PropertyChanged);
                    // Self-assignment while the toggle flag is set makes the count setter add or
                    // remove this rule's count from its folder total; see UnresolvedIssuesCount.
                    m_isAuxiliaryToggle = true;
                    UnresolvedIssuesCount = UnresolvedIssuesCount;
                    m_isAuxiliaryToggle = false;
                }
            }
        }

        public bool ShouldSerializeIsAuxiliary()
        {
            // Written for every check, even when false.
            return !IsFolder;
        }

        /// <summary>
        /// IsSelectPairs requires exactly false here; null does not qualify.
        /// </summary>
        bool? m_isSingleObjectList;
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

        public bool ShouldSerializeIsSingleObjectList()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Run-time object identifiers for the left side. These and the per-run collections below
        /// are left out for folders and during export.
        /// </summary>
        Dictionary<string, HashSet<IfcIdSet>> m_ifcObjectIdsLeft = new Dictionary<string, HashSet<IfcIdSet>>();
        public Dictionary<string, HashSet<IfcIdSet>> IfcObjectIdsLeft
        {
            get
            {
                return m_ifcObjectIdsLeft;
            }
        }

        public bool ShouldSerializeIfcObjectIdsLeft()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        Dictionary<string, HashSet<IfcIdSet>> m_ifcObjectIdsRight = new Dictionary<string, HashSet<IfcIdSet>>();
        public Dictionary<string, HashSet<IfcIdSet>> IfcObjectIdsRight
        {
            get
            {
                return m_ifcObjectIdsRight;
            }
        }

        public bool ShouldSerializeIfcObjectIdsRight()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        HashSet<long> m_notIfcObjectIdsLeft = new HashSet<long>();
        public HashSet<long> NotIfcObjectIdsLeft
        {
            get
            {
                return m_notIfcObjectIdsLeft;
            }
        }

        public bool ShouldSerializeNotIfcObjectIdsLeft()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        HashSet<long> m_notIfcObjectIdsRight = new HashSet<long>();
        public HashSet<long> NotIfcObjectIdsRight
        {
            get
            {
                return m_notIfcObjectIdsRight;
            }
        }

        public bool ShouldSerializeNotIfcObjectIdsRight()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        Dictionary<long, NotIfcObject> m_notIfcObjects = new Dictionary<long, NotIfcObject>();
        public Dictionary<long, NotIfcObject> NotIfcObjects
        {
            get
            {
                return m_notIfcObjects;
            }
        }

        public bool ShouldSerializeNotIfcObjects()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        Dictionary<long, Dictionary<string, string>> m_notIfcObjectsProperties = new Dictionary<long, Dictionary<string, string>>();
        public Dictionary<long, Dictionary<string, string>> NotIfcObjectsProperties
        {
            get
            {
                return m_notIfcObjectsProperties;
            }
        }

        public bool ShouldSerializeNotIfcObjectsProperties()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        bool m_isNotIfcObjectsSelectedLeft;
        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public bool IsNotIfcObjectsSelectedLeft
        {
            get
            {
                return m_isNotIfcObjectsSelectedLeft;
            }
            set
            {
                if (m_isNotIfcObjectsSelectedLeft != value)
                {
                    m_isNotIfcObjectsSelectedLeft = value;
                }
            }
        }

        public bool ShouldSerializeIsNotIfcObjectsSelectedLeft()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        bool m_isNotIfcObjectsSelectedRight;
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
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        Dictionary<long, double[]> m_notIfcObjectsCenterLines = new Dictionary<long, double[]>();
        public Dictionary<long, double[]> NotIfcObjectsCenterLines
        {
            get
            {
                return m_notIfcObjectsCenterLines;
            }
        }

        public bool ShouldSerializeNotIfcObjectsCenterLines()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        string m_inputSetCheckGuidLeft;
        /// <summary>
        /// A key into the active document's rule dictionary, or the literal "Parent", checked by
        /// the indexer. No equality guard, so a self-assignment from CheckError reruns
        /// notification, pair syncing and marking the document changed.
        /// </summary>
        public string InputSetCheckGuidLeft
        {
            get
            {
                return m_inputSetCheckGuidLeft;
            }
            set
            {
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
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        string m_inputSetCheckGuidRight;
        public string InputSetCheckGuidRight
        {
            get
            {
                return m_inputSetCheckGuidRight;
            }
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
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress;
        }

        /// <summary>
        /// Each entry is a string array; written only for checks outside export mode and only when
        /// non-empty.
        /// </summary>
        List<string[]> m_pairs = new List<string[]>();
        public List<string[]> Pairs
        {
            get
            {
                return m_pairs;
            }
        }

        public bool ShouldSerializePairs()
        {
            return !IsFolder && !Initializer.IsRulesOrReportsExportInProgress && Pairs.Any();
        }

        string m_number;
        [JsonIgnore]
        /// <summary>
        /// Номер для формирования отчета.
        /// </summary>
        public string Number
        {
            get
            {
                return m_number;
            }
            set
            {
                if ((m_number == null) || (m_number != value))
                {
                    m_number = value;
                    Utils.PropertyChangedNotify(this, () => Number, PropertyChanged);
                    // Both derived display properties are built from m_number, so they are
                    // refreshed with it.
                    Utils.PropertyChangedNotify(this, () => NumberWithSharp, PropertyChanged);
                    Utils.PropertyChangedNotify(this, () => NumberWithSharpAndName, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        [JsonIgnore]
        public string NumberWithSharp
        {
            // Null when there is no number, otherwise "#" plus the number; for example "3" gives
            // "#3".
            get
            {
                string result = null;

                if (!string.IsNullOrEmpty(m_number))
                {
                    result = "#" + m_number;
                }

                return result;
            }
        }

        [JsonIgnore]
        public string NumberWithSharpAndName
        {
            // For example, number "3" and name "Walls" give "#3 Walls"; with no name just "#3";
            // with no number the result is null whatever the name.
            get
            {
                string result = null;

                string numberWithSharp = NumberWithSharp;
                if (!string.IsNullOrEmpty(numberWithSharp))
                {
                    string name = m_name ?? string.Empty;
                    string space = string.IsNullOrEmpty(name) ? string.Empty : " ";
                    result = string.Format("{0}{1}{2}", numberWithSharp, space, name);
                }

                return result;
            }
        }

        JsRuleQuery m_copy;
        [JsonIgnore]
        public JsRuleQuery Copy
        {
            get
            {
                return m_copy;
            }
            set
            {
                m_copy = value;
            }
        }

        JsRuleQuery m_parent;
        [JsonIgnore]
        /// <summary>
        // Родительский запрос на проверку.
        /// </summary>
        public JsRuleQuery Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                if ((m_parent == null) || (m_parent != value))
                {
                    m_parent = value;
                }
            }
        }

        ObservableCollection<string> m_notAvailableToCheckIfcFilePaths = new ObservableCollection<string>();
        /// <summary>
        /// Пути к недоступным для проверки ifc файлам.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<string> NotAvailableToCheckIfcFilePaths
        {
            get
            {
                return m_notAvailableToCheckIfcFilePaths;
            }
        }

        /// <summary>
        /// Bound collection behind ObjectTypesLeft; the setter fills it from the set and
        /// ShouldSerializeObjectTypesLeft copies it back.
        /// </summary>
        ObservableCollection<FilterObjectType> m_objectTypesCollectionLeft = new ObservableCollection<FilterObjectType>();
        [JsonIgnore]
        public ObservableCollection<FilterObjectType> ObjectTypesCollectionLeft
        {
            get
            {
                return m_objectTypesCollectionLeft;
            }
        }

        ObservableCollection<FilterObjectType> m_objectTypesCollectionRight = new ObservableCollection<FilterObjectType>();
        [JsonIgnore]
        public ObservableCollection<FilterObjectType> ObjectTypesCollectionRight
        {
            get
            {
                return m_objectTypesCollectionRight;
            }
        }

        /// <summary>
        /// Each item pairs a key string with a TextBlock; not written to JSON.
        /// </summary>
        ObservableCollection<KeyValuePair<string, TextBlock>> m_inputSetChecksSourceLeft = new ObservableCollection<KeyValuePair<string, TextBlock>>();
        [JsonIgnore]
        public ObservableCollection<KeyValuePair<string, TextBlock>> InputSetChecksSourceLeft
        {
            get
            {
                return m_inputSetChecksSourceLeft;
            }
        }

        ObservableCollection<KeyValuePair<string, TextBlock>> m_inputSetChecksSourceRight = new ObservableCollection<KeyValuePair<string, TextBlock>>();
        [JsonIgnore]
        public ObservableCollection<KeyValuePair<string, TextBlock>> InputSetChecksSourceRight
        {
            get
            {
                return m_inputSetChecksSourceRight;
            }
        }

        ItemContainerGenerator m_itemContainerGenerator;
        [JsonIgnore]
        public ItemContainerGenerator ItemContainerGenerator
        {
            get
            {
                return m_itemContainerGenerator;
            }
            set
            {
                if ((m_itemContainerGenerator == null) || (m_itemContainerGenerator != value))
                {
                    m_itemContainerGenerator = value;
                }
            }
        }

        double m_actualWidth;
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

        bool m_isSelected;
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

        bool m_isHighlighted;
        [JsonIgnore]
        public bool IsHighlighted
        {
            get
            {
                return m_isHighlighted;
            }
            set
            {
                bool isProcessed = false;
                // A collapsed ancestor takes the highlight instead. The nearest one is found, and
                // its own setter forwards again to its nearest collapsed ancestor, so the
                // outermost collapsed ancestor ends up set. For example, with a collapsed root and
                // a collapsed folder, highlighting a check in that folder sets only the root.
                for (var parent = Parent; parent != null; parent = parent.Parent)
                {
                    if (!parent.IsExpanded)
                    {
                        parent.IsHighlighted = value;
                        isProcessed = true;

                        break;
                    }
                }

                if (!isProcessed)
                {
                    m_isHighlighted = value;
                }

                // Notifies even when the value went to an ancestor and this field kept its old
                // value.
                Utils.PropertyChangedNotify(this, () => IsHighlighted, PropertyChanged);
            }
        }

        bool m_isExpanded;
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

        bool m_isFolderEditMode;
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

        bool m_isRuleEditMode;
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

        #endregion

        #region Public Nested Types

        ObservableCollection<JsRuleQuery> m_children = new ObservableCollection<JsRuleQuery>();
        /// <summary>
        /// Дочерние запросы на проверку.
        /// </summary>
        public ObservableCollection<JsRuleQuery> Children
        {
            get
            {
                return m_children;
            }
        }

        public bool ShouldSerializeChildren()
        {
            // Written only when non-empty, so a leaf has no Children entry.
            return m_children != null && m_children.Any();
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Stores a separate copy in Copy through Utils.CreateObjectCopy and returns true only when
        /// the result is a JsRuleQuery. The copy is given this rule's Parent, but this method does
        /// not add it to the parent's Children.
        /// </summary>
        public bool CreateCopy()
        {
            bool result = false;

            // The flag is on during copying so CheckError assignments made meanwhile skip the
            // notification.
            Initializer.IsRuleCopyInProgress = true;
            Copy = null;

            object copy = Utils.CreateObjectCopy(this);
            if (copy is JsRuleQuery)
            {
                Copy = (JsRuleQuery)copy;
                Copy.Parent = Parent;
                result = true;
            }
            
            Initializer.IsRuleCopyInProgress = false;

            return result;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Shows a notification built as IDS_CHECK, then " #3", then " Walls", then " - " and the
        /// error text. The number part is dropped when there is no number; the subject uses Name,
        /// falls back to Type and is dropped when both are empty. Nothing is shown when the rule or
        /// its error is null or empty.
        /// </summary>
        private void OutputCheckError(JsRuleQuery jsRQ)
        {
            if (jsRQ == null || string.IsNullOrEmpty(jsRQ.CheckError))
            {
                return;
            }

            string checkNumber = string.Empty;
            if (!string.IsNullOrEmpty(jsRQ.NumberWithSharp))
            {
                checkNumber = " " + jsRQ.NumberWithSharp;
            }

            string checkSubject = " ";
            if (!string.IsNullOrEmpty(jsRQ.Name))
            {
                checkSubject += jsRQ.Name;
            }
            else if (!string.IsNullOrEmpty(jsRQ.Type))
            {
                checkSubject += jsRQ.Type;
            }
            else
            {
                checkSubject = string.Empty;
            }
           
            McContext.ShowNotification(string.Format("{0}{1}{2} - {3}", Properties.Resources.IDS_CHECK, checkNumber, checkSubject, jsRQ.CheckError));
        }

        /// <summary>
        /// True for every system name in Globals.GroupingChecks. Otherwise both sides must read
        /// "Check" input sets pointing at the same non-blank guid, IsSingleObjectList must be
        /// false, and the selections must be Left/Right or Right/Left. For example, both guids
        /// "g1", selections Right and Left and IsSingleObjectList false give true; a null
        /// IsSingleObjectList gives false.
        /// </summary>
        public bool IsSelectPairs()
        {
            if (!Globals.GroupingChecks.Contains(SysName))
            {
                return IsSingleObjectList == false
                    && InputSetLeft == "Check"
                    && InputSetRight == "Check"
                    && !string.IsNullOrWhiteSpace(InputSetCheckGuidLeft)
                    && !string.IsNullOrWhiteSpace(InputSetCheckGuidRight) 
                    && InputSetCheckGuidLeft == InputSetCheckGuidRight
                    && ((SelectLeft == "Left" && SelectRight == "Right") || (SelectLeft == "Right" && SelectRight == "Left"));
            }

            // When this returns true, each Which, Select, InputSet and guid setter keeps WhichLeft
            // and WhichRight equal.
            return true;
        }
        #endregion
    }
}
