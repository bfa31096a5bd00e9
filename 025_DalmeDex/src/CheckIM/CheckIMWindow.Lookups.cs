/*
 * Supports the rule-check panel with several groups of helpers. One group filters the combo box
 * item lists, either by class flags or, after a 500 ms typing pause, by the text in a paired text
 * box. Another walks the WPF visual tree to pair controls and find their containers. A third turns
 * model objects and curves into modeler byte arrays or polyline strings. A fourth orders rules by
 * their input dependencies and tests whether rules and objects can be checked. The text filter
 * predicate reads m_currentFilterTextLower, which is set just before a view's Filter is assigned
 * and cleared right after. Each filter assignment is bracketed by CheckFlagsUpdateByComboBox and
 * CheckFlagsReset.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.IFC;
using DalmeDex.IFC.IfcAnalysis;
using DalmeDex.Properties;
using Microsoft.Win32;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using DockStyle = System.Windows.Forms.DockStyle;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using UserControl = System.Windows.Controls.UserControl;
using WriterC3D = BelneNor.WriterMELROZO;
using Mc3D = Pelvira.Mc3D;

namespace DalmeDex.CheckIM;
    using MbSolid = BelneNor.MbSolid; using MbWireFrame = BelneNor.MbWireFrame; using MbCurve3D = BelneNor.MbCurve3D; using MbRefItem = BelneNor.MbRefItem; using MbSNameMaker = BelneNor.MbSNameMaker; using Action = System.Action;

public partial class CheckIMWindow : UserControl
{
    /// <summary>
    /// Applies the class-flag predicate to the combo box's view. It does nothing while the paired
    /// text box has keyboard focus, or when the flag update reports no change.
    /// </summary>
    private void FilterTypeNameOrPropertyNameByClasses(ComboBox comboBox)
    {
        if (comboBox != null)
        {
            TextBox correspondingTextBox = GetCorrespondingTextBox(comboBox);
            if (correspondingTextBox == null || !correspondingTextBox.IsKeyboardFocused)
            {
                if (CheckFlagsUpdateByComboBox(comboBox))
                {
                    if (comboBox.ItemsSource is ListCollectionView initialCollection && initialCollection.SourceCollection is ObservableCollection<FilteringCollectionItem>)
                    {
                        // Assigning Filter refreshes the view, running the predicate on each item.
                        // Only views over an ObservableCollection<FilteringCollectionItem> get the
                        // predicate. The flags are still reset either way.
                        initialCollection.Filter = LcvFilterTypeNameOrPropertyNameOrPropertyValueByClasses;
                    }
                    CheckFlagsReset();
                }
            }
        }
    }

    /// <summary>
    /// Debounces typing. Each call stops any pending timer and starts a new 500 ms one, so only the
    /// tick from the last call within half a second does the filtering. The wait cursor shown now
    /// is restored at the end of that queued work.
    /// </summary>
    private void FilterComboBoxItemsByTextBoxText(ComboBox comboBox, TextBox textBox)
    {
        if (comboBox != null && textBox != null && comboBox.IsEnabled)
        {
            if (m_textBoxParameterNameTextChangedTimer != null)
            {
                m_textBoxParameterNameTextChangedTimer.Stop();
            }
            m_textBoxParameterNameTextChangedTimer = new System.Windows.Forms.Timer
            {
                Interval = 500
            };
            m_textBoxParameterNameTextChangedTimer.Tick += delegate
            {
                // Stopping and clearing the field makes the timer fire once, and it lets the next
                // call start fresh.
                m_textBoxParameterNameTextChangedTimer.Stop();
                m_textBoxParameterNameTextChangedTimer = null;
                // The filtering runs on the window's dispatcher at Background priority, after the
                // tick handler returns.
                base.Dispatcher.BeginInvoke((Action)delegate
                {
                    comboBox.IsDropDownOpen = false;
                    comboBox.SelectedItem = null;
                    if (!string.IsNullOrEmpty(textBox.Text))
                    {
                        // The text predicate reads this field, so it must be set before Filter is
                        // assigned below. The text is lowered here and compared with each item's
                        // lowered text.
                        m_currentFilterTextLower = textBox.Text.ToLower();
                        comboBox.IsDropDownOpen = true;

                        if (comboBox.ItemsSource is ListCollectionView listCollectionView && CheckFlagsUpdateByComboBox(comboBox))
                        {
                            if (listCollectionView.SourceCollection is ObservableCollection<FilteringCollectionItem>)
                            {
                                listCollectionView.Filter = LcvFilterTypeNameOrPropertyNameOrPropertyValueByText;
                            }
                            CheckFlagsReset();
                        }

                        // If no item passes the filter, the drop-down that was just opened is
                        // closed again.
                        if (comboBox.Items.Count == 0)
                        {
                            comboBox.IsDropDownOpen = false;
                        }
                    }
                    // Cleared after filtering. From here the text predicate returns false for
                    // every item until the field is set again. With empty text, only the close and
                    // deselect steps ran, and the filter was left unchanged.
                    m_currentFilterTextLower = null;
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }, DispatcherPriority.Background);
            };
            m_textBoxParameterNameTextChangedTimer.Start();
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
        }
    }

    public DocRep GetActiveDocRep()
    {
        return ActiveDocRep;
    }

    /// <summary>
    /// Climbs the visual tree until it reaches a TreeViewItem, a TreeView or the root (null). For a
    /// nested item this yields its parent item, and for a top-level item the tree itself. All the
    /// work is in the loop header.
    /// </summary>
    private DependencyObject GetTviParent(TreeViewItem tvi)
    {
        DependencyObject parent;
        for (parent = System.Windows.Media.VisualTreeHelper.GetParent(tvi); !(parent is TreeViewItem) && !(parent is TreeView) && parent != null; parent = System.Windows.Media.VisualTreeHelper.GetParent(parent))
        {
        }

        return parent;
    }

    /// <summary>
    /// Walks up from the check box to the nearest ComboBoxItem container, then asks which
    /// ItemsControl generated that container. It returns null when there is no such container or
    /// the owner is not a ComboBox.
    /// </summary>
    private ComboBox GetParentComboBox(CheckBox checkBox)
    {
        ComboBox comboBox = null;
        if (checkBox != null)
        {
            DependencyObject parent = checkBox;
            while (parent != null)
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                if (parent is ComboBoxItem)
                {
                    break;
                }
            }

            if (parent is ComboBoxItem)
            {
                object itemsControl = ItemsControl.ItemsControlFromItemContainer(parent);
                if (itemsControl is ComboBox)
                {
                    comboBox = (ComboBox)itemsControl;
                }
            }
        }

        return comboBox;
    }

    /// <summary>
    /// Asks the rule's own container generator for the container of the rule object itself. It
    /// returns null unless that container is a TreeViewItem.
    /// </summary>
    private TreeViewItem GetRuleTreeViewItem(JsRuleQuery jsRQ)
    {
        TreeViewItem tvi = null;
        if (jsRQ != null && jsRQ.ItemContainerGenerator != null)
        {
            DependencyObject dependencyObject = jsRQ.ItemContainerGenerator.ContainerFromItem(jsRQ);
            if (dependencyObject is TreeViewItem)
            {
                tvi = (TreeViewItem)dependencyObject;
            }
        }

        return tvi;
    }

    /// <summary>
    /// Serializes an object's solid geometry with WriterC3D. Native model pointers are wrapped as
    /// MbSolid: one solid is used as is, and several are united into one. When the native call
    /// reports failure, a solid is built from the object's exploded graphics instead. Null is
    /// returned for a null id, when no solid results (including a successful call with no non-zero
    /// pointers), or when an exception is logged.
    /// </summary>
    private unsafe byte[] GetMbSolidByteArray(McObjectId mcObjectId)
    {
        byte[] result = null;
        if (!mcObjectId.IsNull)
        {
            System.IntPtr[] ptrs3DModels = null;
            try
            {
                MbSolid mbSolid = null;
                if (Mc3D.Service.Get3dModelsFromSolid(mcObjectId, ref ptrs3DModels))
                {
                    if (ptrs3DModels != null && ptrs3DModels.Any())
                    {
                        List<MbSolid> solids = new List<MbSolid>();
                        foreach (System.IntPtr intPtr in ptrs3DModels)
                        {
                            if (intPtr != System.IntPtr.Zero)
                            {
                                MbSolid solid = new MbSolid(new MbRefItemPtr((MbRefItem*)(void*)intPtr));
                                if (solid != null)
                                {
                                    solids.Add(solid);
                                }
                            }
                        }

                        if (solids.Count == 1)
                        {
                            mbSolid = solids.First();
                        }
                        else if (solids.Any())
                        {
                            // The union writes its result into mbSolid through the ref argument,
                            // and mbSolid starts as null here.
                            ActionSolid.UnionSolid(solids, new MbSNameMaker(), ref mbSolid);
                        }
                    }
                }
                else if (mbSolid == null)
                {
                    mbSolid = CreateSolidByObjectExplodedGraphics(mcObjectId);
                }

                if (mbSolid != null)
                {
                    MemoryStream memoryStream = new MemoryStream();
                    WriterC3D.WriteItem(mbSolid, memoryStream);
                    result = memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                // The native models are released only after the union and write have used the
                // wrapped solids. Because this is in finally, the release also happens when an
                // exception is thrown.
                if (ptrs3DModels != null && ptrs3DModels.Any())
                {
                    Mc3D.Service.Release3dModels(ptrs3DModels);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Produces two forms of a curve: a modeler wireframe written to bytes, and a serialized
    /// Polyline3d string. The outputs start as null and an empty list, so callers always get a
    /// list, even for null geometry.
    /// </summary>
    private unsafe void GetMbWireFrameWithMbCurve3DByteArray(DbGeometry dbGeometry, out byte[] mbItemByteArray, out List<string> polyline3dStrings)
    {
        mbItemByteArray = null;
        polyline3dStrings = new List<string>();
        if (dbGeometry != null && dbGeometry.Geometry != null)
        {
            Curve3d curve3d = dbGeometry.Geometry.AsCurve();
            if (curve3d != null)
            {
                nint modelerCurve = curve3d.To3dModelerCurve();
                if (modelerCurve != System.IntPtr.Zero)
                {
                    // The modeler curve pointer is wrapped directly, and the wireframe built on it
                    // is what gets written.
                    MbCurve3D mbCurve3D = new MbCurve3D((MbRefItem*)(void*)modelerCurve);
                    if (mbCurve3D != null)
                    {
                        MbWireFrame mbWireFrame = new MbWireFrame(mbCurve3D);
                        if (mbWireFrame != null)
                        {
                            MemoryStream memoryStream = new MemoryStream();
                            WriterC3D.WriteItem(mbWireFrame, memoryStream);
                            mbItemByteArray = memoryStream.ToArray();
                        }
                    }
                }
            }

            // The polyline is built even when the curve is null or the modeler conversion failed.
            // Only a non-blank string is kept, so the list ends with zero or one entry.
            Polyline3d polyline3d = new Polyline3d(curve3d);
            if (polyline3d != null)
            {
                string polyline3dString = polyline3d.SerializeToString();
                if (!string.IsNullOrWhiteSpace(polyline3dString))
                {
                    polyline3dStrings.Add(polyline3dString);
                }
            }
        }
    }

    /// <summary>
    /// Returns the text after the first dot: "Cat.Name" gives "Name", "A.B.C" gives "B.C" and
    /// "Cat." gives an empty string. Names without a dot, or of length one or less, give null.
    /// propertyName must not be null.
    /// </summary>
    private static string GetPropertyNameNoCat(string propertyName)
    {
        string result = null;
        if (propertyName.Length > 1)
        {
            int dotIndex = propertyName.IndexOf('.');
            if (dotIndex > -1)
            {
                result = propertyName.Substring(dotIndex + 1);
            }
        }

        return result;
    }

    /// <summary>
    /// Finds the combo box that shares the text box's DataGridCell. The text box's logical parent
    /// must be the cell. The cell's template is searched for "comboBoxFilterCondition" first, then
    /// "comboBoxTypeName". Null is returned when neither name finds a ComboBox.
    /// </summary>
    private ComboBox GetCorrespondingComboBox(TextBox textBox)
    {
        ComboBox comboBox = null;
        if (textBox != null && textBox.Parent is DataGridCell)
        {
            DataGridCell dataGridCell = (DataGridCell)textBox.Parent;
            if (dataGridCell.Template != null)
            {
                ControlTemplate template = dataGridCell.Template;
                object namedElement = template.FindName("comboBoxFilterCondition", dataGridCell);
                if (!(namedElement is ComboBox))
                {
                    namedElement = template.FindName("comboBoxTypeName", dataGridCell);
                }

                if (namedElement is ComboBox)
                {
                    comboBox = (ComboBox)namedElement;
                }
            }
        }

        return comboBox;
    }

    /// <summary>
    /// The reverse pairing. The combo box's Grid is its direct parent or the parent of its
    /// StackPanel. The text box is the content of the first ContentPresenter among that grid's
    /// children. Any other layout returns null.
    /// </summary>
    private TextBox GetCorrespondingTextBox(ComboBox comboBox)
    {
        TextBox textBox = null;
        if (comboBox != null)
        {
            Grid grid = null;
            if (comboBox.Parent is StackPanel)
            {
                StackPanel stackPanel = (StackPanel)comboBox.Parent;
                if (stackPanel.Parent is Grid)
                {
                    grid = (Grid)stackPanel.Parent;
                }
            }
            else if (comboBox.Parent is Grid)
            {
                grid = (Grid)comboBox.Parent;
            }

            if (grid != null)
            {
                IEnumerable<ContentPresenter> source = grid.Children.OfType<ContentPresenter>();
                if (source.Any())
                {
                    ContentPresenter contentPresenter = source.First();
                    if (contentPresenter.Content is TextBox)
                    {
                        textBox = (TextBox)contentPresenter.Content;
                    }
                }
            }
        }

        return textBox;
    }

    /// <summary>
    /// Splits all reports into JSON array text blocks, with the size limit passed on to
    /// CreateBlockPart. Each report is fed in order, then its check, then each check entry. They
    /// share the builders list and jsonBlocks, so parts are appended in that order. The result is
    /// empty when there is no active document or no reports.
    /// </summary>
    private List<string> GetReportsJsonBlocks(int maxBlockSymbolsCount)
    {
        List<string> jsonBlocks = new List<string>();
        if (ActiveDocRep != null && ActiveDocRep.CheckIMReportsDict != null && ActiveDocRep.CheckIMReportsDict.Any())
        {
            List<StringBuilder> builders = new List<StringBuilder>
            {
                new StringBuilder("[")
            };
            foreach (JsReport value in ActiveDocRep.CheckIMReportsDict.Values)
            {
                // The report gets a list holding "Checks", its check gets "Entries", and each
                // entry gets an empty list.
                CreateBlockPart(value, new List<string>
                {
                    "Checks"
                }, maxBlockSymbolsCount, builders, jsonBlocks);
                if (value.Checks.Any())
                {
                    CreateBlockPart(value.Check, new List<string>
                    {
                        "Entries"
                    }, maxBlockSymbolsCount, builders, jsonBlocks);
                    foreach (JsReportCheckEntry entry in value.Check.Entries)
                    {
                        CreateBlockPart(entry, new List<string>(), maxBlockSymbolsCount, builders, jsonBlocks);
                    }
                }
            }

            // The last builder is closed with "]" and kept only if longer than 2 characters. An
            // empty "[]" is therefore not added as a block.
            builders.Last().Append("]");
            if (builders.Last().Length > 2)
            {
                jsonBlocks.Add(builders.Last().ToString());
            }
        }

        return jsonBlocks;
    }

    /// <summary>
    /// Orders enabled non-folder rules so that each rule follows the rules it takes input from.
    /// Passes repeat until all are placed. For example, with B reading A and dictionary order B, A:
    /// pass 1 skips B and places A, and pass 2 places B, giving [A, B]. An input that is missing or
    /// unresolvable gives the IDS_ERROR text, and a pass that places nothing gives "Cyclic
    /// dependency". errorRules receives every non-folder rule, disabled ones included, that was not
    /// placed. With no active document, all outputs stay empty.
    /// </summary>
    private void GetSortedRules(ICollection<JsRuleQuery> rules, out List<JsRuleQuery> sortedRules, out List<JsRuleQuery> errorRules, out string errorInfo)
    {
        sortedRules = new List<JsRuleQuery>();
        errorRules = new List<JsRuleQuery>();
        errorInfo = string.Empty;
        List<JsRuleQuery> nonFolderRules = new List<JsRuleQuery>();
        if (ActiveDocRep != null)
        {
            Dictionary<string, bool> placedByGuid = new Dictionary<string, bool>();
            foreach (JsRuleQuery rule in rules)
            {
                if (!rule.IsFolder)
                {
                    nonFolderRules.Add(rule);
                    if (rule.IsEnabled)
                    {
                        // Only enabled rules take part, and false marks a rule as not yet placed.
                        // A duplicate enabled guid makes Add throw.
                        placedByGuid.Add(rule.Guid, value: false);
                    }
                }
            }

            bool errorFound = false;
            while (true)
            {
                int placedCount = 0;
                int placedThisPass = 0;
                foreach (KeyValuePair<string, bool> item in placedByGuid.ToList())
                {
                    if (item.Value)
                    {
                        placedCount++;
                        continue;
                    }

                    string key = item.Key;
                    // A guid with no rule in CheckIMRulesDict stops the sort with an error.
                    if (key == null || !ActiveDocRep.CheckIMRulesDict.ContainsKey(key))
                    {
                        errorFound = true;
                        break;
                    }

                    JsRuleQuery jsRuleQuery = ActiveDocRep.CheckIMRulesDict[key];
                    bool inputsPlaced = true;
                    // Index 0 checks the left input and index 1 the right one. The right input is
                    // skipped for single-object-list rules.
                    for (int i = 0; i < 2; i++)
                    {
                        if (!inputsPlaced)
                        {
                            break;
                        }

                        bool isLeft = i == 0;
                        if (!isLeft && jsRuleQuery.IsSingleObjectList == true)
                        {
                            break;
                        }

                        string inputGuid = (isLeft ? jsRuleQuery.InputSetCheckGuidLeft : jsRuleQuery.InputSetCheckGuidRight);
                        if (inputGuid == null)
                        {
                            continue;
                        }

                        // "Parent" stands for the rule's parent. A rule without a parent, or a
                        // parent without a guid, is an error.
                        if (inputGuid == "Parent")
                        {
                            inputGuid = null;
                            if (jsRuleQuery.Parent != null)
                            {
                                inputGuid = jsRuleQuery.Parent.Guid;
                            }

                            if (inputGuid == null)
                            {
                                errorFound = true;
                                break;
                            }
                        }

                        // The input must itself be an enabled non-folder rule. Its flag is read
                        // live, so a rule placed earlier in the same pass already counts. An input
                        // outside the dictionary, such as a folder or a disabled rule, is an
                        // error.
                        if (placedByGuid.ContainsKey(inputGuid))
                        {
                            if (!placedByGuid[inputGuid])
                            {
                                inputsPlaced = false;
                            }
                            continue;
                        }

                        errorFound = true;
                        break;
                    }

                    if (errorFound)
                    {
                        break;
                    }

                    if (inputsPlaced)
                    {
                        // The foreach enumerates a copy, as the dictionary value changes here.
                        placedByGuid[key] = true;
                        placedThisPass = 1;
                        placedCount++;
                        sortedRules.Add(jsRuleQuery);
                        key = jsRuleQuery.Guid;
                    }
                }

                // If there are no enabled rules, the first pass places nothing, so this branch
                // reports "Cyclic dependency" and lists all non-folder rules as errors.
                if (errorFound || placedThisPass == 0)
                {
                    errorRules = nonFolderRules.Except(sortedRules).ToList();
                    if (errorFound)
                    {
                        errorInfo = DalmeDex.Properties.Resources.IDS_ERROR;
                        return;
                    }

                    if (placedThisPass == 0)
                    {
                        errorInfo = "Cyclic dependency";
                        return;
                    }
                }

                // All entries are placed, so the order is complete. Otherwise another pass runs.
                if (placedCount == placedByGuid.Count)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resolves the rule that feeds one side of jsRQ. It does this only when that side's input set
    /// is "Check", and "Parent" maps to the parent's guid. It returns true with a null output when
    /// the side is not "Check". It returns false when the guid cannot be resolved or is missing
    /// from CheckIMRulesDict, or when there is no document or no rule.
    /// </summary>
    private bool GetInputSetCheck(JsRuleQuery jsRQ, bool isLeft, out JsRuleQuery inputSetCheck)
    {
        bool result = true;
        inputSetCheck = null;
        if (ActiveDocRep != null && jsRQ != null)
        {
            if (((!isLeft) ? jsRQ.InputSetRight : jsRQ.InputSetLeft) == "Check")
            {
                string inputGuid = (isLeft ? jsRQ.InputSetCheckGuidLeft : jsRQ.InputSetCheckGuidRight);
                if (inputGuid == "Parent")
                {
                    inputGuid = null;
                    if (jsRQ.Parent != null)
                    {
                        inputGuid = jsRQ.Parent.Guid;
                    }
                }

                if (inputGuid != null)
                {
                    if (ActiveDocRep.CheckIMRulesDict.ContainsKey(inputGuid))
                    {
                        inputSetCheck = ActiveDocRep.CheckIMRulesDict[inputGuid];
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
        }
        else
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Adds a rule or folder to the target's children, keeping folders ahead of rules, then sets
    /// its parent, enables it and registers it. Example: children [F1, R1, R2] plus a folder F2
    /// gives [F1, F2, R1, R2], and a rule is appended. A null rule, target or child list leaves
    /// everything unchanged and unregistered.
    /// </summary>
    private void InsertRuleOrFolder(JsRuleQuery jsRQ, JsRuleQuery jsRQTarget)
    {
        if (jsRQ == null || jsRQTarget == null || jsRQTarget.Children == null)
        {
            return;
        }

        ObservableCollection<JsRuleQuery> children = jsRQTarget.Children;
        if (children.Any())
        {
            // When the last child is a folder, the new item is appended whether it is a folder or
            // a rule.
            if (children.Last().IsFolder)
            {
                children.Add(jsRQ);
            }
            else if (jsRQ.IsFolder)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    if (!children[i].IsFolder)
                    {
                        children.Insert(i, jsRQ);
                        break;
                    }
                }
            }
            else
            {
                children.Add(jsRQ);
            }
        }
        else
        {
            children.Add(jsRQ);
        }

        jsRQ.Parent = jsRQTarget;
        jsRQ.IsEnabled = true;
        CheckIMRulesDictAdd(jsRQ);
    }

    /// <summary>
    /// Plugs are used only when the rule's own SysName and the SysName of every non-folder rule
    /// below it are all in m_checksWithoutNotIfcObjectModels. A null entry or one non-matching rule
    /// turns this off. A rule with nothing below it is judged on its own name.
    /// </summary>
    private bool IsNeedToUsePlugs(JsRuleQuery jsRQ)
    {
        bool usePlugs = jsRQ != null && jsRQ.SysName != null && m_checksWithoutNotIfcObjectModels.Contains(jsRQ.SysName);
        if (usePlugs)
        {
            foreach (JsRuleQuery allRule in Initializer.CheckIMSharedPanelsData.GetAllRules(jsRQ.Children))
            {
                if (allRule == null)
                {
                    usePlugs = false;
                }
                else
                {
                    if (allRule.IsFolder)
                    {
                        continue;
                    }

                    if (allRule.SysName == null || !m_checksWithoutNotIfcObjectModels.Contains(allRule.SysName))
                    {
                        usePlugs = false;
                    }
                }

                if (!usePlugs)
                {
                    break;
                }
            }
        }

        return usePlugs;
    }

    /// <summary>
    /// In contrast to the plug test, one matching name is enough: either the rule's own SysName or
    /// that of any non-folder rule below it, in m_checksWithPlacementVisualization.
    /// </summary>
    private bool IsNeedToAddOtherObjectsCenterLines(JsRuleQuery jsRQ)
    {
        bool result = jsRQ != null && jsRQ.SysName != null && m_checksWithPlacementVisualization.Contains(jsRQ.SysName);
        if (!result)
        {
            foreach (JsRuleQuery allRule in Initializer.CheckIMSharedPanelsData.GetAllRules(jsRQ.Children))
            {
                if (allRule != null && !allRule.IsFolder && allRule.SysName != null && m_checksWithPlacementVisualization.Contains(allRule.SysName))
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns false and shows a warning when any enabled non-folder rule lists IFC files it cannot
    /// check. The message lists the distinct rule types, then the distinct file paths, one per
    /// line. Null or empty rules, or no BIM access, return true without any check.
    /// </summary>
    private bool IsChecksAvailable(ICollection<JsRuleQuery> rules)
    {
        if (rules != null && rules.Any() && McDynamicBimAccess.GetAccess() != null)
        {
            HashSet<string> notCheckableTypes = new HashSet<string>();
            HashSet<string> notAvailableToCheckIfcFilePaths = new HashSet<string>();
            foreach (JsRuleQuery rule in rules)
            {
                if (!rule.IsFolder && rule.IsEnabled && rule.NotAvailableToCheckIfcFilePaths.Any())
                {
                    notCheckableTypes.Add(rule.Type);
                    foreach (string notAvailableToCheckIfcFilePath in rule.NotAvailableToCheckIfcFilePaths)
                    {
                        notAvailableToCheckIfcFilePaths.Add(notAvailableToCheckIfcFilePath);
                    }
                }
            }

            if (notCheckableTypes.Any())
            {
                string typesText = DalmeDex.Properties.Resources.IDS_CHECKS_WITH_FOLLOWING_TYPES_CANNOT_BE_PERFORMED + Environment.NewLine;
                foreach (string item in notCheckableTypes)
                {
                    typesText = typesText + "-" + item + Environment.NewLine;
                }

                string pathsText = DalmeDex.Properties.Resources.IDS_TO_PERFORM_CHECKS_FOLLOWING_IFC_FILES_MUST_BE_REIMPORTED + Environment.NewLine;
                int pathIndex = 0;
                foreach (string ifcFilePath in notAvailableToCheckIfcFilePaths)
                {
                    pathsText = pathsText + "-" + ifcFilePath;
                    // The newline goes between paths only, so the last path ends the message with
                    // no trailing line break.
                    if (pathIndex != notAvailableToCheckIfcFilePaths.Count - 1)
                    {
                        pathsText += Environment.NewLine;
                    }

                    pathIndex++;
                }

                System.UIntPtr uIntPtr = System.UIntPtr.Zero;
                // The link opens the IFC annotation manager in FromMo mode. The link object is
                // created first so it can be passed to CreateMessage as both the reactor and the
                // dialog.
                Pelvira.ApplicationServices.IMcNotificatorSysLinkWindow mcNotificatorSysLinkWindow = Pelvira.AplicationServices.McNotificator.CreateSysLink($"<a>{DalmeDex.Properties.Resources.IDS_IMPORT}</a>", delegate
                {
                    ((IfcAnnotationManagerWindow)new IfcAnnotationManagerWindow().Initialize(IfcAnnotationManagerPanelMode.FromMo)).Focus();
                    uIntPtr = System.UIntPtr.Zero;
                });
                uIntPtr = Pelvira.AplicationServices.McNotificator.CreateMessage(typesText + Environment.NewLine + pathsText, Pelvira.AplicationServices.NotificationEnumMgd.WarningTTL, System.UIntPtr.Zero, (Pelvira.AplicationServices.McNotifyReactor)mcNotificatorSysLinkWindow, (Pelvira.DataServices.IMgdBaseDialog)mcNotificatorSysLinkWindow);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Decides whether a non-IFC object can be checked and whether it is flat. Curve geometry is
    /// checkable and flat. An object with 3D models is checkable and not flat. A cached custom
    /// object is checkable and flat only if every cached item is a curve. An object whose SysFlags
    /// equals zero is checkable and not flat. isFlat stays null for a null object or when no branch
    /// sets it.
    /// </summary>
    private bool IsCheckableNotIfcObject(McObject mcObject, out bool? isFlat)
    {
        bool result = false;
        isFlat = null;
        if (mcObject != null)
        {
            System.IntPtr[] ptrs3DModels = null;
            McCustomBase mcCustomBase = mcObject.ID.GetObjectOfType<McCustomBase>();
            if (mcObject is DbGeometry)
            {
                DbGeometry dbGeometry = (DbGeometry)mcObject;
                if (dbGeometry != null && dbGeometry.Geometry != null)
                {
                    // Geometry that is not a curve is still marked flat but returns false. Null
                    // geometry leaves isFlat as null.
                    result = dbGeometry.Geometry.AsCurve() != null;
                    isFlat = true;
                }
            }
            else if (Mc3D.Service.Get3dModelsFromSolid(mcObject.ID, ref ptrs3DModels))
            {
                if (ptrs3DModels != null && ptrs3DModels.Any())
                {
                    // Only the existence of models matters here, so any pointers are released at
                    // once. A successful call with no pointers still counts as checkable.
                    Mc3D.Service.Release3dModels(ptrs3DModels);
                }

                result = true;
                isFlat = false;
            }
            else if (mcCustomBase != null && mcCustomBase.GeometryCache != null && mcCustomBase.GeometryCache.Any())
            {
                result = true;
                isFlat = true;
                foreach (EntityGeometry item in mcCustomBase.GeometryCache)
                {
                    // One non-curve cache item makes the whole object not checkable, and isFlat
                    // false.
                    if (item.AsCurve() == null)
                    {
                        result = false;
                        isFlat = false;
                        break;
                    }
                }
            }
            else
            {
                try
                {
                    // The flags are read through reflection, so objects without a SysFlags
                    // property fall through as not checkable. Reflection errors are logged.
                    PropertyInfo property = mcObject.GetType().GetProperty("SysFlags");
                    if (property != null)
                    {
                        object value = property.GetValue(mcObject);
                        if (value is McEntity.SysFlag && (McEntity.SysFlag)value == 0)
                        {
                            result = true;
                            isFlat = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Creates each plug value once and keeps it in its field. A creator that returns null is
    /// retried on the next call. An exception is logged and leaves that field and the later ones
    /// unset.
    /// </summary>
    private void CreatePlugs()
    {
        try
        {
            if (m_wireFramePlugByteArray == null)
            {
                m_wireFramePlugByteArray = CreateWireFramePlugByteArray();
            }

            if (m_polyline3dStringsPlug == null)
            {
                m_polyline3dStringsPlug = CreatePolyline3dStringsPlug();
            }

            if (m_solidPlugByteArray == null)
            {
                m_solidPlugByteArray = CreateSolidPlugByteArray();
            }
        }
        catch (Exception ex)
        {
            McContext.DebugOutputMessage(ex);
        }
    }

    /// <summary>
    /// Text filter predicate. An item passes when the current filter text is non-empty, the item
    /// passes the class flags, and its lowered text contains the lowered filter. For example,
    /// typing "Wall" matches an item whose text contains "wall". Objects that are not
    /// FilteringCollectionItem are hidden.
    /// </summary>
    private bool LcvFilterTypeNameOrPropertyNameOrPropertyValueByText(object obj)
    {
        bool result = false;
        if (!string.IsNullOrEmpty(m_currentFilterTextLower) && obj is FilteringCollectionItem)
        {
            FilteringCollectionItem filteringCollectionItem = (FilteringCollectionItem)obj;
            result = FilterConditionCheckFlags(filteringCollectionItem) && filteringCollectionItem.TextLower != null && filteringCollectionItem.TextLower.Contains(m_currentFilterTextLower);
        }

        return result;
    }

    /// <summary>
    /// Class filter predicate. Only the condition flags decide, and the typed text is ignored.
    /// </summary>
    private bool LcvFilterTypeNameOrPropertyNameOrPropertyValueByClasses(object obj)
    {
        bool result = false;
        if (obj is FilteringCollectionItem)
        {
            FilteringCollectionItem item = (FilteringCollectionItem)obj;
            result = FilterConditionCheckFlags(item);
        }

        return result;
    }
}
