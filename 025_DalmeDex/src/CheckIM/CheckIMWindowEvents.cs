/*
 * Event handlers for the CheckIM window. They export rules to JSON, open the report panel and
 * help, and swap the left and right sides of a rule. They also fill a rule side from objects
 * picked in the model, add and remove filters, copy and paste rules through the clipboard, and
 * tune combobox behaviour. Most handlers find their rule through the sending control's
 * DataContext, which is the JsRuleQuery bound in the tree template. Model-dependent work reads the
 * shared ActiveDocRep. Handlers that change a rule's contents call
 * Initializer.SetDocumentChangedByCheckIMPanels so the document registers the change. Two window
 * fields carry state between handlers: m_isDropDownOpen tracks an open dropdown, and
 * m_isTextBoxParameterNameTextChangedByComboBox marks text edits made by a combobox.
 */
using IfcKernel;
using Microsoft.Win32;
using Pelvira;
using Pelvira.CheckIM;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Newtonsoft.Json;
using DalmeDex.CheckIM.FilterClasses;
using DalmeDex.CheckIM.FilterClasses.FilterValueClasses;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.IFC;
using DalmeDex.IFC.IfcStructureClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace DalmeDex.CheckIM
{
    using Math = System.Math;
    using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
    public partial class CheckIMWindow
    {
        #region Общие кнопки CheckIM

        /// <summary>
        /// Обработчик события нажатия кнопки "Экспорт правил"
        /// </summary>
        private void ButtonRulesExport_Click(object sender, RoutedEventArgs e)
        {
            // формируем путь для сохранения файла json
            var saveFileDialog = new SaveFileDialog
            {
                Title = "Экспорт правил",
                Filter = string.Format("JSON (*{0})|*{0}", ".json")
            };
            // ShowDialog returns a nullable bool; an explicit false means the user cancelled, so
            // no file is written.
            if (saveFileDialog.ShowDialog() == false)
            {
                // Leaves without touching any rules when the dialog is cancelled.
                return;
            }
            // Writing is delegated to WriteRulesToFile with the chosen path; the dialog filter
            // offers only *.json files.
            WriteRulesToFile(saveFileDialog.FileName);
        }

        /// <summary>
        /// Обработчик нажатия кнопки "Отчет"
        /// </summary>
        private void ButtonReport_Click(object sender, RoutedEventArgs e)
        {
            // The report tab is shown through ActivateReportPanel; no data is passed from the
            // button.
            ActivateReportPanel();
        }

        /// <summary>
        /// Обработчик нажатия кнопки "Help"
        /// </summary>
        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help topic identified by the key "BIM_HELP_CHECK_IM" through the platform
            // context.
            Pelvira.AplicationServices.McContext.CallHelp("BIM_HELP_CHECK_IM");
        }

        /// <summary>
        /// Обработчик нажатия кнопки "Экспорт в Excel" во вкладке "Отчеты"
        /// </summary>
        private void ButtonReportsExport_Click(object sender, RoutedEventArgs e)
        {
            // Excel export is handled by the shared panel data object, which receives the original
            // sender and event arguments unchanged.
            Initializer.CheckIMSharedPanelsData.ButtonReportsExport_Click(sender, e);
        }

        #endregion

        /// <summary>
        /// Метод-обработчик события нажатия кнопки "Поменять местами"
        /// </summary>
        private void ButtonExchange_Click(object sender, RoutedEventArgs e)
        {
            // The button sits in the rule's tree item template, so its DataContext is the rule
            // whose sides are swapped.
            if (sender is Button button)
            {
                if (button.DataContext is JsRuleQuery selectedRule)
                {
                    // Snapshot of the left dictionary taken before the left side is cleared;
                    // without it the right side would be refilled from an already emptied
                    // dictionary. The HashSet values are the same instances, so the sets move
                    // between sides rather than being duplicated.
                    Dictionary<string, HashSet<IfcIdSet>> ifcObjectIdsLeft = new Dictionary<string,
                        HashSet<IfcIdSet>>(selectedRule.IfcObjectIdsLeft);
                    // Left and right dictionaries are cleared and refilled in place rather than
                    // replaced, so any binding or reference to these dictionary objects stays
                    // valid.
                    selectedRule.IfcObjectIdsLeft.Clear();
                    foreach (KeyValuePair<string, HashSet<IfcIdSet>> pair in selectedRule.IfcObjectIdsRight)
                    {
                        selectedRule.IfcObjectIdsLeft.Add(pair.Key, pair.Value);
                    }
                    selectedRule.IfcObjectIdsRight.Clear();
                    foreach (KeyValuePair<string, HashSet<IfcIdSet>> pair in ifcObjectIdsLeft)
                    {
                        selectedRule.IfcObjectIdsRight.Add(pair.Key, pair.Value);
                    }
                    // Same snapshot, clear and refill pattern for the ids of non-IFC objects on
                    // each side.
                    HashSet<long> notIfcObjectIdsLeft = new HashSet<long>(selectedRule.NotIfcObjectIdsLeft);
                    selectedRule.NotIfcObjectIdsLeft.Clear();
                    foreach (long id in selectedRule.NotIfcObjectIdsRight)
                    {
                        selectedRule.NotIfcObjectIdsLeft.Add(id);
                    }
                    selectedRule.NotIfcObjectIdsRight.Clear();
                    foreach (long id in notIfcObjectIdsLeft)
                    {
                        selectedRule.NotIfcObjectIdsRight.Add(id);
                    }
                    // After the id sets are swapped, both select-from-model buttons in the rule's
                    // header template are refreshed so their counts match the new sides.
                    DependencyObject visualParent = Utils.GetVisualParentOfType(button, typeof(TreeViewItem));
                    if (visualParent is TreeViewItem tvItem && tvItem != null)
                    {
                        // The header content is found through the TreeViewItem template part
                        // "PART_Header", and the buttons are then looked up inside that
                        // presenter's ContentTemplate.
                        object contentPresenter = ((Control)tvItem).Template.FindName("PART_Header", tvItem);
                        if (contentPresenter is ContentPresenter cp && cp.ContentTemplate != null)
                        {
                            // Two passes: i = 0 builds "buttonSelectFromModelLeft" and refreshes
                            // it as the left side; i = 1 builds "buttonSelectFromModelRight" for
                            // the right side.
                            for (int i = 0; i < 2; i ++)
                            {
                                bool isLeft = i == 0;
                                string direction = isLeft ? "Left" : "Right";
                                object btnButtonSelectFromModelSide = cp.ContentTemplate.FindName("buttonSelectFromModel"
                                    + direction, cp);
                                if (btnButtonSelectFromModelSide is Button btn)
                                {
                                    ShowObjectsCountInButton(btn, isLeft);
                                }
                            }
                        }
                    }
                    // Scalar side settings are swapped pairwise through a temporary: input-set
                    // guid, select mode, which, input set and the three check flags.
                    string inputSetCheckGuidLeft = selectedRule.InputSetCheckGuidLeft;
                    selectedRule.InputSetCheckGuidLeft = selectedRule.InputSetCheckGuidRight;
                    selectedRule.InputSetCheckGuidRight = inputSetCheckGuidLeft;
                    string selectLeft = selectedRule.SelectLeft;
                    selectedRule.SelectLeft = selectedRule.SelectRight;
                    selectedRule.SelectRight = selectLeft;
                    string whichLeft = selectedRule.WhichLeft;
                    selectedRule.WhichLeft = selectedRule.WhichRight;
                    selectedRule.WhichRight = whichLeft;
                    string inputSetLeft = selectedRule.InputSetLeft;
                    selectedRule.InputSetLeft = selectedRule.InputSetRight;
                    selectedRule.InputSetRight = inputSetLeft;
                    bool isCheckIfcObjectsLeft = selectedRule.IsCheckIfcObjectsLeft;
                    selectedRule.IsCheckIfcObjectsLeft = selectedRule.IsCheckIfcObjectsRight;
                    selectedRule.IsCheckIfcObjectsRight = isCheckIfcObjectsLeft;
                    bool isCheckFlatGeometryLeft = selectedRule.IsCheckFlatGeometryLeft;
                    selectedRule.IsCheckFlatGeometryLeft = selectedRule.IsCheckFlatGeometryRight;
                    selectedRule.IsCheckFlatGeometryRight = isCheckFlatGeometryLeft;
                    bool isCheckOtherObjectsLeft = selectedRule.IsCheckOtherObjectsLeft;
                    selectedRule.IsCheckOtherObjectsLeft = selectedRule.IsCheckOtherObjectsRight;
                    selectedRule.IsCheckOtherObjectsRight = isCheckOtherObjectsLeft;
                    // Object type rows are copied into a temporary collection, then both bound
                    // collections are cleared and refilled, so the DataGrids stay bound to the
                    // same collection instances.
                    ObservableCollection<FilterObjectType> objectTypesCollectionLeft =
                        new ObservableCollection<FilterObjectType>(selectedRule.ObjectTypesCollectionLeft);
                    selectedRule.ObjectTypesCollectionLeft.Clear();
                    foreach (FilterObjectType item in selectedRule.ObjectTypesCollectionRight)
                    {
                        selectedRule.ObjectTypesCollectionLeft.Add(item);
                    }
                    selectedRule.ObjectTypesCollectionRight.Clear();
                    foreach (FilterObjectType item in objectTypesCollectionLeft)
                    {
                        selectedRule.ObjectTypesCollectionRight.Add(item);
                    }
                    // A temporary FilterSet holds the left filters while the filter lists are
                    // exchanged. Both FilterSet objects of the rule stay in place; only their
                    // Filters contents trade sides.
                    FilterSet filterSetLeft = new FilterSet();
                    foreach (Filter item in selectedRule.FilterSetLeft.Filters)
                    {
                        filterSetLeft.Filters.Add(item);
                    }
                    selectedRule.FilterSetLeft.Filters.Clear();
                    foreach (Filter item in selectedRule.FilterSetRight.Filters)
                    {
                        selectedRule.FilterSetLeft.Filters.Add(item);
                    }
                    selectedRule.FilterSetRight.Filters.Clear();
                    foreach (Filter item in filterSetLeft.Filters)
                    {
                        selectedRule.FilterSetRight.Filters.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Метод-обработчик события загрузки кнопки с идентификатором "buttonSelectFromModelLeft"
        /// </summary>
        private void ButtonSelectFromModelLeft_Loaded(object sender, RoutedEventArgs e)
        {
            // When the left button loads, it shows the current count of the left side's objects.
            if (sender is Button button)
            {
                ShowObjectsCountInButton(button, true);
            }
        }

        /// <summary>
        /// Метод-обработчик события загрузки кнопки с идентификатором "buttonSelectFromModelRight"
        /// </summary>
        private void ButtonSelectFromModelRight_Loaded(object sender, RoutedEventArgs e)
        {
            // Same as the left button, but the count shown is for the right side.
            if (sender is Button button)
            {
                ShowObjectsCountInButton(button, false);
            }
        }

        /// <summary>
        /// Метод-обработчик события нажатия кнопки с идентификатором "buttonSelectFromModelLeft" или
        /// "buttonSelectFromModelRight"
        /// </summary>
        /// <param name="isLeft">"isLeft" is true if the button"s name is "buttonSelectFromModelLeft" and false
        /// otherwise</param>
        private void ButtonSelectFromModel_Click(object sender, RoutedEventArgs e, bool isLeft)
        {
            // Requires an active document, a document representation and a Button sender;
            // otherwise the click does nothing.
            if (McDocument.ActiveDocument != null && ActiveDocRep != null && sender is Button button)
            {
                if (button.DataContext is JsRuleQuery selectedRule)
                {
                    // The previous model selection for this side is cleared first, so each click
                    // replaces the side's contents instead of adding to them.
                    ClearSelectFromModel(selectedRule, isLeft);
                    List<IfcNodeRep> ifcNodeReps = new List<IfcNodeRep>();
                    // Computed once for the rule and passed to every AddNotIfcObjectToRule call in
                    // the loop below.
                    bool isNeedToAddOtherObjectsCenterLines = IsNeedToAddOtherObjectsCenterLines(selectedRule);
                    // Prompts the user to pick objects in the model with an empty prompt string; a
                    // null result skips straight to the count refresh.
                    McObjectId[] selectedIds = McObjectManager.SelectObjects(string.Empty);
                    if (selectedIds != null)
                    {
                        foreach (McObjectId id in selectedIds)
                        {
                            // Picked objects that map to an IFC node are collected for the second
                            // pass. Any other object is recorded on the rule at once as a non-IFC
                            // object.
                            if (ActiveDocRep.McObjectIdWithIfcNodeReps.ContainsKey(id))
                            {
                                ifcNodeReps.Add(ActiveDocRep.McObjectIdWithIfcNodeReps[id]);
                            }
                            else
                            {
                                AddNotIfcObjectToRule(id, selectedRule, isLeft, isNeedToAddOtherObjectsCenterLines, true);
                            }
                        }
                    }
                    foreach (IfcNodeRep ifcNodeRep in ifcNodeReps)
                    {
                        // Project nodes are skipped and never added to the rule.
                        if (ifcNodeRep.IsProjectNode)
                        {
                            continue;
                        }
                        int ifcFileRepKey = ifcNodeRep.IfcFileRepKey;
                        // A node is added only if its file key resolves to a file representation
                        // with a non-null path, because ids are grouped under that path.
                        if (ActiveDocRep.IfcFileReps.ContainsKey(ifcFileRepKey))
                        {
                            IfcFileRep ifcFileRep = ActiveDocRep.IfcFileReps[ifcFileRepKey];
                            if (ifcFileRep != null)
                            {
                                string filePath = ifcFileRep.FilePath;
                                if (filePath != null)
                                {
                                    // The node's property 12 is read as the global id. Only global
                                    // ids with an entry in GlobalIdsWithIfcIds can be turned into
                                    // an IfcIdSet.
                                    string globalId = ifcNodeRep.GetIfcNodeRepPropertyValue(12);
                                    if (!string.IsNullOrWhiteSpace(globalId)
                                        && ActiveDocRep.GlobalIdsWithIfcIds.ContainsKey(globalId))
                                    {
                                        // Ids are grouped per IFC file path on the chosen side.
                                        // For example, two picked walls from the same file end up
                                        // under one path key with two IfcIdSet entries.
                                        Dictionary<string, HashSet<IfcIdSet>> ifcObjectIds = isLeft ?
                                            selectedRule.IfcObjectIdsLeft : selectedRule.IfcObjectIdsRight;
                                        int ifcId = ActiveDocRep.GlobalIdsWithIfcIds[globalId];
                                        IfcIdSet ifcIdSet = new IfcIdSet(globalId, ifcId);
                                        if (ifcObjectIds.ContainsKey(filePath))
                                        {
                                            ifcObjectIds[filePath].Add(ifcIdSet);
                                        }
                                        else
                                        {
                                            // The first object from a file creates that file's
                                            // set.
                                            ifcObjectIds.Add(filePath, new HashSet<IfcIdSet> { ifcIdSet });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The button text is refreshed with the new count, and the document is flagged
                    // as changed by the CheckIM panels.
                    ShowObjectsCountInButton(button, isLeft);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }
        /// <summary>
        /// Метод-обработчик события нажатия кнопки с идентификатором buttonSelectFromModelLeft
        /// </summary>
        private void ButtonSelectFromModelLeft_Click(object sender, RoutedEventArgs e)
        {
            // Thin wrapper that passes isLeft = true to the shared selection handler.
            ButtonSelectFromModel_Click(sender, e, true);
        }

        /// <summary>
        /// Метод-обработчик события нажатия кнопки с идентификатором buttonSelectFromModelRight
        /// </summary>
        private void ButtonSelectFromModelRight_Click(object sender, RoutedEventArgs e)
        {
            // Thin wrapper that passes isLeft = false to the shared selection handler.
            ButtonSelectFromModel_Click(sender, e, false);
        }

        /// <summary>
        /// Метод-обработчик события нажатия кнопки с идентификатором "buttonAddObjectFilter"
        /// </summary>
        private void ButtonAddObjectFilter_Click(object sender, RoutedEventArgs e)
        {
            // Walks up a fixed parent chain from the button: StackPanel, then Grid, then
            // StackPanel. The filter ListView is the first ListView among that outer panel's
            // children, and if the layout differs, nothing is added.
            if (sender is Button button)
            {
                if (button.Parent is StackPanel sp)
                {
                    if (sp.Parent is Grid grid)
                    {
                        if (grid.Parent is StackPanel stackPanel)
                        {
                            IEnumerable<ListView> listViews = stackPanel.Children.OfType<ListView>();
                            if (listViews.Any())
                            {
                                // The ListView's ItemsSource must be an
                                // ObservableCollection<Filter>; this direct cast throws otherwise.
                                ObservableCollection<Filter> filters = (ObservableCollection<Filter>)listViews.First().ItemsSource;
                                Filter filter = new Filter();
                                // An empty Filter is appended, and the bound list shows it as a
                                // new row.
                                filters.Add(filter);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Метод-обработчик события нажатия кнопки с идентификатором "buttonDeleteObjectFilter"
        /// </summary>
        private void ButtonDeleteObjectFilter_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same parent chain as the add button to reach the filter ListView.
            if (sender is Button button)
            {
                if (button.Parent is StackPanel sp)
                {
                    if (sp.Parent is Grid grid)
                    {
                        if (grid.Parent is StackPanel stackPanel)
                        {
                            IEnumerable<ListView> listViews = stackPanel.Children.OfType<ListView>();
                            if (listViews.Any())
                            {
                                ListView listView = listViews.First();
                                if (listView.ItemsSource is ObservableCollection<Filter> filters)
                                {
                                    // Selected items are walked from the end, because removing a
                                    // filter from the source also drops it from SelectedItems; a
                                    // forward loop would skip entries.
                                    for (int i = listView.SelectedItems.Count - 1; i >= 0; i--)
                                    {
                                        if (listView.SelectedItems[i] is Filter filter)
                                        {
                                            // The position to remove is taken from the item's
                                            // generated container. Items without a container, for
                                            // example virtualized rows, return null and are left
                                            // in place.
                                            DependencyObject dpoFilter =
                                                listView.ItemContainerGenerator.ContainerFromItem(filter);
                                            if (dpoFilter != null)
                                            {
                                                int indexFilter =
                                                    listView.ItemContainerGenerator.IndexFromContainer(dpoFilter);
                                                // Index bounds check before RemoveAt, so a stale
                                                // container index cannot remove a wrong or missing
                                                // element.
                                                if (indexFilter > -1 && filters.Count > indexFilter)
                                                {
                                                    filters.RemoveAt(indexFilter);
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

        /// <summary>
        /// Метод-обработчик события нажатия клавиш на клавиатуре внутри панели
        /// </summary>
        private void CheckIMWindow_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape clears the tree selection.
                    ResetTreeViewSelection();
                    break;

                case Key.F2:
                    // F2 starts renaming through BeginFolderRename.
                    BeginFolderRename();
                    break;

                case Key.C:
                    // Modifiers must equal Control exactly, so Ctrl+Shift+C or Ctrl+Alt+C do
                    // nothing.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        // Only a focused tree item whose rule has a parent can be copied; rules
                        // without a parent are not copied.
                        if (Keyboard.FocusedElement is TreeViewItem tvItem && tvItem.DataContext is JsRuleQuery rule
                            && rule.Parent != null)
                        {
                            // A copy is made so that resetting it and clearing its children leave
                            // the rule in the tree untouched.
                            object ruleObject = Utils.CreateObjectCopy(tvItem.DataContext);
                            if (ruleObject is JsRuleQuery ruleCopy)
                            {
                                // сбрасываем свойства копии правила и удаляем её дочерние элементы
                                // перед помещением в буфер обмена
                                ResetRule(ruleCopy);
                                if (ruleCopy.Children != null)
                                {
                                    ruleCopy.Children.Clear();
                                }
                                // The copy is serialized as indented JSON and placed on the
                                // clipboard as plain text, which the Ctrl+V branch reads back.
                                string serializedRule = JsonConvert.SerializeObject(ruleCopy, Formatting.Indented);
                                Clipboard.SetText(serializedRule);
                            }
                        }
                    }
                    break;

                case Key.V:
                    // Paste needs a focused rule item and a loaded rule list in the active
                    // document representation.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        if (Keyboard.FocusedElement is TreeViewItem selectedRuleTVItem && selectedRuleTVItem.DataContext
                            is JsRuleQuery selectedRule && ActiveDocRep != null
                            && ActiveDocRep.CheckIMRules != null)
                        {
                            // Clipboard.GetText returns an empty string rather than null when
                            // there is no text; that deserializes to null, so nothing is pasted.
                            string? serializedRule = Clipboard.GetText();
                            if (serializedRule != null)
                            {
                                JsRuleQuery? rule = null;
                                // Text that is not a valid rule JSON throws during
                                // deserialization. The exception is swallowed, so rule stays null
                                // and the paste is ignored.
                                try
                                {
                                    rule = JsonConvert.DeserializeObject<JsRuleQuery>(serializedRule);
                                }
                                catch
                                {

                                }
                                if (rule != null)
                                {
                                    // The pasted rule gets a fresh Guid so it does not share its
                                    // identity with the rule it was copied from.
                                    rule.Guid = Guid.NewGuid().ToString();
                                    // The rule is inserted relative to the focused rule, which is
                                    // then expanded, and the new rule is selected. A non-folder
                                    // rule opens in edit mode.
                                    InsertRuleOrFolder(rule, selectedRule);
                                    selectedRule.IsExpanded = true;
                                    rule.IsSelected = true;
                                    if (!rule.IsFolder)
                                    {
                                        rule.IsRuleEditMode = true;
                                    }
                                    // Numbering is recomputed over the whole rule tree, because
                                    // the insertion shifts the positions of the following rules.
                                    UpdateRulesNumbering(ActiveDocRep.CheckIMRules);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Метод-обработчик события загрузки комбобокса с элементами управления "Левая сторона", "Правая сторона"
        /// и "Наличие во всех файлах"
        /// </summary>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // Open and close handlers are attached when the combobox loads, so they apply only
                // to comboboxes that use this Loaded handler.
                comboBox.DropDownOpened += ComboBox_DropDownOpened;
                comboBox.DropDownClosed += ComboBox_DropDownClosed;
            }
        }

        /// <summary>
        /// Метод-обработчик события открытия комбобокса с элементами управления "Левая сторона", "Правая сторона" и
        /// "Наличие во всех файлах"
        /// </summary>
        private void ComboBox_DropDownOpened(object? sender, EventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // Shared flag set while a dropdown is open; the close handler resets it.
                m_isDropDownOpen = true;
                // The height adjustment is queued on the combobox dispatcher at Send priority
                // instead of running inside the open event, so it measures the first item
                // container after the open event has returned.
                comboBox.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (comboBox.ItemContainerGenerator != null)
                    {
                        DependencyObject dpoFirstItem = comboBox.ItemContainerGenerator.ContainerFromIndex(0);
                        if (dpoFirstItem is UIElement uiElementFirstItem)
                        {
                            double elementHeight = uiElementFirstItem.RenderSize.Height;
                            // A zero height, for example when the first item is not yet rendered,
                            // leaves MaxDropDownHeight unchanged and avoids dividing by zero.
                            if (elementHeight > 0)
                            {
                                // Rounds up to a whole number of rows. For example,
                                // MaxDropDownHeight 200 with rows of 22 gives Ceiling(9.09) = 10,
                                // so the height becomes 220; on later opens 220 / 22 = 10, and the
                                // value stays stable.
                                int roundedQuantity = (int)Math.Ceiling(comboBox.MaxDropDownHeight / elementHeight);
                                // Округляем высоту списка до целого числа строк
                                comboBox.MaxDropDownHeight = elementHeight * roundedQuantity;
                            }
                        }
                    }
                }), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Метод-обработчик события закрытия комбобокса с элементами управления "Левая сторона", "Правая сторона" и
        /// "Наличие во всех файлах"
        /// </summary>
        private void ComboBox_DropDownClosed(object? sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                // Clears the shared open flag for any combobox sender.
                m_isDropDownOpen = false;
            }
        }

        /// <summary>
        /// Метод-обработчик события прокрутки колёсика мыши над комбобоксом с элементами управления
        /// "Левая сторона", "Правая сторона" и "Наличие во всех файлах"
        /// </summary>
        private void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // With the dropdown closed, the wheel is not allowed to change the selection; the
                // event is marked handled and sent to the parent, so the surrounding view scrolls
                // instead.
                if (!comboBox.IsDropDownOpen)
                {
                    e.Handled = true;
                    ForwardMouseWheelEventToParentUIElement(comboBox, comboBox.Parent, e);
                }
            }
        }

        /// <summary>
        /// Метод-обработчик события загрузки комбобокса с наименованием типов объекта
        /// </summary>
        private void ComboBoxTypeName_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // The dropdown handler is a closure over this combobox and runs on every open.
                comboBox.DropDownOpened += (sen, ev) =>
                {
                    // On the first open the item source is built from the document's union of type
                    // names. On later opens only the existing view's filter is reset. In both
                    // cases the list is then narrowed by classes.
                    if (comboBox.ItemsSource == null && ActiveDocRep.TypeNamesUnion != null)
                    {
                        SetListCollectionViewAsComboBoxSource(ActiveDocRep.TypeNamesUnion, comboBox);
                    }
                    else
                    {
                        ResetComboBoxListCollectionViewFilter(comboBox);
                    }
                    FilterTypeNameOrPropertyNameByClasses(comboBox);
                };
            }
        }

        /// <summary>
        /// Метод-обработчик события выбора наименования типа в комбобоксе
        /// </summary>
        private void ComboBoxTypeName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (e.AddedItems.Count > 0)
                {
                    // Only the first added item is used.
                    object selectedItem = e.AddedItems[0];
                    if (selectedItem is FilteringCollectionItem fci)
                    {
                        string? typeName = fci.Text;
                        // Blank type names are ignored, and the selection is then left as it is.
                        if (!string.IsNullOrWhiteSpace(typeName))
                        {
                            DependencyObject? dpoRule =
                                Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(JsRuleQuery));
                            if (dpoRule is FrameworkElement rule && rule.DataContext is JsRuleQuery jsRuleQuery)
                            {
                                // The edited row comes from the combobox's BindingGroup owner. Its
                                // DataGrid is compared by reference with the left collection; any
                                // other grid is treated as the right side.
                                if (comboBox.BindingGroup.Owner is DataGridRow row)
                                {
                                    DependencyObject? dpo = Utils.GetVisualParentOfType(row, typeof(DataGrid));
                                    if (dpo is DataGrid dataGrid)
                                    {
                                        ObservableCollection<FilterObjectType> filterObjectTypeCollection =
                                            dataGrid.ItemsSource == jsRuleQuery.ObjectTypesCollectionLeft ?
                                            jsRuleQuery.ObjectTypesCollectionLeft :
                                            jsRuleQuery.ObjectTypesCollectionRight;
                                        int index = row.GetIndex();
                                        // A row index at or past the collection's end is the
                                        // new-item row, so a new FilterObjectType is appended. For
                                        // example, with 3 items, row index 3 adds a fourth.
                                        if (filterObjectTypeCollection.Count <= index)
                                        {
                                            filterObjectTypeCollection.Add(
                                                new FilterObjectType
                                                {
                                                    TypeName = typeName,
                                                });
                                        }
                                        else
                                        {
                                            // The flag is set before the text changes so the text
                                            // box's change handler can tell that the edit came
                                            // from this combobox.
                                            m_isTextBoxParameterNameTextChangedByComboBox = true;
                                            // When a matching text box exists, the name is written
                                            // through it; otherwise the model item is updated
                                            // directly.
                                            TextBox? currentTextBox = GetCorrespondingTextBox(comboBox);
                                            if (currentTextBox == null)
                                            {
                                                filterObjectTypeCollection[index].TypeName = typeName;
                                            }
                                            else
                                            {
                                                currentTextBox.Text = typeName;
                                            }
                                        }
                                    }
                                }
                            }
                            // The selection is reset to null so the combobox shows no selection
                            // and choosing the same type again raises SelectionChanged.
                            comboBox.SelectedItem = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Метод-обработчик события загрузки комбобокса с выбором класса
        /// </summary>
        private void ComboBoxCheckType_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (comboBox.DataContext is JsRuleQuery jsRuleQuery)
                {
                    // On load, the combobox shows the template that matches the rule's SysName,
                    // and the tooltip is set from the template description or an empty string.
                    string sysName = jsRuleQuery.SysName;
                    if (!string.IsNullOrWhiteSpace(sysName))
                    {
                        if (CheckingRulesTemplateMapping.ContainsKey(sysName))
                        {
                            // Setting SelectedItem here raises SelectionChanged; that handler
                            // returns early because the SysName already matches.
                            comboBox.SelectedItem = CheckingRulesTemplateMapping[sysName];
                            comboBox.ToolTip = ((JsRuleQueryTemplate)comboBox.SelectedItem).Description ?? string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Метод-обработчик события выбора элемента в комбобоксе с выбором класса
        /// </summary>
        private void ComboBoxCheckType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is changed without a document representation and BIM access.
            if (ActiveDocRep == null || Pelvira.BimAccess.McDynamicBimAccess.GetAccess() == null)
            {
                return;
            }
            if (sender is ComboBox comboBox)
            {
                if (comboBox.SelectedItem is JsRuleQueryTemplate jsRuleQueryTemplate)
                {
                    if (comboBox.DataContext is JsRuleQuery jsRuleQuery)
                    {
                        // Choosing the template the rule already uses, including the selection
                        // made on load, does nothing, so the rule is not reconfigured and the
                        // document is not flagged as changed.
                        if (jsRuleQuery.SysName == jsRuleQueryTemplate.SysName)
                        {
                            return;
                        }
                        // The rule is reconfigured from the chosen template before the side
                        // defaults below are applied.
                        ConfigureRule(jsRuleQuery, jsRuleQueryTemplate);
                        // An empty RemovedItems means there was no previous template. For a rule
                        // whose parent is a rule rather than a folder, both sides then take input
                        // set "Check" with the input-set guid "Parent".
                        if (e != null && e.RemovedItems != null && e.RemovedItems.Count == 0
                            && jsRuleQuery.Parent != null && !jsRuleQuery.Parent.IsFolder)
                        {
                            jsRuleQuery.InputSetLeft = "Check";
                            jsRuleQuery.InputSetCheckGuidLeft = "Parent";
                            jsRuleQuery.InputSetRight = "Check";
                            jsRuleQuery.InputSetCheckGuidRight = "Parent";
                        }
                        comboBox.ToolTip = jsRuleQueryTemplate.Description ?? string.Empty;
                        // After reconfiguration, the paths of IFC files unavailable for this rule
                        // are refreshed, availability is evaluated for this one rule, and the
                        // document is flagged as changed.
                        UpdateNotAvailableToCheckIfcFilePaths(jsRuleQuery);
                        IsChecksAvailable(new List<JsRuleQuery>() { jsRuleQuery });
                        Initializer.SetDocumentChangedByCheckIMPanels();
                    }
                }
            }
        }

        /// <summary>
        /// Метод-обработчик события выбора сторон объектов в комбобоксе с выбором сторон объектов
        /// </summary>
        private void ComboBoxInputSetLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards to the shared input-set handler with isLeft = true.
            ComboBoxInputSetSelectionChanged(sender, e, true);
        }

        /// <summary>
        /// Метод-обработчик события выбора сторон объектов в комбобоксе с выбором сторон объектов
        /// </summary>
        private void ComboBoxInputSetRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards to the shared input-set handler with isLeft = false.
            ComboBoxInputSetSelectionChanged(sender, e, false);
        }

        /// <summary>
        /// Метод-обработчик события открытия комбобокса с элементами управления "Левая сторона", "Правая сторона"
        /// </summary>
        private void ComboBoxRulesLeft_DropDownOpened(object sender, EventArgs e)
        {
            // Refreshes the rules list of the combobox before it opens, always passing true as the
            // side flag.
            UpdateComboBoxRulesItemsSource(sender, true);
        }
    }
}
