/*
 * Partial of the CheckIMWindow control holding rule-preparation and reset helpers. The central
 * path is PrepareNestedRuleForCheck: a side of a rule whose input set is "Check" gets the reports
 * of another rule via GetInputSetCheck. It filters their entries by outcome and turns the object
 * ids into IFC ids grouped by file path, into non-IFC numeric ids copied from the source rule's
 * Copy, or into left/right pairs. ReadRulesFromFile clears the document's rules, deserializes one
 * root rule, and lets RepairRules relink parents and restore template metadata before availability
 * is recomputed. The remaining methods measure text, move carets, reset combo boxes, tree
 * selection and rule status, and rehighlight rules.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.ApplicationServices;
using Pelvira.Runtime;
using Pelvira.Symbols;
using MDg = Pelvira.DatabaseServices;
using IFCStructures = DalmeDex.IFC.IfcStructureClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Xaml;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Newtonsoft.Json;
using DalmeDex.IFC;
using DalmeDex;
using McCheckIM.RuleClasses;

namespace McCheckIM
{
    public partial class CheckIMWindow : UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Returns Size 0×0 for a null block; otherwise lays out the text with the block's font
        /// family, style, weight, stretch, size and current DPI, and returns the width and height
        /// of that formatted text.
        /// </summary>
        private Size MeasureTextBlockText(TextBlock textBlock)
        {
            Size result = default;
            if (textBlock != null)
            {
                result = textBlock.RenderSize;
                var formattedText = new FormattedText(textBlock.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                    textBlock.FontSize,
                    Brushes.Black,
                    new NumberSubstitution(),
                    VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
                result = new Size(formattedText.Width, formattedText.Height);
            }
            return result;
        }

        /// <summary>
        /// Focus is set first so the caret move applies to the focused box; an empty or null text
        /// leaves the caret where it is.
        /// </summary>
        private void MoveTextBoxCaretToEnd(TextBox textBox)
        {
            if (textBox != null)
            {
                textBox.Focus();
                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    textBox.CaretIndex = textBox.Text.Length;
                }
            }
        }

        /// <summary>
        /// Fills the rule's left/right object id collections (or Pairs) from the results of the
        /// rules named as its input sets. Returns false for a null rule, when an input-set rule
        /// can't be resolved, or when a side that needed input ended up with no ids.
        /// </summary>
        private bool PrepareNestedRuleForCheck(JsRuleQuery jsRQ)
        {
            if (jsRQ == null) { return false; }

            // "Check" marks a side whose objects come from another rule's check reports rather
            // than from the model directly.
            bool needInputSetLeft = jsRQ.InputSetLeft == "Check";
            bool needInputSetRight = jsRQ.InputSetRight == "Check";
            bool isSelectPairs = jsRQ.IsSelectPairs();

            // In pair mode the right side is described by the pairs themselves, so old right-side
            // ids are dropped and no right input set is fetched.
            if (isSelectPairs)
            {
                jsRQ.IfcObjectIdsRight.Clear();
                jsRQ.NotIfcObjectIdsRight.Clear();
            }

            ObservableCollection<ReportClasses.JsReport> leftReports = null;
            JsRuleQuery jsrqLeft = null;
            if (needInputSetLeft)
            {
                if (GetInputSetCheck(jsRQ, true, out jsrqLeft))
                {
                    leftReports = Initializer.CheckIMSharedPanelsData.GetReports(jsrqLeft, false);
                }
                else
                {
                    return false;
                }
            }

            ObservableCollection<ReportClasses.JsReport> rightReports = null;
            JsRuleQuery jsrqRight = null;
            // Right input is only gathered for rules comparing two lists and not working in pair
            // mode; otherwise rightReports stays null and the right pass below is skipped.
            if (needInputSetRight && jsRQ.IsSingleObjectList == false && !isSelectPairs)
            {
                if (GetInputSetCheck(jsRQ, false, out jsrqRight))
                {
                    rightReports = Initializer.CheckIMSharedPanelsData.GetReports(jsrqRight, false);
                }
                else
                {
                    return false;
                }
            }


            // Pass 0 handles the left side and pass 1 the right; each uses its own reports,
            // Select/Which settings and target collections.
            for (int index = 0; index < 2; index++)
            {
                bool isLeft = (index == 0) ? true : false;
                ObservableCollection<ReportClasses.JsReport> reports = (isLeft) ? leftReports : rightReports;
                if (reports != null)
                {
                    string selectType = (isLeft) ? jsRQ.SelectLeft : jsRQ.SelectRight;
                    string whichType = (isLeft) ? jsRQ.WhichLeft : jsRQ.WhichRight;
                    bool selectTypeLeft = false;
                    // "Left" takes ids from each entry's left list; any other value takes them
                    // from the right list (or swaps the roles in pair mode).
                    if (selectType == "Left")
                    {
                        selectTypeLeft = true;
                    }

                    bool passedType = false;
                    bool notPassedType = false;
                    bool allType = false;
                    // An unrecognized Which value leaves all three flags false, so only entries
                    // whose outcome is neither true nor false pass the filter below.
                    if (whichType == "Passed")
                    {
                        passedType = true;
                    }
                    else if (whichType == "NotPassed")
                    {
                        notPassedType = true;
                    }
                    else if (whichType == "All")
                    {
                        allType = true;
                    }

                    foreach (ReportClasses.JsReport report in reports)
                    {
                        foreach (ReportClasses.JsReportCheck check in report.Checks)
                        {
                            // Collected per check, so an id repeated across entries of the same
                            // check is resolved only once.
                            HashSet<string> allObjectIds = new HashSet<string>();
                            foreach (ReportClasses.JsReportCheckEntry entry in check.Entries)
                            {
                                // Entry filter: all entries pass with "All"; entries with no
                                // true/false outcome always pass; true outcomes pass only with
                                // "Passed", false ones only with "NotPassed". Example: Which
                                // "Passed" and IsOutputPositive false gives outEntry false and
                                // notPassedType false, so the entry is skipped.
                                bool critEntry = entry.IsOutputPositive == true;
                                bool passedWarningEntry = entry.IsOutputPositive == false;
                                bool outEntry = (allType) ||
                                                ((!critEntry) && (!passedWarningEntry));

                                if ((outEntry) ||
                                    ((critEntry && (outEntry || passedType)) ||
                                     (passedWarningEntry && (outEntry || notPassedType))))
                                {
                                    // Pair mode builds the cross product of the entry's two lists,
                                    // each pair carrying the entry output or an empty string.
                                    // Example: 2 left ids and 3 right ids add 6 triples. Only the
                                    // first-side ids go into allObjectIds.
                                    if (isSelectPairs)
                                    {
                                        string output = string.Empty;
                                        if (!string.IsNullOrWhiteSpace(entry.Output))
                                        {
                                            output = entry.Output;
                                        }

                                        List<string> objectIdsManyLeft = (selectTypeLeft) ? entry.ObjectIdsLeft : entry.ObjectIdsRight;
                                        List<string> objectIdsManyRight = (selectTypeLeft) ? entry.ObjectIdsRight : entry.ObjectIdsLeft;
                                        if (objectIdsManyLeft != null)
                                        {
                                            foreach (string objectIdLeft in objectIdsManyLeft)
                                            {
                                                allObjectIds.Add(objectIdLeft);
                                                if (objectIdsManyRight != null)
                                                {
                                                    foreach (string objectIdRight in objectIdsManyRight)
                                                    {
                                                        jsRQ.Pairs.Add(new string[] { objectIdLeft, objectIdRight, output });
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (selectTypeLeft)
                                    {
                                        if (entry.ObjectIdsLeft != null)
                                        {
                                            foreach (string objectIdLeft in entry.ObjectIdsLeft)
                                            {
                                                allObjectIds.Add(objectIdLeft);
                                            }
                                        }
                                    }
                                    else if (entry.ObjectIdsRight != null)
                                    {
                                        foreach (string objectIdRight in entry.ObjectIdsRight)
                                        {
                                            allObjectIds.Add(objectIdRight);
                                        }
                                    }
                                }
                            }

                            // The resolved ids are written to the collections of the side
                            // currently being processed.
                            var ifcObjectIds = (isLeft) ? jsRQ.IfcObjectIdsLeft : jsRQ.IfcObjectIdsRight;
                            var notIfcObjectIds = (isLeft) ? jsRQ.NotIfcObjectIdsLeft : jsRQ.NotIfcObjectIdsRight;
                            foreach (string objectId in allObjectIds)
                            {
                                // Ids are a one-character kind prefix followed by a key; ids of
                                // length 0 or 1 carry no key and are ignored.
                                if (objectId.Length > 1)
                                {
                                    string type = objectId.Substring(0, 1);
                                    string guid = objectId.Substring(1);
                                    if (type == "G")
                                    {
                                        // A "G" key is used only if both document maps know it and
                                        // its node's file record exists; otherwise it is dropped
                                        // without error.
                                        if (!string.IsNullOrWhiteSpace(guid) &&
                                            ActiveDocRep.IfcDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(guid) &&
                                            ActiveDocRep.IfcDocRep.GlobalIdsWithIfcIds.ContainsKey(guid))
                                        {
                                            var ifcNodeRep = ActiveDocRep.IfcDocRep.GlobalIdsWithIfcNodeReps[guid];
                                            int ifcId = ActiveDocRep.IfcDocRep.GlobalIdsWithIfcIds[guid];
                                            if (ActiveDocRep.IfcDocRep.IfcFileReps.ContainsKey(ifcNodeRep.IfcFileRepKey))
                                            {
                                                var ifcFileRep = ActiveDocRep.IfcDocRep.IfcFileReps[ifcNodeRep.IfcFileRepKey];
                                                IfcIdSet ifcIdSet = new IfcIdSet(guid, ifcId);
                                                // Ids are grouped under the IFC file path, creating
                                                // the set on first use so later ids for the same
                                                // file are added to it.
                                                if (ifcObjectIds.ContainsKey(ifcFileRep.FilePath))
                                                {
                                                    ifcObjectIds[ifcFileRep.FilePath].Add(ifcIdSet);
                                                }
                                                else
                                                {
                                                    ifcObjectIds.Add(ifcFileRep.FilePath, new HashSet<IfcIdSet> { ifcIdSet });
                                                }
                                            }
                                        }
                                    }
                                    else if (type == "H")
                                    {
                                        // "H" keys are resolved against the Copy of the input-set
                                        // rule returned by GetInputSetCheck; without that copy the
                                        // id is dropped.
                                        JsRuleQuery sourceCheckIMRuleQuery = (isLeft) ? jsrqLeft : jsrqRight;
                                        if (sourceCheckIMRuleQuery != null && sourceCheckIMRuleQuery.Copy != null)
                                        {
                                            JsRuleQuery copyJRQ = sourceCheckIMRuleQuery.Copy;
                                            // A non-numeric key is skipped. A numeric one is taken
                                            // only if the copy lists it among its non-IFC ids on
                                            // either side.
                                            if (long.TryParse(guid, out long val))
                                            {
                                                if (copyJRQ.NotIfcObjectIdsLeft.Contains(val) || copyJRQ.NotIfcObjectIdsRight.Contains(val))
                                                {
                                                    notIfcObjectIds.Add(val);
                                                    // The ContainsKey guards keep Dictionary.Add from
                                                    // throwing when several reports reference the same
                                                    // object; the first stored object, properties and
                                                    // centerline win.
                                                    if (copyJRQ.NotIfcObjects.ContainsKey(val) && !jsRQ.NotIfcObjects.ContainsKey(val))
                                                    {
                                                        jsRQ.NotIfcObjects.Add(val, copyJRQ.NotIfcObjects[val]);
                                                    }
                                                    if (copyJRQ.NotIfcObjectsProperties.ContainsKey(val) && !jsRQ.NotIfcObjectsProperties.ContainsKey(val))
                                                    {
                                                        jsRQ.NotIfcObjectsProperties.Add(val, copyJRQ.NotIfcObjectsProperties[val]);
                                                    }
                                                    if (copyJRQ.NotIfcObjectsCenterLines.ContainsKey(val) && !jsRQ.NotIfcObjectsCenterLines.ContainsKey(val))
                                                    {
                                                        jsRQ.NotIfcObjectsCenterLines.Add(val, copyJRQ.NotIfcObjectsCenterLines[val]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Final decision. A single-list rule with left ids and no right ids succeeds, as does
            // a two-list rule with ids on both sides. Otherwise it fails if a side that required
            // input is empty (the right side is exempt in pair mode); all remaining cases succeed.
            bool singleObjectList = (jsRQ.IsSingleObjectList == true);
            bool isLeftParamSet = jsRQ.IfcObjectIdsLeft.Any() || jsRQ.NotIfcObjectIdsLeft.Any();
            bool isRightParamSet = jsRQ.IfcObjectIdsRight.Any() || jsRQ.NotIfcObjectIdsRight.Any();
            if (singleObjectList && isLeftParamSet && !isRightParamSet)
            {
                return true;
            }
            if (!singleObjectList && isLeftParamSet && isRightParamSet)
            {
                return true;
            }
            if (needInputSetLeft && !isLeftParamSet)
            {
                return false;
            }
            if (needInputSetRight && !isRightParamSet && !isSelectPairs)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only while the panel's tab is visible and the active document has appended ids. It
        /// records the document id, registers those ids as non-IFC objects, then clears the list so
        /// the next call does not register them again. Exceptions are logged and not rethrown.
        /// </summary>
        private void ProcessAppendedObjects()
        {
            try
            {
                if (DalmeDex.Utils.GetTabVisibility(m_panelWrapper) &&
                    ActiveDocRep != null && ActiveDocRep.AppendedObjectIds != null && ActiveDocRep.AppendedObjectIds.Any())
                {
                    m_docWithAppendedObjectIds.Add(ActiveDocRep.IfcDocRep.Id);
                    RegisterNotIfcObjects(ActiveDocRep.AppendedObjectIds);
                    ActiveDocRep.AppendedObjectIds.Clear();
                }

            }
            catch (System.Exception e)
            {
                McContext.DebugOutputMessage(e);
            }
        }

        //Сброс выбора ветви (узла) в дереве
        private void ResetTreeViewSelection()
        {
            // Acts only when the selected item is a rule not in folder edit mode and its tree item
            // has keyboard focus. It then clears focus and selection, empties the shared reports
            // and disables the delete button.
            if (this.treeView != null)
            {
                var jSQueryElement = this.treeView.SelectedItem;
                if (jSQueryElement is JsRuleQuery)
                {
                    JsRuleQuery jsRQueryToDel = (JsRuleQuery)(this.treeView.SelectedItem);
                    if (!jsRQueryToDel.IsFolderEditMode)
                    {
                        TreeViewItem tvi = GetRuleTreeViewItem(jsRQueryToDel);
                        if (tvi != null && tvi.IsFocused)
                        {
                            Keyboard.ClearFocus();
                            tvi.IsSelected = false;
                            jsRQueryToDel.IsFolderEditMode = false;
                            Initializer.CheckIMSharedPanelsData.Reports.Clear();
                            ButtonStateProvider.ButtonState.ButtonDeleteEnabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the items and the Tag stored with them so the box can be refilled from scratch.
        /// </summary>
        private void ResetComboBoxSource(ComboBox comboBox)
        {
            if (comboBox != null)
            {
                comboBox.ItemsSource = null;
                comboBox.Tag = null;
            }
        }

        /// <summary>
        /// Only a ListCollectionView source has a filter to remove; any other source is left
        /// untouched.
        /// </summary>
        private void ResetComboBoxListCollectionViewFilter(ComboBox comboBox)
        {
            if (comboBox != null && comboBox.ItemsSource is ListCollectionView)
            {
                ((ListCollectionView)comboBox.ItemsSource).Filter = null;
            }
        }

        /// <summary>
        /// Folders carry no check status, so only rules have their issue count, error and done
        /// status cleared.
        /// </summary>
        private void ResetRule(JsRuleQuery jsRQ)
        {
            if (jsRQ != null && !jsRQ.IsFolder)
            {
                jsRQ.UnresolvedIssuesCount = 0;
                jsRQ.CheckError = null;
                jsRQ.CheckDoneStatus = null;
            }
        }

        //Вычитывание правил из JSON файла
        public bool ReadRulesFromFile(string fileName)
        {
            bool result = false;
            try
            {
                // The rule collection and lookup dictionary are emptied before the file is even
                // checked, so a missing file or failed parse leaves no rules loaded and returns
                // false.
                ActiveDocRep.CheckIMRules.Clear();
                CheckIMRulesDictClear();
                if (System.IO.File.Exists(fileName))
                {
                    string json = System.IO.File.ReadAllText(fileName);
                    ObservableCollection<JsRuleQuery> deserializedJSQ = JsonConvert.DeserializeObject<ObservableCollection<JsRuleQuery>>(json);
                    // Only a file whose JSON array holds exactly one root rule is accepted; any
                    // other count returns false.
                    if (deserializedJSQ != null && deserializedJSQ.Count == 1)
                    {
                        // Repair runs before the root is added, so parents, dictionary entries and
                        // template metadata are already in place when the rule appears.
                        RepairRules(deserializedJSQ);
                        ActiveDocRep.CheckIMRules.Add(deserializedJSQ.First());
                        if (ActiveDocRep.CheckIMRules.Any())
                        {
                            ActiveDocRep.CheckIMRules.First().IsEnabled = true;
                        }
                        // Every rule reachable from the tree's items source has its unavailable
                        // IFC file paths refreshed, then check availability is computed over the
                        // whole set.
                        ObservableCollection<JsRuleQuery> allRules = Initializer.CheckIMSharedPanelsData.GetAllRules(
                            (ObservableCollection<JsRuleQuery>)this.treeView.ItemsSource);
                        foreach (JsRuleQuery rule in allRules)
                        {
                            UpdateNotAvailableToCheckIfcFilePaths(rule);
                        }
                        IsChecksAvailable(allRules);
                        result = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            return result;
        }

        /// <summary>
        /// Walks the tree recursively. Each rule is registered in the dictionary and repaired; its
        /// children get their Parent link and are repaired. The recursive call then registers each
        /// child and repairs it again, which repeats the same template copy with no further effect.
        /// </summary>
        private void RepairRules(ObservableCollection<JsRuleQuery> rules)
        {
            // Without an active document there is no dictionary to register into, so nothing is
            // repaired.
            if (ActiveDocRep == null) { return; }

            foreach (JsRuleQuery jsRQ in rules)
            {
                CheckIMRulesDictAdd(jsRQ);
                RepairRule(jsRQ);
                foreach (JsRuleQuery child in jsRQ.Children)
                {
                    child.Parent = jsRQ;
                    RepairRule(child);
                }

                RepairRules(jsRQ.Children);
            }
        }

        /// <summary>
        /// Rules whose SysName has a template get IsSingleObjectList and, when the parameter counts
        /// match, each parameter's name, data type, text-and-list flag and list data copied by
        /// position. Other parameter fields keep their loaded values; a count mismatch leaves all
        /// parameters as loaded.
        /// </summary>
        private void RepairRule(JsRuleQuery jsRQ)
        {
            if (jsRQ.SysName != null && CheckingRulesTemplateMapping.ContainsKey(jsRQ.SysName))
            {
                JsRuleQueryTemplate template = CheckingRulesTemplateMapping[jsRQ.SysName];
                jsRQ.IsSingleObjectList = template.IsSingleObjectList;

                if (jsRQ.Parameters.Count == template.Parameters.Count)
                {
                    for (int i = 0; i < jsRQ.Parameters.Count; i++)
                    {
                        JsRuleQueryParameter rqParam = jsRQ.Parameters[i];
                        JsRuleQueryParameter tmplParam = template.Parameters[i];
                        rqParam.Name = tmplParam.Name;
                        rqParam.DataType = tmplParam.DataType;
                        rqParam.IsValueFromTextAndList = tmplParam.IsValueFromTextAndList;
                        rqParam.ListData = tmplParam.ListData;
                    }
                }
            }
        }

        /// <summary>
        /// Converts stored input-set rule numbers into guids for both sides of every non-folder
        /// rule. A null number or one missing from the map is copied into the guid field unchanged.
        /// </summary>
        private void RepairInputSetCheckGuids(Dictionary<string, string> rulesNumbersGuidsDict)
        {
            foreach (JsRuleQuery iterRQ in ActiveDocRep.CheckIMRulesDict.Values)
            {
                if (!iterRQ.IsFolder)
                {
                    for (int index = 0; index < 2; index++)
                    {
                        bool isLeft = (index == 0) ? true : false;
                        string oldGuid = (index == 0) ? iterRQ.InputSetCheckNumberLeft : iterRQ.InputSetCheckNumberRight;
                        string newGuid = oldGuid;
                        if (oldGuid != null && rulesNumbersGuidsDict.ContainsKey(oldGuid))
                        {
                            newGuid = rulesNumbersGuidsDict[oldGuid];
                        }

                        if (isLeft)
                            iterRQ.InputSetCheckGuidLeft = newGuid;
                        else
                            iterRQ.InputSetCheckGuidRight = newGuid;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the report panel or its list is missing. Otherwise each selected
        /// report rehighlights its rule through the shared panel data, using the report's guid.
        /// </summary>
        private void RehighlightRulesByReports()
        {
            if (Initializer.CheckIMReportPanelInstance != null)
            {
                ListView listView = Initializer.CheckIMReportPanelInstance.listViewReports;
                if (listView == null || listView.SelectedItems == null) { return; }

                foreach (ReportClasses.JsReport jsReport in listView.SelectedItems)
                {
                    Initializer.CheckIMSharedPanelsData.RehighlightRuleByReport(jsReport.Guid);
                }
            }
        }
    }
}
