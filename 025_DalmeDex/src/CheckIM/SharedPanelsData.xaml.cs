/*
 * Holds the shared data and handlers behind the CheckIM panels. It keeps a map from check system
 * name to rule templates, built once on first read and localized from resource strings. It also
 * keeps the Reports collection that the report panels show, and it handles toolbar layout, numpad
 * text input, JSON export of reports and filtering of report entries. ShowReport is the main path.
 * It turns a rule or folder into reports through GetReports and GetAllRules, looking them up in
 * the active DocRep's CheckIMReportsDict by Guid. It then refills Reports, attaches the
 * IsOutputPositive filter to every check's entry view, seeds a default column layout when none
 * exists, and sets ReportView.Rule. ActiveDocRep must be set before RehighlightRuleByReport,
 * GetReports or the export handler run, because they read its members directly.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.CheckIM.RuleClasses;
using Pelvira.AplicationServices;
using Newtonsoft.Json;
using DalmeDex.Properties;

namespace DalmeDex.CheckIM
{
    public partial class SharedPanelsData : ResourceDictionary, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through Utils.PropertyChangedNotify when the template mapping is rebuilt, which
        /// is the only place this class raises it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Localizations

        // {key - sysName, values - array with name and description}
        private Dictionary<string, string[]> m_checksLocalizations = new Dictionary<string, string[]>
        {
            { "MinDistance", new string[]
                {
                    Resources.IDS_MINDISTANCE_NAME,
                    Resources.IDS_MINDISTANCE_DESCRIPTION
                }
            },
            { "MaxDistance", new string[]
                {
                    Resources.IDS_MAXDISTANCE_NAME,
                    Resources.IDS_MAXDISTANCE_DESCRIPTION
                }
            },
            { "DistanceBetweenObjects", new string[]
                {
                    Resources.IDS_DISTANCEBETWEENOBJECTS_NAME,
                    Resources.IDS_DISTANCEBETWEENOBJECTS_DESCRIPTION
                }
            },
            { "PointOnLine", new string[]
                {
                    Resources.IDS_POINTONLINE_NAME,
                    Resources.IDS_POINTONLINE_DESCRIPTION
                }
            },
            { "ObjectPointInObject", new string[]
                {
                    Resources.IDS_OBJECTPOINTINOBJECT_NAME,
                    Resources.IDS_OBJECTPOINTINOBJECT_DESCRIPTION
                }
            },
            { "ObjectsExist", new string[]
                {
                    Resources.IDS_OBJECTSEXIST_NAME,
                    Resources.IDS_OBJECTSEXIST_DESCRIPTION
                }
            },
            { "ObjectsIntersection", new string[]
                {
                    Resources.IDS_OBJECTSINTERSECTION_NAME,
                    Resources.IDS_OBJECTSINTERSECTION_DESCRIPTION
                }
            },
            { "ObjectsTouch", new string[]
                {
                    Resources.IDS_OBJECTSTOUCH_NAME,
                    Resources.IDS_OBJECTSTOUCH_DESCRIPTION
                }
            },
            { "ObjectsFullInclusion", new string[]
                {
                    Resources.IDS_OBJECTSFULLINCLUSION_NAME,
                    Resources.IDS_OBJECTSFULLINCLUSION_DESCRIPTION
                }
            },
            { "ObjectPointProjectionInObjectProjection", new string[]
                {
                    Resources.IDS_OBJECTPOINTPROJECTIONINOBJECTPROJECTION_NAME,
                    Resources.IDS_OBJECTPOINTPROJECTIONINOBJECTPROJECTION_DESCRIPTION
                }
            },
            { "ObjectProjectionsIntersection", new string[]
                {
                    Resources.IDS_OBJECTPROJECTIONSINTERSECTION_NAME,
                    Resources.IDS_OBJECTPROJECTIONSINTERSECTION_DESCRIPTION
                }
            },
            { "ObjectProjectionFullInclusionInObjectProjection", new string[]
                {
                    Resources.IDS_OBJECTPROJECTIONFULLINCLUSIONINOBJECTPROJECTION_NAME,
                    Resources.IDS_OBJECTPROJECTIONFULLINCLUSIONINOBJECTPROJECTION_DESCRIPTION
                }
            },
            { "GroupAttributeSum", new string[]
                {
                    Resources.IDS_GROUPATTRIBUTESUM_NAME,
                    Resources.IDS_GROUPATTRIBUTESUM_DESCRIPTION
                }
            },
            { "GroupArea", new string[]
                {
                    Resources.IDS_GROUPAREA_NAME,
                    Resources.IDS_GROUPAREA_DESCRIPTION
                }
            },
            { "ObjectsCountInGroup", new string[]
                {
                    Resources.IDS_OBJECTSCOUNTINGROUP_NAME,
                    Resources.IDS_OBJECTSCOUNTINGROUP_DESCRIPTION
                }
            },
            { "ValueOfNumericAttribute", new string[]
                {
                    Resources.IDS_VALUEOFNUMERICATTRIBUTE_NAME,
                    Resources.IDS_VALUEOFNUMERICATTRIBUTE_DESCRIPTION
                }
            },
            { "ValueOfStringAttribute", new string[]
                {
                    Resources.IDS_VALUEOFSTRINGATTRIBUTE_NAME,
                    Resources.IDS_VALUEOFSTRINGATTRIBUTE_DESCRIPTION
                }
            },
            { "Condition", new string[]
                {
                    Resources.IDS_CONDITION_NAME,
                    Resources.IDS_CONDITION_DESCRIPTION
                }
            },
            { "AngleBetweenObjectsAxes", new string[]
                {
                    Resources.IDS_ANGLEBETWEENOBJECTSAXES_NAME,
                    Resources.IDS_ANGLEBETWEENOBJECTSAXES_DESCRIPTION
                }
            },
            { "DistanceBetweenObjectsAxes", new string[]
                {
                    Resources.IDS_DISTANCEBETWEENOBJECTSAXES_NAME,
                    Resources.IDS_DISTANCEBETWEENOBJECTSAXES_DESCRIPTION
                }
            },
            { "ObjectsDuplicate", new string[]
                {
                    Resources.IDS_OBJECTSDUPLICATE_NAME,
                    Resources.IDS_OBJECTSDUPLICATE_DESCRIPTION
                }
            },
            { "AttributeNumberingSequence", new string[]
                {
                    Resources.IDS_ATTRIBUTENUMBERINGSEQUENCE_NAME,
                    Resources.IDS_ATTRIBUTENUMBERINGSEQUENCE_DESCRIPTION
                }
            },
            { "ObjectsInclusionInVolume", new string[]
                {
                    Resources.IDS_OBJECTSINCLUSIONINVOLUME_NAME,
                    Resources.IDS_OBJECTSINCLUSIONINVOLUME_DESCRIPTION
                }
            },
            { "RelContainedIn", new string[]
                {
                    Resources.IDS_RELCONTAINEDIN_NAME,
                    Resources.IDS_RELCONTAINEDIN_DESCRIPTION
                }
            },
            { "Select", new string[]
                {
                    Resources.IDS_SELECT,
                    Resources.IDS_SELECT
                }
            }
        };
        #endregion Localizations

        #region Document Representation object dependent

        /// <summary>
        /// A reference on the active DocRep object or null.
        /// </summary>
        private DalmeDex.IFC.DocRep m_activeDocRep = null;
        /// <summary>
        /// A reference on the active DocRep object or null.
        /// </summary>
        public DalmeDex.IFC.DocRep ActiveDocRep
        {
            // Plain storage: setting it raises no PropertyChanged, and members that need the
            // document read it again on each call.
            get { return m_activeDocRep; }
            set { m_activeDocRep = value; }
        }

        /// <summary>
        /// A flag that shows whether initial checking rules templates mapping request is performed or not.
        /// It is neccessary to prevent extra calls of same method at early plug-in start.
        /// </summary>
        private bool m_isCheckingRulesTemplateMappingRequested = false;

        /// <summary>
        /// A dictionary mapping SysName to the checking rules templates (initial values).
        /// </summary>
        private Dictionary<string, JsRuleQueryTemplate> m_checkingRulesTemplateMapping
            = new Dictionary<string, JsRuleQueryTemplate>();
        /// <summary>
        /// A dictionary mapping SysName to the checking rules templates (initial values).
        /// </summary>
        public Dictionary<string, JsRuleQueryTemplate> CheckingRulesTemplateMapping
        {
            get
            {
                // The load runs at most once. The flag is set before any work, so a null access
                // object or an unparsed list leaves the map empty for good with no retry, and a
                // re-entrant read during the notification below returns the current map instead of
                // loading again.
                if (!m_isCheckingRulesTemplateMappingRequested)
                {
                    m_isCheckingRulesTemplateMappingRequested = true;

                    // The access object can be null, in which case nothing is loaded.
                    var acc = Pelvira.BimAccess.McDynamicBimAccess.GetAccess();
                    if (!(acc is null))
                    {
                        // The templates arrive as a JSON array of JsRuleQueryTemplate. A null
                        // result leaves the existing empty map in place.
                        var jsTemplates = Newtonsoft.Json.JsonConvert
                            .DeserializeObject<List<JsRuleQueryTemplate>>(acc.GetIfcCheckingRulesTemplate());
                        if (!(jsTemplates is null))
                        {
                            // Entries are collected into a new dictionary and only swapped in when
                            // complete, so a reader never sees a half-filled map.
                            var jsDictNew = new Dictionary<string, JsRuleQueryTemplate>();
                            foreach (var jsTemplate in jsTemplates)
                            {
                                var sysName = jsTemplate.SysName;
                                // Templates without a SysName are dropped. For duplicates the
                                // first one wins: two "MinDistance" templates keep only the first,
                                // and the second is ignored, not merged.
                                if (!(sysName is null) && !jsDictNew.ContainsKey(sysName))
                                {
                                    // A known SysName gets its Name and Description replaced by
                                    // resource strings. An unknown SysName keeps whatever text the
                                    // JSON carried.
                                    if (m_checksLocalizations.ContainsKey(sysName))
                                    {
                                        var nameDesc = m_checksLocalizations[sysName];
                                        // Guards the two index reads. Every entry in the
                                        // localization table holds exactly two strings, and
                                        // "Select" uses the same string for both.
                                        if (nameDesc.Length == 2)
                                        {
                                            jsTemplate.Name = nameDesc[0];
                                            jsTemplate.Description = nameDesc[1];
                                        }
                                    }
                                    jsDictNew.Add(sysName, jsTemplate);
                                }
                            }
                            m_checkingRulesTemplateMapping = jsDictNew;

                            // Tells bindings the map was replaced. This happens only when a list
                            // was actually parsed.
                            Utils.PropertyChangedNotify<Dictionary<string, JsRuleQueryTemplate>>(
                                this, () => CheckingRulesTemplateMapping, PropertyChanged);
                        }
                    }
                }

                // When loading failed or was skipped, this is the initial empty dictionary, never
                // null.
                return m_checkingRulesTemplateMapping;
            }
        }

        /// <summary>
        /// Observable collection of elements of type JsReport.
        /// </summary>
        private ObservableCollection<JsReport> m_reports = new ObservableCollection<JsReport>();
        /// <summary>
        /// Observable collection of elements of type JsReport.
        /// </summary>
        public ObservableCollection<JsReport> Reports
        {
            // Get-only, so the instance never changes. Its contents are replaced with Clear and
            // Add, which keeps bound views attached to the same collection.
            get { return m_reports; }
        }

        /// <summary>
        /// A dictionary of lists of the checks.
        /// </summary>
        private Dictionary<string, List<JsReportCheckEntry>> m_reportCheckEntriesSelection
            = new Dictionary<string, List<JsReportCheckEntry>>();
        /// <summary>
        /// A dictionary of lists of the checks.
        /// </summary>
        public Dictionary<string, List<JsReportCheckEntry>> ReportCheckEntriesSelection
        {
            // Get-only, so the dictionary instance stays fixed for the object's lifetime.
            get { return m_reportCheckEntriesSelection; }
        }

        /// <summary>
        /// A reference on the last control keyboard focus on which is set or null.
        /// </summary>
        private Control m_lastKeyboardFocusedControl = null;
        /// <summary>
        /// A reference on the last control keyboard focus on which is set or null.
        /// </summary>
        public Control LastKeyboardFocusedControl
        {
            // Set by TextBox_TextChanged to the text box the user is typing in.
            get { return m_lastKeyboardFocusedControl; }
            set { m_lastKeyboardFocusedControl = value; }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// An event handler which is called when user interface elements are displayed at screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides the "OverflowGrid" part of the toolbar template and zeroes the margin of its
            // "MainPanelBorder" part. FindName returns null when the template lacks a part, so the
            // type checks skip that part without error.
            if (sender is ToolBar toolBar)
            {
                var toolBarOverflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar);
                if (toolBarOverflowGrid is Grid)
                {
                    ((Grid)toolBarOverflowGrid).Visibility = Visibility.Collapsed;
                }

                if (toolBar.Template.FindName("MainPanelBorder", toolBar) is Border tbButtonsBorder)
                {
                    tbButtonsBorder.Margin = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// An event handler which is called when user presses key before
        /// updating TextBox.Text value with it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The numpad multiply and subtract keys are turned into "*" and "-" here and inserted
            // by hand. Every other key passes through untouched.
            if (sender is TextBox textBox)
            {
                string stuffedText = null;
                switch (e.Key)
                {
                    case Key.Multiply: stuffedText = "*"; break;
                    case Key.Subtract: stuffedText = "-"; break;
                }

                if (stuffedText != null)
                {
                    // No selection, so the character goes in at the caret. For example, with text
                    // "ab", the caret at 1 and numpad * pressed, the text becomes "a*b" and the
                    // caret moves to 2, just after the inserted character.
                    if (textBox.SelectionLength == 0)
                    {
                        int selStart = textBox.CaretIndex;
                        textBox.Text = textBox.Text.Insert(selStart, stuffedText);
                        textBox.CaretIndex = selStart + 1;
                    }
                    else
                    {
                        // With a selection, the selected span is replaced. For example, "abcd"
                        // with SelectionStart 1 and SelectionLength 2 becomes "a" + "-" + "d" =
                        // "a-d", with the caret at 2.
                        int selStart = textBox.SelectionStart;
                        int selLength = textBox.SelectionLength;

                        string newText = string.Empty;
                        newText += textBox.Text.Substring(0, selStart);
                        newText += stuffedText;
                        newText += textBox.Text.Substring(selStart + selLength);

                        // Assigning Text raises TextChanged, so TextBox_TextChanged still records
                        // this box and marks the document changed while the box has focus.
                        textBox.Text = newText;
                        textBox.CaretIndex = selStart + 1;
                    }

                    // Marking the key handled stops the text box's own input handling, so the
                    // character is not entered a second time.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// An event handler which is called when TextBox.Text value is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only changes made while the box has keyboard focus count as user edits. Text
            // assigned to an unfocused box neither becomes LastKeyboardFocusedControl nor marks
            // the document changed.
            if ((sender is TextBox textBox) && textBox.IsKeyboardFocused)
            {
                LastKeyboardFocusedControl = textBox;
                Initializer.SetDocumentChangedByCheckIMPanels();
            }
        }
        /// <summary>
        /// Asks for a target file, serializes the values of ActiveDocRep.CheckIMReportsDict as an
        /// indented JSON array, and writes that text to the chosen path. If the dialog returns
        /// false, nothing happens.
        /// </summary>
        public void ButtonReportsExport_Click(object sender, RoutedEventArgs e)
        {
            // The interpolated filter evaluates to "JSON (*.json)|*.json".
            SaveFileDialog dlg = new SaveFileDialog
            {
                Title = Properties.Resources.IDS_EXPORT_REPORTS,
                Filter = $"JSON (*{".json"})|*{".json"}"
            };
            if (dlg.ShowDialog() == false)
                return;

            string reportsJson = string.Empty;
            // IsRulesOrReportsExportInProgress is raised only around serialization. Both the
            // failure branch and the success path clear it before any file is written.
            Initializer.IsRulesOrReportsExportInProgress = true;
            try
            {
                // When there are no reports the text stays empty and an empty file is written to
                // the chosen path. When serialization fails nothing is written.
                if (!(ActiveDocRep.CheckIMReportsDict is null))
                    reportsJson = JsonConvert.SerializeObject(ActiveDocRep.CheckIMReportsDict.Values, Newtonsoft.Json.Formatting.Indented);
            }
            catch (System.Exception ex)
            {
                // On a serialization error, the exception goes to debug output, the flag is
                // cleared, and the message is shown. The method then returns without creating the
                // file.
                McContext.DebugOutputMessage(ex);
                Initializer.IsRulesOrReportsExportInProgress = false;
                MessageBox.Show(ex.Message, Properties.Resources.IDS_EXPORT_REPORTS);
                return;
            }
            // Cleared before writing, so the flag covers only the read of the reports, not the
            // disk write.
            Initializer.IsRulesOrReportsExportInProgress = false;
            try
            {
                // Write errors go to debug output and are shown to the user.
                File.WriteAllText(dlg.FileName, reportsJson);
            }
            catch (System.Exception ex)
            {
                McContext.DebugOutputMessage(ex);
                MessageBox.Show(ex.Message, Properties.Resources.IDS_EXPORT_REPORTS);
            }
        }
        /// <summary>
        /// Filter predicate for each check's entry view. An entry whose IsOutputPositive is true
        /// shows only when RepShowTrue is set, false shows only when RepShowFalse is set, and null
        /// always shows. Non-entry objects, and every object when no document is active, are
        /// hidden.
        /// </summary>
        private bool LcvFilterReportCheckEntryByIsOutputPositive(object obj)
        {
            bool isShown = false;
            if (ActiveDocRep != null && obj is JsReportCheckEntry)
            {
                JsReportCheckEntry entry = (JsReportCheckEntry)obj;
                // && binds tighter than ||, so these are three separate cases. For example, with
                // RepShowTrue false and RepShowFalse true, entries with false or null stay visible
                // and entries with true are hidden.
                isShown = entry.IsOutputPositive == true && ActiveDocRep.RepShowTrue ||
                    entry.IsOutputPositive == false && ActiveDocRep.RepShowFalse ||
                    entry.IsOutputPositive == null;
            }
            return isShown;
        }
        /// <summary>
        /// Reports and rules share a Guid, so the report's Guid is used directly as the key into
        /// CheckIMRulesDict. A null Guid or one with no matching rule does nothing.
        /// </summary>
        public void RehighlightRuleByReport(string reportGuid)
        {
            if (reportGuid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(reportGuid))
            {
                var rule = ActiveDocRep.CheckIMRulesDict[reportGuid];
                // Setting false and then true makes IsHighlighted pass through a real change even
                // when it was already true, so any logic that reacts to the change runs again.
                rule.IsHighlighted = false;
                rule.IsHighlighted = true;
            }
        }
        /// <summary>
        /// Reapplies the predicate to every check of every report in the document, not only the
        /// ones currently in Reports. Assigning Filter makes each view re-evaluate its entries.
        /// Checks without an entry view are skipped.
        /// </summary>
        public void SetReportCheckEntriesFilterByIsOutputPositive()
        {
            if (ActiveDocRep != null && !(ActiveDocRep.CheckIMReportsDict is null))
            {
                foreach (var report in ActiveDocRep.CheckIMReportsDict.Values)
                {
                    foreach (var check in report.Checks)
                    {
                        if (!(check.EntriesLCV is null))
                        {
                            check.EntriesLCV.Filter = LcvFilterReportCheckEntryByIsOutputPositive;
                        }
                    }
                }
            }
        }
        #endregion

        #region Other methods
        /// <summary>
        /// Gets all rules from the rules tree
        /// </summary>
        /// <param name="jsRules">Source collection</param>
        public ObservableCollection<JsRuleQuery> GetAllRules(ObservableCollection<JsRuleQuery> jsRules)
        {
            // Flattens the rule tree depth-first, each parent before its descendants. For example,
            // A with children B (which has child C) and D gives A, B, C, D. A null collection
            // gives an empty result.
            ObservableCollection<JsRuleQuery> retval = new ObservableCollection<JsRuleQuery>();
            if (jsRules != null)
                foreach (JsRuleQuery jsRQ in jsRules)
                {
                    retval.Add(jsRQ);
                    // Each recursion level builds its own collection, which is then copied into
                    // the parent's result, keeping the pre-order.
                    var children = GetAllRules(jsRQ.Children);
                    foreach (var r in children)
                        retval.Add(r);
                }
            return retval;
        }

        /// <summary>
        /// Gets reports for a given rule.
        /// </summary>
        /// <param name="jsRuleQuery">The rule.</param>
        /// <param name="isGetNested"></param>
        /// <returns></returns>
        public ObservableCollection<JsReport> GetReports(JsRuleQuery jsRuleQuery, bool isGetNested)
        {
            // Collects the rule's own report first, if the rule is not a folder. With isGetNested
            // it then adds the report of every non-folder descendant in GetAllRules order. Folders
            // never contribute a report of their own, and rules with no matching Guid are skipped.
            ObservableCollection<JsReport> retval = new ObservableCollection<JsReport>();
            if (jsRuleQuery != null)
            {
                if (!jsRuleQuery.IsFolder)
                {
                    // The rule Guid is the key into CheckIMReportsDict.
                    if (jsRuleQuery.Guid != null && ActiveDocRep.CheckIMReportsDict.ContainsKey(jsRuleQuery.Guid))
                    {
                        retval.Add(ActiveDocRep.CheckIMReportsDict[jsRuleQuery.Guid]);
                    }
                }

                if (isGetNested)
                {
                    foreach (var jsRuleQ in GetAllRules(jsRuleQuery.Children))
                    {
                        if (!jsRuleQ.IsFolder)
                        {
                            if (jsRuleQ.Guid != null && ActiveDocRep.CheckIMReportsDict.ContainsKey(jsRuleQ.Guid))
                            {
                                retval.Add(ActiveDocRep.CheckIMReportsDict[jsRuleQ.Guid]);
                            }
                        }
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// Method that changes the report tables. 
        /// </summary>
        /// <param name="jsRQ">The rule.</param>
        public bool ShowReport(JsRuleQuery jsRQ)
        {
            // Returns whether Reports was replaced. A folder shows all reports found beneath it. A
            // rule shows only its own report. When nothing matches, Reports keeps its previous
            // contents and the result is false.
            bool isChangedCollections = false;
            if (jsRQ != null)
            {
                // Folders are always searched with nesting, so every report anywhere below the
                // folder is shown together.
                if (jsRQ.IsFolder && ActiveDocRep != null)
                {
                    var nestedReports = GetReports(jsRQ, true);
                    // An empty folder leaves the currently shown reports in place instead of
                    // clearing the panel.
                    if (nestedReports.Count > 0)
                    {
                        Initializer.CheckIMSharedPanelsData.Reports.Clear();
                        foreach (var r in nestedReports)
                        {
                            Initializer.CheckIMSharedPanelsData.Reports.Add(r);
                        }
                        isChangedCollections = true;
                    }
                }
                else if (jsRQ.Guid != null && ActiveDocRep != null && ActiveDocRep.CheckIMReportsDict.ContainsKey(jsRQ.Guid))
                {
                    Initializer.CheckIMSharedPanelsData.Reports.Clear();
                    Initializer.CheckIMSharedPanelsData.Reports.Add(ActiveDocRep.CheckIMReportsDict[jsRQ.Guid]);
                    isChangedCollections = true;
                }
                if (isChangedCollections)
                {
                    // Newly shown checks need the IsOutputPositive filter attached to their entry
                    // views.
                    Initializer.CheckIMSharedPanelsData.SetReportCheckEntriesFilterByIsOutputPositive();
                    // A default column layout is seeded only when all three ReportView
                    // dictionaries exist and are all empty. A layout that already holds any entry
                    // is left as it is.
                    if (ActiveDocRep != null
                        && ActiveDocRep.ReportView != null
                        && ActiveDocRep.ReportView.VisibleWidthDictionary != null
                        && ActiveDocRep.ReportView.HiddenWidthDictionary != null
                        && ActiveDocRep.ReportView.VisibilityDictionary != null
                        && !ActiveDocRep.ReportView.VisibleWidthDictionary.Any()
                        && !ActiveDocRep.ReportView.HiddenWidthDictionary.Any()
                        && !ActiveDocRep.ReportView.VisibilityDictionary.Any())
                    {
                        // The first eight properties returned by GetProperties on
                        // JsReportCheckEntry are taken as the report columns, keyed by property
                        // name.
                        var requireCount = 8;
                        // Hidden width is 0 and visible width is 80. Visibility is derived as
                        // defaultWidth > 0, which is true, so every seeded column starts visible.
                        var defaultWidth = 80.0;

                        var propInfos = typeof(JsReportCheckEntry).GetProperties();
                        // With fewer than eight properties nothing is added. The count check below
                        // then sees 0 and clears dictionaries that are already empty.
                        if (propInfos.Length >= requireCount)
                        {
                            for (int i = 0; i < requireCount; i++)
                            {
                                PropertyInfo pi = propInfos[i];
                                // Read-only properties are skipped. If any of the first eight is
                                // read-only, the counts stay below eight and the count check below
                                // throws the partial layout away. For example, seven writable
                                // properties give counts of 7, and all three dictionaries are
                                // cleared.
                                if (pi.CanWrite)
                                {
                                    var key = pi.Name;
                                    if (!ActiveDocRep.ReportView.VisibleWidthDictionary.ContainsKey(key))
                                    {
                                        ActiveDocRep.ReportView.VisibleWidthDictionary.Add(key, defaultWidth);
                                    }
                                    if (!ActiveDocRep.ReportView.HiddenWidthDictionary.ContainsKey(key))
                                    {
                                        ActiveDocRep.ReportView.HiddenWidthDictionary.Add(key, 0);
                                    }
                                    if (!ActiveDocRep.ReportView.VisibilityDictionary.ContainsKey(key))
                                    {
                                        bool isVisible = defaultWidth > 0;
                                        ActiveDocRep.ReportView.VisibilityDictionary.Add(key, isVisible);
                                    }
                                }
                            }
                        }
                        // A layout is kept only when all three dictionaries hold exactly eight
                        // keys, so the panels never get an incomplete set of columns.
                        if (ActiveDocRep.ReportView.VisibleWidthDictionary.Count != requireCount
                            || ActiveDocRep.ReportView.HiddenWidthDictionary.Count != requireCount
                            || ActiveDocRep.ReportView.VisibilityDictionary.Count != requireCount)
                        {
                            ActiveDocRep.ReportView.VisibleWidthDictionary.Clear();
                            ActiveDocRep.ReportView.HiddenWidthDictionary.Clear();
                            ActiveDocRep.ReportView.VisibilityDictionary.Clear();
                        }
                        else
                        {
                            // Raised only for a complete layout, so width consumers are notified
                            // once, after all three dictionaries are filled.
                            ActiveDocRep.ReportView.NotifyWidthChanged();
                        }
                    }
                    // ReportView.Rule follows the shared Reports collection rather than jsRQ
                    // alone, whatever the layout dictionaries held. A folder only gets here after
                    // at least one report was added, so in practice it is set to jsRQ.
                    if (ActiveDocRep != null && ActiveDocRep.ReportView != null)
                    {
                        if (Initializer.CheckIMSharedPanelsData.Reports.Any())
                        {
                            ActiveDocRep.ReportView.Rule = jsRQ;
                        }
                        else
                        {
                            ActiveDocRep.ReportView.Rule = null;
                        }
                    }
                }
            }
            // False when jsRQ is null, when there is no active document, or when no report
            // matched.
            return isChangedCollections;
        }
        #endregion
    }
}
