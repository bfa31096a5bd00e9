/*
 * Wires the combo boxes, check boxes and data grids of the rule editor to the rule and filter
 * objects they show. On load, parameter and filter-condition combo boxes pick their item source
 * from the parameter's ListData key or from the name of the enclosing DataGridCell. They also
 * attach DropDownOpened handlers that build property-name or property-value lists on first open
 * and re-filter them on later opens. Selection handlers turn the picked item into a string and
 * write it into JsRuleQueryParameter.Value or a FilterCondition row, raising
 * m_isTextBoxParameterNameTextChangedByComboBox around that write. Enabling a rule gathers it and
 * its disabled descendants into the shared m_checkedRules list and checks them in one dispatcher
 * call once the last of them reports Checked.
 */
using BrilaZa.Shared;
using BrilaZa.Shared.Interfaces;
using DalmeDex.CheckIM.FilterClasses;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.DataProviders;
using DalmeDex.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace DalmeDex.CheckIM
{
    public partial class CheckIMWindow : UserControl
    {
        /// <summary>
        /// Refreshes the right-hand rules list each time the drop-down opens; false follows the
        /// convention of the Left/Right handler pairs further down, where the left side passes
        /// true.
        /// </summary>
        private void ComboBoxRulesRight_DropDownOpened(object sender, EventArgs e)
        {
            UpdateComboBoxRulesItemsSource(sender, false);
        }

        /// <summary>
        /// The close handler is attached from code at load time, so the comparator is written back
        /// once the drop-down closes, not on every intermediate selection change.
        /// </summary>
        private void ComboBoxFilterConditionComparator_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                comboBox.DropDownClosed += ComboBoxFilterConditionComparator_DropDownClosed;
            }
        }

        /// <summary>
        /// Writes the comparator only when the combo box sits inside a DataGrid and is bound to a
        /// FilterCondition. A null SelectedValue leaves the existing Comparator unchanged, and any
        /// other value is stored through ToString.
        /// </summary>
        private void ComboBoxFilterConditionComparator_DropDownClosed(object? sender, EventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                var dependency = Utils.GetVisualParentOfType(comboBox, typeof(DataGrid));
                if (dependency is DataGrid dataGrid)
                {
                    if (comboBox.DataContext is FilterCondition filterCondition)
                    {
                        // Do not downcast to string, because data in combo box should be of proper type, for example int or float, not string
                        if (comboBox.SelectedValue != null)
                        {
                            filterCondition.Comparator = comboBox.SelectedValue.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the JsRuleQuery that owns the parameter by walking up to a VirtualizingStackPanel
        /// whose DataContext is that query. It then chooses items, display and value paths from the
        /// ListData key, but only for parameters whose IsValueFromTextAndList is set. Property-name
        /// and property-value lists are not filled here: two flags record which list is wanted, and
        /// the DropDownOpened handler attached at the end fills it lazily. An unrecognised ListData
        /// key leaves the combo box untouched apart from that handler, which then does nothing.
        /// </summary>
        private void ComboBoxParameter_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox comboBox && ActiveDocRep != null)
            {
                var isShowPropertyNames = false;
                var isShowPropertyValues = false;

                JsRuleQuery? jsRQ = null;

                if (comboBox.DataContext is JsRuleQueryParameter jsRuleQueryParameter)
                {
                    var dependecy = Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(JsRuleQuery));
                    if (dependecy is VirtualizingStackPanel virtualizingStackPanel)
                    {
                        if (virtualizingStackPanel.DataContext is JsRuleQuery jsRuleQuery)
                        {
                            jsRQ = jsRuleQuery;
                            if (jsRuleQueryParameter.IsValueFromTextAndList.HasValue)
                            {
                                if (jsRuleQueryParameter.ListData == "ResultTypes")
                                {
                                    // ResultTypes, NumericComparators, StringComparators and
                                    // SetOperations are key/value maps: the value is displayed,
                                    // and the key is what gets stored in the parameter.
                                    comboBox.ItemsSource = ParameterResultTypes;
                                    comboBox.DisplayMemberPath = "Value";
                                    comboBox.SelectedValuePath = "Key";
                                    comboBox.SelectedValue = jsRuleQueryParameter.Value as string;
                                }
                                else if (jsRuleQueryParameter.ListData == "Axes")
                                {
                                    comboBox.ItemsSource = ParameterAxes;
                                    // Axes is bound without value paths, so the stored string is
                                    // matched directly against the items.
                                    comboBox.SelectedItem = jsRuleQueryParameter.Value as string;
                                }
                                else if (jsRuleQueryParameter.ListData == "NumericComparators")
                                {
                                    comboBox.ItemsSource = ParameterNumericComparators;
                                    comboBox.DisplayMemberPath = "Value";
                                    comboBox.SelectedValuePath = "Key";

                                    if (comboBox.DataContext is JsRuleQueryParameter)
                                    {
                                        // Hides the second double-typed parameter of the query.
                                        // For example, with parameters Comparator, Value (double)
                                        // and Distance (double), the first double only sets the
                                        // flag and Distance is hidden; with a single double
                                        // nothing is hidden.
                                        var isDoubleLabel = false;
                                        foreach (JsRuleQueryParameter jsRQP in jsRuleQuery.Parameters)
                                        {
                                            if (jsRQP.DataType == typeof(double).Name)
                                            {
                                                if (isDoubleLabel)
                                                {
                                                    jsRQP.IsHide = true;
                                                    break;
                                                }
                                                isDoubleLabel = true;
                                            }
                                        }

                                        // The handler is attached before the stored value is
                                        // selected, so the selection below raises it and
                                        // recalculates IsHide from the real comparator, possibly
                                        // showing the parameter hidden just above.
                                        comboBox.SelectionChanged += ComboBoxComparator_SelectionChanged;

                                        // The value is selected only if it is a known key;
                                        // otherwise the combo box stays without a selection and
                                        // the parameter stays hidden.
                                        if (jsRuleQueryParameter.Value != null && ParameterNumericComparators.ContainsKey(jsRuleQueryParameter.Value))
                                        {
                                            comboBox.SelectedValue = jsRuleQueryParameter.Value;
                                        }
                                    }
                                }
                                else if (jsRuleQueryParameter.ListData == "StringComparators")
                                {
                                    comboBox.ItemsSource = ParameterStringComparators;
                                    comboBox.DisplayMemberPath = "Value";
                                    comboBox.SelectedValuePath = "Key";

                                    if ((comboBox.DataContext is JsRuleQueryParameter) && (jsRuleQueryParameter.Value != null && ParameterStringComparators.ContainsKey(jsRuleQueryParameter.Value)))
                                    {
                                        comboBox.SelectedValue = jsRuleQueryParameter.Value;
                                    }
                                }
                                else if (jsRuleQueryParameter.ListData == "SetOperations")
                                {
                                    comboBox.ItemsSource = SetOperations;
                                    comboBox.DisplayMemberPath = "Value";
                                    comboBox.SelectedValuePath = "Key";

                                    if ((comboBox.DataContext is JsRuleQueryParameter) && (jsRuleQueryParameter.Value != null && SetOperations.ContainsKey(jsRuleQueryParameter.Value)))
                                    {
                                        comboBox.SelectedValue = jsRuleQueryParameter.Value;
                                    }
                                }
                                else if (jsRuleQueryParameter.ListData == "PropertyNames")
                                {
                                    isShowPropertyNames = true;

                                    // The combo box is usable only while the union of property
                                    // names has entries, and the subscription keeps that in step
                                    // whenever the collection changes.
                                    comboBox.IsEnabled = ActiveDocRep.PropertyNamesUnion.Any();
                                    ActiveDocRep.PropertyNamesUnion.CollectionChanged += (object sen, NotifyCollectionChangedEventArgs ev) =>
                                    {
                                        comboBox.IsEnabled = ActiveDocRep.PropertyNamesUnion.Any();
                                    };
                                }
                                else if (jsRuleQueryParameter.ListData == "PropertyValues")
                                {
                                    isShowPropertyValues = true;
                                }
                            }
                        }
                    }
                }

                // Runs on every open and uses the flags captured above. For property names, the
                // first open (ItemsSource still null) builds a ListCollectionView over
                // PropertyNamesUnion, while later opens only reset that view's filter. For
                // property values, the list is rebuilt from the first parameter's Value. Both
                // paths then narrow the items by class.
                comboBox.DropDownOpened += (object sen, EventArgs ev) =>
                {
                    if (isShowPropertyNames)
                    {
                        if (comboBox.ItemsSource == null && ActiveDocRep.PropertyNamesUnion != null)
                        {
                            // default item style
                            if (comboBox.ItemContainerStyle == null)
                            {
                                // FindResource throws if the key is missing; the as-cast yields
                                // null when the resource is not a Style, which leaves the default
                                // container style in place.
                                var resource = FindResource(STYLE_COMBOBOX_ITEM_PROPERTY_NAME_OR_PROPERTY_VALUE_WITH_IMAGE_NAME) as Style;
                                comboBox.ItemContainerStyle = resource;
                            }

                            SetListCollectionViewAsComboBoxSource(ActiveDocRep.PropertyNamesUnion, comboBox);
                        }
                        else
                        {
                            ResetComboBoxListCollectionViewFilter(comboBox);
                        }

                        FilterTypeNameOrPropertyNameByClasses(comboBox);
                    }
                    else if (isShowPropertyValues && jsRQ != null && jsRQ.Parameters != null && jsRQ.Parameters.Any())
                    {
                        SetPropertyValuesComboBoxDefaultSource(comboBox, jsRQ.Parameters.First().Value);

                        FilterTypeNameOrPropertyNameByClasses(comboBox);
                    }
                };
            }
        }

        /// <summary>
        /// Branches on the name of the enclosing DataGridCell. The property-name cell gets the
        /// styled, lazily built list of all property names, with its enabled state tied to whether
        /// that list is empty. The value cell rebuilds its list on every open from the Property of
        /// the row's FilterCondition.
        /// </summary>
        private void ComboBoxFilterCondition_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox comboBox && ActiveDocRep != null)
            {
                var dependency = Utils.GetVisualParentOfType(comboBox, typeof(DataGridCell));
                if (dependency is DataGridCell dataGridCell)
                {
                    if (dataGridCell.Name == DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME)
                    {
                        // default item style
                        if (comboBox.ItemContainerStyle == null)
                        {
                            var resource = FindResource(STYLE_COMBOBOX_ITEM_PROPERTY_NAME_OR_PROPERTY_VALUE_WITH_IMAGE_NAME) as Style;
                            // Unlike the parameter combo box, a non-Style resource is skipped here
                            // rather than assigned as null.
                            if (resource != null)
                            {
                                comboBox.ItemContainerStyle = resource;
                            }
                        }

                        comboBox.IsEnabled = ActiveDocRep.PropertyNamesUnion.Any();
                        ActiveDocRep.PropertyNamesUnion.CollectionChanged += (object sen, NotifyCollectionChangedEventArgs ev) =>
                        {
                            comboBox.IsEnabled = ActiveDocRep.PropertyNamesUnion.Any();
                        };

                        comboBox.DropDownOpened += (object sen, EventArgs ev) =>
                        {
                            if (comboBox.ItemsSource == null && ActiveDocRep.PropertyNamesUnion != null)
                            {
                                SetListCollectionViewAsComboBoxSource(ActiveDocRep.PropertyNamesUnion, comboBox);
                            }
                            else
                            {
                                ResetComboBoxListCollectionViewFilter(comboBox);
                            }

                            FilterTypeNameOrPropertyNameByClasses(comboBox);
                        };
                    }
                    else if (dataGridCell.Name == DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_VALUE_NAME)
                    {
                        comboBox.DropDownOpened += (object sen, EventArgs ev) =>
                        {
                            // The FilterCondition is looked up on each open rather than captured
                            // at load, so the list follows whatever row the combo box currently
                            // shows.
                            var dep = Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(FilterCondition));

                            if (dep is Grid grid && grid.DataContext is FilterCondition fc)
                            {
                                SetPropertyValuesComboBoxDefaultSource(comboBox, fc.Property);
                            }

                            FilterTypeNameOrPropertyNameByClasses(comboBox);
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a FilteringCollectionItem (its Text is used) or a plain string; any other item
        /// type is ignored except for the final reset. The target list is located by walking combo
        /// box → DataGridRow (through BindingGroup.Owner) → DataGrid → ListViewItem → ListView. The
        /// ListViewItem's index selects a filter, and the row index selects a condition within it.
        /// </summary>
        private void ComboBoxFilterCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (e.AddedItems.Count > 0)
                {
                    string? addedItem = null;
                    if (e.AddedItems[0] is FilteringCollectionItem propertyNameCollectionItem)
                    {
                        addedItem = propertyNameCollectionItem.Text;
                    }
                    else if (e.AddedItems[0] is string propertyNameItem)
                    {
                        addedItem = e.AddedItems[0].ToString();
                    }

                    if (addedItem != null)
                    {
                        var cb = (ComboBox)sender;
                        var dependency = Utils.GetVisualParentWidthDataContextOfType(cb, typeof(JsRuleQuery));
                        if (dependency is FrameworkElement frameworkElement)
                        {
                            if (frameworkElement.DataContext is JsRuleQuery jsRuleQuery)
                            {
                                if (cb.BindingGroup.Owner is DataGridRow dataGridRow)
                                {
                                    var dataGridDependency = Utils.GetVisualParentOfType(dataGridRow, typeof(DataGrid));
                                    if (dataGridDependency is DataGrid dataGrid)
                                    {
                                        var listViewItemDependency = Utils.GetVisualParentOfType(dataGrid, typeof(ListViewItem));
                                        if (listViewItemDependency is ListViewItem listViewItem)
                                        {
                                            var listViewDependency = Utils.GetVisualParentOfType(listViewItem, typeof(ListView));
                                            if (listViewDependency is ListView listView)
                                            {
                                                // The index of the ListViewItem is used as the
                                                // filter index, for example the third item in the
                                                // ListView maps to Filters[2]; -1 means the
                                                // container is not generated by this ListView and
                                                // nothing is written.
                                                var currentIndex = listView.ItemContainerGenerator.IndexFromContainer(listViewItem);

                                                if (currentIndex >= 0)
                                                {
                                                    ObservableCollection<FilterCondition>? filterConditions = null;
                                                    // Left
                                                    if (jsRuleQuery.FilterSetLeft != null && jsRuleQuery.FilterSetLeft.Filters != null
                                                        && jsRuleQuery.FilterSetLeft.Filters.Count > currentIndex && dataGrid.ItemsSource == jsRuleQuery.FilterSetLeft.Filters[currentIndex].FilterConditions)
                                                    {
                                                        filterConditions = jsRuleQuery.FilterSetLeft.Filters[currentIndex].FilterConditions;
                                                    }
                                                    // Right
                                                    else if (jsRuleQuery.FilterSetRight != null && jsRuleQuery.FilterSetRight.Filters != null
                                                        && jsRuleQuery.FilterSetRight.Filters.Count > currentIndex && dataGrid.ItemsSource == jsRuleQuery.FilterSetRight.Filters[currentIndex].FilterConditions)
                                                    {
                                                        filterConditions = jsRuleQuery.FilterSetRight.Filters[currentIndex].FilterConditions;
                                                    }

                                                    if (filterConditions != null)
                                                    {
                                                        var rowIndex = dataGridRow.GetIndex();
                                                        // A row index at or past the end means the grid's
                                                        // new-item row, for example row 3 when three
                                                        // conditions exist, so a new condition is added with
                                                        // the picked property.
                                                        if (filterConditions.Count <= rowIndex)
                                                        {
                                                            filterConditions.Add(new FilterCondition() { Property = addedItem });
                                                        }
                                                        else
                                                        {
                                                            // Raised before writing so code reacting to the text
                                                            // change can tell it came from the combo box; this
                                                            // path does not reset it afterwards, unlike
                                                            // ComboBoxParameter_SelectionChanged.
                                                            m_isTextBoxParameterNameTextChangedByComboBox = true;
                                                            var textBox = GetCorrespondingTextBox(cb);
                                                            // With no matching text box, the cell name decides
                                                            // whether the picked item becomes the condition's
                                                            // Property or its Value; otherwise the text box
                                                            // receives it and its own binding carries it on.
                                                            if (textBox == null)
                                                            {
                                                                var parentCell = Utils.GetVisualParentOfType(cb, typeof(DataGridCell));
                                                                if (parentCell is DataGridCell dataGridCell)
                                                                {
                                                                    if (dataGridCell.Name == DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME)
                                                                    {
                                                                        filterConditions[rowIndex].Property = addedItem;
                                                                    }
                                                                    else if (dataGridCell.Name == DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_VALUE_NAME)
                                                                    {
                                                                        filterConditions[rowIndex].Value = addedItem;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                textBox.Text = addedItem;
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
                        // Clearing the selection lets the same item be picked again. The
                        // SelectionChanged raised by this reset has no added items, so the Count
                        // check above ignores it.
                        cb.SelectedItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the picked item as a string: FilteringCollectionItem gives its Text, a
        /// KeyValuePair gives its Key (the stored comparator or operation code, not the displayed
        /// text), and anything else gives ToString. The flag is raised only for the duration of the
        /// write and the caret move.
        /// </summary>
        private void ComboBoxParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (e.AddedItems.Count > 0)
                {
                    object? addedItem = e.AddedItems[0];
                    if (comboBox.DataContext is JsRuleQueryParameter jsRuleQueryParameter && addedItem != null)
                    {
                        m_isTextBoxParameterNameTextChangedByComboBox = true;

                        if (addedItem is FilteringCollectionItem propertyNameCollectionItem)
                        {
                            jsRuleQueryParameter.Value = propertyNameCollectionItem.Text;
                        }
                        else if (addedItem is KeyValuePair<string, string> keyValuePair)
                        {
                            jsRuleQueryParameter.Value = keyValuePair.Key;
                        }
                        else
                        {
                            jsRuleQueryParameter.Value = addedItem.ToString();
                        }

                        // Moves the caret of the sibling parameter text box to the end of the
                        // newly set text.
                        if (comboBox.Parent is FrameworkElement parent)
                        {
                            var textBoxItem = parent.FindName(TEXTBOX_PARAMETER_NAME);
                            if (textBoxItem is System.Windows.Controls.TextBox textBox)
                            {
                                MoveTextBoxCaretToEnd(textBox);
                            }
                        }

                        m_isTextBoxParameterNameTextChangedByComboBox = false;
                    }
                }
            }
        }

        /// <summary>
        /// Translates the comparator key to a numeric compare mode; a key missing from
        /// m_numericCompareModeEnumMapping falls back to mode 0. The second double-typed parameter
        /// of the owning query, the 'Distance' one in the comment below, is hidden when that mode
        /// is one of m_singleValueNumericCompareModes and shown otherwise. Blank keys and
        /// non-KeyValuePair items change nothing.
        /// </summary>
        private void ComboBoxComparator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (e.AddedItems.Count > 0 && e.AddedItems[0] is KeyValuePair<string, string> keyValuePair)
                {
                    if (!string.IsNullOrWhiteSpace(keyValuePair.Key))
                    {
                        var numericCompareMode = 0;
                        if (m_numericCompareModeEnumMapping.ContainsKey(keyValuePair.Key))
                        {
                            numericCompareMode = m_numericCompareModeEnumMapping[keyValuePair.Key];
                        }

                        // Hide global parameter 'Distance' if single value numeric compare mode
                        var dependency = Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(JsRuleQuery));
                        if (dependency is FrameworkElement parent)
                        {
                            if (parent.DataContext is JsRuleQuery jsRuleQuery)
                            {
                                var isDoubleLabel = false;
                                foreach (JsRuleQueryParameter jsRQP in jsRuleQuery.Parameters)
                                {
                                    if (jsRQP.DataType == typeof(double).Name)
                                    {
                                        if (isDoubleLabel)
                                        {
                                            jsRQP.IsHide = m_singleValueNumericCompareModes.Contains(numericCompareMode);
                                            // Only the second double-typed parameter is affected;
                                            // the method ends as soon as it is updated.
                                            return;
                                        }
                                        isDoubleLabel = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The four Select/Which handlers only forward to shared routines, with true for the left
        /// side and false for the right.
        /// </summary>
        private void ComboBoxSelectLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxSelectSelectionChanged(sender, e, true);
        }

        private void ComboBoxSelectRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxSelectSelectionChanged(sender, e, false);
        }

        private void ComboBoxWhichLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxWhichSelectionChanged(sender, e, true);
        }

        private void ComboBoxWhichRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxWhichSelectionChanged(sender, e, false);
        }

        /// <summary>
        /// Escape only repositions the caret of the sibling parameter text box; the key event is
        /// left unhandled, so the combo box still processes Escape itself.
        /// </summary>
        private void ComboBoxParameter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (sender is ComboBox comboBox)
                {
                    if (comboBox.Parent is FrameworkElement parent)
                    {
                        var textBoxItem = parent.FindName(TEXTBOX_PARAMETER_NAME);
                        if (textBoxItem is TextBox textBox)
                        {
                            MoveTextBoxCaretToEnd(textBox);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bring-into-view requests from combo box items are suppressed unless an arrow key is
        /// held, so keyboard navigation can still scroll the list. They are also let through when
        /// the target item's content is the current selection, compared by reference, so the
        /// selected entry can be scrolled into view. Every other request is marked handled and
        /// causes no scrolling.
        /// </summary>
        private void ComboBoxItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Up))
            {
                return;
            }

            if (sender is ComboBoxItem item)
            {
                var itemsControl = ItemsControl.ItemsControlFromItemContainer(item);
                if (itemsControl is ComboBox comboBox)
                {
                    if (comboBox.SelectedItem != null && e != null && e.TargetObject is ComboBoxItem && ((ComboBoxItem)e.TargetObject).Content != null && comboBox.SelectedItem == ((ComboBoxItem)e.TargetObject).Content)
                    {
                        return;
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Batches rule checks when a rule is enabled. The first Checked event, while
        /// m_checkedRules is null, starts a list holding this rule followed by every disabled
        /// descendant returned by GetAllRules. Later Checked events do not restart the batch. Only
        /// when the event arrives for the rule that is last in that list is IsChecksAvailable
        /// posted once, at Send priority, for the whole list, after which the list is cleared. A
        /// rule with no disabled descendants is both first and last, so it is checked immediately.
        /// </summary>
        private void CheckBoxIsRuleEnabled_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is DependencyObject dp)
            {
                var dependency = Utils.GetVisualParentWidthDataContextOfType(dp, typeof(JsRuleQuery));
                if (dependency is FrameworkElement frameworkElement)
                {
                    if (frameworkElement.DataContext is JsRuleQuery jsRuleQuery)
                    {
                        if (m_checkedRules == null)
                        {
                            m_checkedRules = new List<JsRuleQuery>();
                            m_checkedRules.Add(jsRuleQuery);
                            foreach (JsRuleQuery jrq in Initializer.CheckIMSharedPanelsData.GetAllRules(jsRuleQuery.Children))
                            {
                                if (!jrq.IsEnabled)
                                {
                                    m_checkedRules.Add(jrq);
                                }
                            }
                        }

                        if (m_checkedRules != null && m_checkedRules.Any() && jsRuleQuery == m_checkedRules.Last())
                        {
                            Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                            {
                                IsChecksAvailable(m_checkedRules);
                                m_checkedRules = null;
                            }));
                        }
                    }
                }
            }

            // The common enable handler runs for every Checked event, whether or not it closed a
            // batch.
            CheckBoxIsRuleEnabledCheckedChanged(sender, e, true);
        }

        private void CheckBoxIsRuleEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBoxIsRuleEnabledCheckedChanged(sender, e, false);
        }

        /// <summary>
        /// Blocks every bring-into-view request from these controls, so focusing or selecting one
        /// never scrolls its container.
        /// </summary>
        private void ControlItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Attaches the cell-edit handler when the grid loads. Grids whose rows are a plain
        /// ObservableCollection&lt;string&gt; also get ObjectTypes_CollectionChanged, so additions
        /// and removals in that collection reach that handler.
        /// </summary>
        private void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                dataGrid.CellEditEnding += DataGrid_CellEditEnding;

                // Observable strings as cells (ObservabeCollection colision, observable collection as cell not strings)
                if (dataGrid.ItemsSource is ObservableCollection<string> observableCollection)
                {
                    observableCollection.CollectionChanged += ObjectTypes_CollectionChanged;
                }
            }
        }
    }
}
