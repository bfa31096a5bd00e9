/*
 * Handles the combo box and check box events of the rule-editing panel, writing each user choice
 * back into the model object behind the control. The handlers find that object either directly as
 * the control's DataContext (a JsRuleQuery, JsRuleQueryParameter or FilterCondition) or by walking
 * up the visual tree with the Utils helpers. Loaded handlers choose a control's role, attach
 * further handlers and leave the item lists to be filled when the drop-down opens. The flag
 * m_isTextBoxParameterNameTextChangedByComboBox is shared with the text box handlers and marks
 * text changes made by a combo box. The list m_checkedRules collects rules across successive
 * Checked events until one batched availability check runs.
 */
using DalmeDex;
using McCheckIM.FilterClasses;
using McCheckIM.RuleClasses;
using Pelvira.BimAccess;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace McCheckIM
{
    /// <summary>
    /// Логика взаимодействия для CheckIMWindow.xaml
    /// </summary>
    public partial class CheckIMWindow : UserControl
    {
        #region Обработчики событий ComboBox.

        /// <summary>
        /// Reconfigures a rule when its check type is changed. Nothing happens without an active
        /// document, or when GetAccess returns null, or when the sender, selected item or
        /// DataContext is not of the expected type.
        /// </summary>
        private void ComboBoxCheckType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ActiveDocRep == null)
            {
                return;
            }

            if (McDynamicBimAccess.GetAccess() == null)
            {
                return;
            }

            if (sender is ComboBox)
            {
                var comboBox = (ComboBox)sender;
                if (comboBox.SelectedItem is JsRuleQueryTemplate)
                {
                    var jsRuleQueryTemplate = (JsRuleQueryTemplate)comboBox.SelectedItem;
                    if (comboBox.DataContext is JsRuleQuery)
                    {
                        var jsRQ = (JsRuleQuery)comboBox.DataContext;
                        // Work is done only when the chosen template's SysName differs from the
                        // rule's. Re-selecting the current type, or a binding restoring it,
                        // therefore does not reconfigure the rule or mark the document changed.
                        if (jsRQ.SysName != jsRuleQueryTemplate.SysName)
                        {
                            ConfigureRule(jsRQ, jsRuleQueryTemplate);
                            // An empty RemovedItems means the combo box had no earlier selection,
                            // which is the first choice made after a rule is added. Only then, and
                            // only when the rule's parent exists and is not a folder, are both
                            // input sets reset to the literals "Check" and "Parent".
                            if (e != null && e.RemovedItems != null && e.RemovedItems.Count == 0 && jsRQ.Parent != null && !jsRQ.Parent.IsFolder)
                            {
                                // Инициализация при добавлении правила.
                                jsRQ.InputSetLeft = "Check";
                                jsRQ.InputSetCheckGuidLeft = "Parent";
                                jsRQ.InputSetRight = "Check";
                                jsRQ.InputSetCheckGuidRight = "Parent";
                            }
                            // A template without a description gets an empty tooltip instead of a
                            // null one.
                            comboBox.ToolTip = jsRuleQueryTemplate.Description ?? string.Empty;
                            // The order matters: after ConfigureRule has changed the rule, the
                            // unavailable file paths and the check availability are recomputed for
                            // this one rule only, and only then is the document marked as changed.
                            UpdateNotAvailableToCheckIfcFilePaths(jsRQ);
                            IsChecksAvailable(new List<JsRuleQuery>() { jsRQ });
                            Initializer.SetDocumentChangedByCheckIMPanels();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each left/right pair of handlers shares one worker method, and the bool passes the side
        /// to it: true for left, false for right.
        /// </summary>
        private void ComboBoxInputSetLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxInputSetSelectionChanged(sender, e, true);
        }
        private void ComboBoxInputSetRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxInputSetSelectionChanged(sender, e, false);
        }

        /// <summary>
        /// The item list is rebuilt every time the drop-down opens, so it shows the rules as they
        /// are at that moment.
        /// </summary>
        private void ComboBoxRulesLeft_DropDownOpened(object sender, EventArgs e)
        {
            UpdateComboBoxRulesItemsSource(sender, true);
        }
        private void ComboBoxRulesRight_DropDownOpened(object sender, EventArgs e)
        {
            UpdateComboBoxRulesItemsSource(sender, false);
        }

        /// <summary>
        /// The comparator is committed on DropDownClosed rather than on each SelectionChanged.
        /// Merely moving through the items therefore does not change the condition.
        /// </summary>
        private void ComboBoxFilterConditionComparator_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox)
            {
                ((ComboBox)sender).DropDownClosed += ComboBoxFilterConditionComparator_DropDownClosed;
            }
        }
        /// <summary>
        /// Copies the closed combo box's SelectedValue, as a string, into the FilterCondition
        /// behind it. Nothing is written when the combo box is not inside a DataGrid or when
        /// nothing is selected, so the comparator keeps its old value.
        /// </summary>
        private void ComboBoxFilterConditionComparator_DropDownClosed(object sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                var comboBox = (ComboBox)sender;
                var dataGrid = Utils.GetVisualParentOfType(comboBox, typeof(DataGrid));
                if (dataGrid is DataGrid)
                {
                    var dg = (DataGrid)dataGrid;
                    if (comboBox.DataContext is FilterCondition)
                    {
                        var filterCondition = (FilterCondition)comboBox.DataContext;
                        if (comboBox.SelectedValue != null)
                        {
                            filterCondition.Comparator = comboBox.SelectedValue.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets up a parameter combo box according to the parameter's ListData key. The rule is
        /// taken from the nearest VirtualizingStackPanel whose DataContext is a JsRuleQuery. A
        /// DropDownOpened handler is attached in every case, but it does nothing unless one of the
        /// two flags below was set.
        /// </summary>
        private void ComboBoxParameter_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox) || ActiveDocRep == null)
            {
                return;
            }

            var comboBox = (ComboBox)sender;
            // The DropDownOpened lambda captures these flags, and they decide which lazy fill runs
            // when the list opens. A key that matches neither branch leaves both false.
            var isShowPropertyNames = false;
            var isShowPropertyValues = false;
            JsRuleQuery jsRQ = null;
            if (comboBox.DataContext is JsRuleQueryParameter)
            {
                var parameter = (JsRuleQueryParameter)comboBox.DataContext;
                DependencyObject visualParent = Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(JsRuleQuery));
                if (visualParent is VirtualizingStackPanel)
                {
                    VirtualizingStackPanel panel = (VirtualizingStackPanel)visualParent;
                    if (panel.DataContext is JsRuleQuery)
                    {
                        jsRQ = (JsRuleQuery)panel.DataContext;
                        // Only parameters with a non-null IsValueFromTextAndList get a list.
                        if (parameter.IsValueFromTextAndList != null)
                        {
                            if (parameter.ListData == "ResultTypes")
                            {
                                // Items are shown by their Value and matched to parameter.Value by
                                // their Key, so the parameter stores keys, not display texts.
                                comboBox.ItemsSource = ParameterResultTypes;
                                comboBox.DisplayMemberPath = "Value";
                                comboBox.SelectedValuePath = "Key";
                                comboBox.SelectedValue = parameter.Value;
                            }
                            else if (parameter.ListData == "Axes")
                            {
                                // Axes are plain items, so the selection is made by equality with
                                // parameter.Value.
                                comboBox.ItemsSource = ParameterAxes;
                                comboBox.SelectedItem = parameter.Value;
                            }
                            else if (parameter.ListData == "NumericComparators")
                            {
                                comboBox.ItemsSource = ParameterNumericComparators;
                                comboBox.DisplayMemberPath = "Value";
                                comboBox.SelectedValuePath = "Key";
                                if (comboBox.DataContext is JsRuleQueryParameter numericComparatorJsRQP)
                                {
                                    // The first double-typed parameter is left visible and the
                                    // second is hidden, and the loop stops there. With parameters
                                    // [string, double, double], the third is hidden. Later double
                                    // parameters are not touched.
                                    var doubleSpecified = false;
                                    // Для режимов сравнения NearEqual, InRange нужны два числа (два параметра Type001 и Type002)
                                    foreach (var jsRQP in jsRQ.Parameters)
                                    {
                                        if (jsRQP.DataType == typeof(double).Name)
                                        {
                                            if (doubleSpecified)
                                            {
                                                jsRQP.IsHide = true;
                                                break;
                                            }
                                            else
                                            {
                                                doubleSpecified = true;
                                            }
                                        }
                                    }
                                    // The handler is subscribed before the stored comparator is
                                    // assigned. That assignment then raises SelectionChanged, and
                                    // the handler sets the second number's IsHide again for the
                                    // stored mode.
                                    comboBox.SelectionChanged += ComboBoxComparator_SelectionChanged;

                                    // A stored value that is not among the comparator keys leaves
                                    // the combo box unselected. The second number then stays
                                    // hidden as set by the loop.
                                    if (parameter.Value != null && ParameterNumericComparators.ContainsKey(parameter.Value))
                                    {
                                        comboBox.SelectedValue = parameter.Value;
                                    }
                                }
                            }
                            else if (parameter.ListData == "StringComparators")
                            {
                                comboBox.ItemsSource = ParameterStringComparators;
                                comboBox.DisplayMemberPath = "Value";
                                comboBox.SelectedValuePath = "Key";
                                if (comboBox.DataContext is JsRuleQueryParameter jsRQP)
                                {
                                    // An unknown or null stored value leaves the selection empty
                                    // instead of selecting a missing key.
                                    if (parameter.Value != null && ParameterStringComparators.ContainsKey(parameter.Value))
                                    {
                                        comboBox.SelectedValue = parameter.Value;
                                    }
                                }
                            }
                            else if (parameter.ListData == "SetOperations")
                            {
                                comboBox.ItemsSource = SetOperations;
                                comboBox.DisplayMemberPath = "Value";
                                comboBox.SelectedValuePath = "Key";
                                if (comboBox.DataContext is JsRuleQueryParameter jsRQP)
                                {
                                    if (parameter.Value != null && SetOperations.ContainsKey(parameter.Value))
                                    {
                                        comboBox.SelectedValue = parameter.Value;
                                    }
                                }
                            }
                            else if (parameter.ListData == "PropertyNames")
                            {
                                // Items are not assigned here. The combo box is enabled only while
                                // the property name union has entries, and the CollectionChanged
                                // handler keeps that state in step as the union changes.
                                isShowPropertyNames = true;
                                comboBox.IsEnabled = ActiveDocRep.IfcDocRep.PropertyNamesUnion.Any();
                                ActiveDocRep.IfcDocRep.PropertyNamesUnion.CollectionChanged += (sen, ev) =>
                                {
                                    comboBox.IsEnabled = ActiveDocRep.IfcDocRep.PropertyNamesUnion.Any();
                                };
                            }
                            else if (parameter.ListData == "PropertyValues")
                            {
                                // Only the flag is set here. The values list depends on the rule's
                                // first parameter and is built when the list opens.
                                isShowPropertyValues = true;
                            }
                        }
                    }
                }
            }
            comboBox.DropDownOpened += (sen, ev) =>
            {
                if (isShowPropertyNames)
                {
                    // On the first opening, the item style is set once and the union is wrapped as
                    // the list source. Later openings find ItemsSource already set and only reset
                    // the view's filter, and both paths then apply the class filter.
                    if (comboBox.ItemsSource == null && ActiveDocRep.IfcDocRep.PropertyNamesUnion != null)
                    {
                        if (comboBox.ItemContainerStyle == null)
                        {
                            var style = FindResource(STYLE_COMBOBOX_ITEM_PROPERTY_NAME_OR_PROPERTY_VALUE_WITH_IMAGE_NAME) as Style;
                            comboBox.ItemContainerStyle = style;
                        }
                        SetListCollectionViewAsComboBoxSource(ActiveDocRep.IfcDocRep.PropertyNamesUnion, comboBox);
                    }
                    else
                    {
                        ResetComboBoxListCollectionViewFilter(comboBox);
                    }
                    FilterTypeNameOrPropertyNameByClasses(comboBox);
                }
                else if (isShowPropertyValues && jsRQ != null && jsRQ.Parameters != null && jsRQ.Parameters.Any())
                {
                    // The first parameter's Value is read at each opening, so a change to that
                    // parameter is picked up the next time the list opens.
                    SetPropertyValuesComboBoxDefaultSource(comboBox, jsRQ.Parameters.First().Value);
                    FilterTypeNameOrPropertyNameByClasses(comboBox);
                }
            };
        }

        /// <summary>
        /// Gives a filter condition combo box its role from the Name of the DataGridCell that
        /// contains it: either the property-name cell or the value cell. A combo box in any other
        /// cell, or in no cell, gets no handlers.
        /// </summary>
        private void ComboBoxFilterCondition_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ComboBox) || ActiveDocRep == null)
            {
                return;
            }

            var comboBox = (ComboBox)sender;
            DependencyObject visualParent = Utils.GetVisualParentOfType(comboBox, typeof(DataGridCell));
            if (visualParent is DataGridCell dataGridCell)
            {
                if (dataGridCell.Name == DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME)
                {
                    if (comboBox.ItemContainerStyle == null)
                    {
                        // The style is assigned only when the resource is found and is a Style, so
                        // a missing style leaves the default container style in place.
                        var style = FindResource(STYLE_COMBOBOX_ITEM_PROPERTY_NAME_OR_PROPERTY_VALUE_WITH_IMAGE_NAME) as Style;
                        if (style != null)
                        {
                            comboBox.ItemContainerStyle = style;
                        }
                    }
                    // As for parameter combo boxes, the enabled state follows whether the property
                    // name union is empty, and CollectionChanged keeps it current.
                    comboBox.IsEnabled = ActiveDocRep.IfcDocRep.PropertyNamesUnion.Any();
                    ActiveDocRep.IfcDocRep.PropertyNamesUnion.CollectionChanged += (sen, ev) =>
                    {
                        comboBox.IsEnabled = ActiveDocRep.IfcDocRep.PropertyNamesUnion.Any();
                    };
                    comboBox.DropDownOpened += (sen, ev) =>
                    {
                        // The first opening creates the list view over the union. Later openings
                        // reuse it and clear its filter before the class filter is applied again.
                        if (comboBox.ItemsSource == null && ActiveDocRep.IfcDocRep.PropertyNamesUnion != null)
                        {
                            SetListCollectionViewAsComboBoxSource(ActiveDocRep.IfcDocRep.PropertyNamesUnion, comboBox);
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
                    comboBox.DropDownOpened += (sen, ev) =>
                    {
                        // The FilterCondition is looked up again at each opening. The value list
                        // therefore follows the condition's current Property, so after the
                        // property is changed the next opening lists values for the new one.
                        var _visualParent = Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(FilterCondition));
                        if (_visualParent is Grid grid && grid.DataContext is FilterCondition)
                        {
                            SetPropertyValuesComboBoxDefaultSource(comboBox, ((FilterCondition)grid.DataContext).Property);
                        }
                        FilterTypeNameOrPropertyNameByClasses(comboBox);
                    };
                }
            }
        }

        /// <summary>
        /// Writes the chosen property name or value into the FilterCondition of the current row.
        /// The path goes from the row to its DataGrid, then to the ListViewItem and its ListView.
        /// The item's index in the ListView is taken as the filter index, and the side is chosen by
        /// reference equality between the grid's ItemsSource and that filter's FilterConditions.
        /// </summary>
        private void ComboBoxFilterCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox && e.AddedItems.Count > 0)
            {
                string propertyName = null;
                // Entries may be FilteringCollectionItem objects (their Text is used) or plain
                // strings. Any other item type yields null and is ignored.
                if (e.AddedItems[0] is FilteringCollectionItem)
                {
                    propertyName = ((FilteringCollectionItem)e.AddedItems[0]).Text;
                }
                else if (e.AddedItems[0] is string)
                {
                    propertyName = e.AddedItems[0].ToString();
                }
                if (propertyName != null)
                {
                    var comboBox = (ComboBox)sender;
                    var visualParent = Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(JsRuleQuery));
                    if (visualParent is FrameworkElement && ((FrameworkElement)visualParent).DataContext is JsRuleQuery)
                    {
                        var jsRQ = (JsRuleQuery)((FrameworkElement)visualParent).DataContext;
                        if (comboBox.BindingGroup.Owner is DataGridRow)
                        {
                            var dataGridRow = (DataGridRow)comboBox.BindingGroup.Owner;
                            var dataGrid = Utils.GetVisualParentOfType(dataGridRow, typeof(DataGrid));
                            if (dataGrid is DataGrid)
                            {
                                var dg = (DataGrid)dataGrid;
                                var listViewItem = Utils.GetVisualParentOfType(dg, typeof(ListViewItem));
                                if (listViewItem is ListViewItem)
                                {
                                    var lvi = (ListViewItem)listViewItem;
                                    var listView = Utils.GetVisualParentOfType(lvi, typeof(ListView));
                                    if (listView is ListView)
                                    {
                                        var index = ((ListView)listView).ItemContainerGenerator.IndexFromContainer(lvi);
                                        // IndexFromContainer gives -1 when the item is not one of
                                        // this ListView's containers, and no write happens in that
                                        // case.
                                        if (index >= 0)
                                        {
                                            ObservableCollection<FilterCondition> filterConditions = null;
                                            // The left set is tested first. For example, with
                                            // index 1 and the grid bound to
                                            // FilterSetRight.Filters[1].FilterConditions, the left
                                            // test fails and the right collection is used.
                                            if (jsRQ.FilterSetLeft != null &&
                                                jsRQ.FilterSetLeft.Filters != null &&
                                                jsRQ.FilterSetLeft.Filters.Count > index &&
                                                dg.ItemsSource == jsRQ.FilterSetLeft.Filters[index].FilterConditions)
                                            {
                                                filterConditions = jsRQ.FilterSetLeft.Filters[index].FilterConditions;
                                            }
                                            else if (jsRQ.FilterSetRight != null &&
                                                     jsRQ.FilterSetRight.Filters != null &&
                                                     jsRQ.FilterSetRight.Filters.Count > index &&
                                                     dg.ItemsSource == jsRQ.FilterSetRight.Filters[index].FilterConditions)
                                            {
                                                filterConditions = jsRQ.FilterSetRight.Filters[index].FilterConditions;
                                            }
                                            if (filterConditions != null)
                                            {
                                                int dataGridRowIndex = dataGridRow.GetIndex();
                                                // A row index that is not below Count, such as the
                                                // grid's new-item row, has no condition yet. A new
                                                // FilterCondition holding the chosen property is
                                                // appended for it.
                                                if (filterConditions.Count <= dataGridRowIndex)
                                                {
                                                    filterConditions.Add(new FilterCondition()
                                                    {
                                                        Property = propertyName
                                                    });
                                                }
                                                else
                                                {
                                                    // The flag marks the coming text change as coming
                                                    // from the combo box, for the text box handlers that
                                                    // read it.
                                                    m_isTextBoxParameterNameTextChangedByComboBox = true;
                                                    var tb = GetCorrespondingTextBox(comboBox);
                                                    // When no matching text box is found, the model is
                                                    // written directly. The Name of the enclosing cell
                                                    // decides whether Property or Value receives the
                                                    // text.
                                                    if (tb == null)
                                                    {
                                                        var dataGridCell = Utils.GetVisualParentOfType(comboBox, typeof(DataGridCell));
                                                        if (dataGridCell is DataGridCell)
                                                        {
                                                            DataGridCell dgc = (DataGridCell)dataGridCell;
                                                            if (dgc.Name == DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME)
                                                            {
                                                                filterConditions[dataGridRowIndex].Property = propertyName;
                                                            }
                                                            else if (dgc.Name == DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_VALUE_NAME)
                                                            {
                                                                filterConditions[dataGridRowIndex].Value = propertyName;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        tb.Text = propertyName;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Clearing the selection lets the same entry be chosen again and raise
                    // SelectionChanged. The SelectionChanged raised by clearing has no added items
                    // and is skipped by the check at the top.
                    comboBox.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Stores the chosen item in the parameter's Value: a FilteringCollectionItem gives its
        /// Text, a KeyValuePair&lt;string, string&gt; gives its Key, and any other item gives
        /// ToString(). Choosing the pair ("A", "B") stores "A".
        /// </summary>
        private void ComboBoxParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox && e.AddedItems.Count > 0)
            {
                var comboBox = (ComboBox)sender;
                var item = e.AddedItems[0];
                if (comboBox.DataContext is JsRuleQueryParameter && item != null)
                {
                    // The flag is true only while the value is written and the caret is moved, and
                    // is reset at the end. Text changes during this window can be told apart from
                    // typing.
                    m_isTextBoxParameterNameTextChangedByComboBox = true;

                    var parameter = (JsRuleQueryParameter)comboBox.DataContext;
                    if (item is FilteringCollectionItem)
                    {
                        parameter.Value = ((FilteringCollectionItem)item).Text;
                    }
                    else if (item is KeyValuePair<string, string>)
                    {
                        parameter.Value = ((KeyValuePair<string, string>)item).Key;
                    }
                    else
                    {
                        parameter.Value = item.ToString();
                    }
                    if (comboBox.Parent is FrameworkElement)
                    {
                        var fe = (FrameworkElement)comboBox.Parent;
                        // The parameter's text box is found by name within the combo box parent's
                        // name scope. If it is not found, or is not a TextBox, the caret step is
                        // skipped.
                        var tComboBox = fe.FindName(TEXTBOX_PARAMETER_NAME);
                        if (tComboBox is TextBox)
                        {
                            var tb = (TextBox)tComboBox;
                            MoveTextBoxCaretToEnd(tb);
                        }
                    }

                    m_isTextBoxParameterNameTextChangedByComboBox = false;
                }
            }
        }

        /// <summary>
        /// Sets whether the rule's second number is shown, based on the chosen numeric comparator.
        /// The key is mapped to an integer mode, and the second double-typed parameter is hidden
        /// when that mode is in m_singleValueNumericCompareModes and shown otherwise.
        /// </summary>
        private void ComboBoxComparator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox && e.AddedItems.Count > 0 && e.AddedItems[0] is KeyValuePair<string, string>)
            {
                var item = (KeyValuePair<string, string>)e.AddedItems[0];
                if (!string.IsNullOrWhiteSpace(item.Key))
                {
                    // A key missing from the mapping leaves 0, which is then looked up in the
                    // single-value set like any other mode.
                    int compareModeEnumValue = 0;
                    if (m_numericCompareModeEnumMapping.ContainsKey(item.Key))
                    {
                        compareModeEnumValue = m_numericCompareModeEnumMapping[item.Key];
                    }
                    DependencyObject visualParent = Utils.GetVisualParentWidthDataContextOfType((ComboBox)sender, typeof(JsRuleQuery));
                    if (visualParent is FrameworkElement)
                    {
                        var jsRQ = (JsRuleQuery)((FrameworkElement)visualParent).DataContext;
                        // Same walk as in the Loaded handler: the first double-typed parameter is
                        // skipped and the second gets the IsHide state. Here IsHide is set in both
                        // directions instead of always being true.
                        var doubleSpecified = false;
                        // Для режимов сравнения NearEqual, InRange нужны два числа (два параметра Type001 и Type002)
                        foreach (var jsRQP in jsRQ.Parameters)
                        {
                            if (jsRQP.DataType == typeof(double).Name)
                            {
                                if (doubleSpecified)
                                {
                                    jsRQP.IsHide = m_singleValueNumericCompareModes.Contains(compareModeEnumValue);
                                    break;
                                }
                                else
                                {
                                    doubleSpecified = true;
                                }
                            }
                        }
                    }
                }
            }
        }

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
        #endregion

        /// <summary>
        /// Escape in a parameter combo box moves the caret of its sibling text box to the end. The
        /// text box is found by name in the parent's name scope, as in the selection handler.
        /// </summary>
        private void ComboBoxParameter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && sender is ComboBox)
            {
                var comboBox = (ComboBox)sender;
                if (comboBox.Parent is FrameworkElement)
                {
                    var fe = (FrameworkElement)comboBox.Parent;
                    var tComboBox = fe.FindName(TEXTBOX_PARAMETER_NAME);
                    if (tComboBox is TextBox)
                    {
                        var tb = (TextBox)tComboBox;
                        MoveTextBoxCaretToEnd(tb);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks bring-into-view requests from combo box items, so the list does not scroll to
        /// items on its own. A request passes while the Up or Down key is held, so keyboard
        /// navigation still scrolls. It also passes when the target item's content is the combo
        /// box's selected item, compared by reference. Every other request is marked handled.
        /// </summary>
        private void ComboBoxItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Up))
            {
                return;
            }
            if (sender is ComboBoxItem)
            {
                ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer((ComboBoxItem)sender);
                if (itemsControl is ComboBox)
                {
                    var comboBox = (ComboBox)itemsControl;
                    if (comboBox.SelectedItem != null && e != null && e.TargetObject != null && e.TargetObject is ComboBoxItem && ((ComboBoxItem)e.TargetObject).Content != null && comboBox.SelectedItem == ((ComboBoxItem)e.TargetObject).Content)
                    {
                        return;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Batches the availability check when several rules become enabled. The first Checked
        /// event, when no batch is open, starts a list of the rule plus every descendant that
        /// GetAllRules returns that is disabled at that moment. The list is kept until a Checked
        /// event arrives for its last rule.
        /// </summary>
        private void CheckBoxIsRuleEnabled_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is DependencyObject)
            {
                var dependencyObject = Utils.GetVisualParentWidthDataContextOfType((DependencyObject)sender, typeof(JsRuleQuery));
                if (dependencyObject is FrameworkElement && ((FrameworkElement)dependencyObject).DataContext is JsRuleQuery)
                {
                    var selectedJsRQ = (JsRuleQuery)((FrameworkElement)dependencyObject).DataContext;
                    if (m_checkedRules == null)
                    {
                        m_checkedRules = new List<JsRuleQuery>() { selectedJsRQ };
                        // Descendants that are already enabled are left out, so the batch ends at
                        // the last rule that was still disabled. For a parent P with disabled
                        // children A and B, the list is [P, A, B], and only B's event triggers the
                        // check.
                        foreach (var jsRQ in Initializer.CheckIMSharedPanelsData.GetAllRules(selectedJsRQ.Children))
                        {
                            if (!jsRQ.IsEnabled)
                            {
                                m_checkedRules.Add(jsRQ);
                            }
                        }
                    }
                    if (m_checkedRules != null && m_checkedRules.Any() && selectedJsRQ == m_checkedRules.Last())
                    {
                        // The check is queued on the dispatcher rather than run inline, so it runs
                        // after the current Checked handling. Send is the highest dispatcher
                        // priority.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsChecksAvailable(m_checkedRules);
                            // Clearing the list lets the next Checked event start a new batch.
                            m_checkedRules = null;
                        }), DispatcherPriority.Send);
                    }
                }
            }
            // The per-check-box handler runs for every Checked event, whether or not it closes a
            // batch, with true meaning checked.
            CheckBoxIsRuleEnabledCheckedChanged(sender, e, true);
        }
        private void CheckBoxIsRuleEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBoxIsRuleEnabledCheckedChanged(sender, e, false);
        }

        /// <summary>
        /// Every bring-into-view request from these items is marked handled, so selecting or
        /// focusing one does not scroll its container.
        /// </summary>
        private void ControlItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
