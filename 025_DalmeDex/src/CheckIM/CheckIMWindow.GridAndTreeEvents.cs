/*
 * Event handlers for the CheckIM panel: the rule tree, the data grids whose cell text boxes are
 * paired with filtering combo boxes, mouse-wheel forwarding, folder renaming, drag-and-drop moving
 * of rules between folders, and showing reports when the selection changes. The handlers share
 * state held in class fields. m_isDropDownOpen decides whether wheel events are forwarded.
 * m_isTextBoxParameterNameTextChangedByComboBox tells text written by a combo box apart from typed
 * text. m_startDragPoint and m_jsRQDragged carry a drag from button-down through mouse-move to
 * mouse-up or mouse-leave. m_treeViewScrollViewer, captured on the first scroll event, feeds the
 * width calculation for tree items. Edits that commit data call
 * Initializer.SetDocumentChangedByCheckIMPanels so the document is marked as changed.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.UI;
using Pelvira.DatabaseServices.StandardObjects;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.CheckIM.RequirementClasses;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.CheckIM.UI;
using DalmeDex.IFC;
using DalmeDex.Properties;
using DalmeDex.Types;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PointF = System.Windows.Point;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using ContentPresenter = System.Windows.Controls.ContentPresenter;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using ListBox = System.Windows.Controls.ListBox;
using ListView = System.Windows.Controls.ListView;
using ListViewItem = System.Windows.Controls.ListViewItem;
using Path = System.Windows.Shapes.Path;
using TextBox = System.Windows.Controls.TextBox;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;
using UserControl = System.Windows.Controls.UserControl;
using Forms = System.Windows.Forms;
using Applications = System.Windows.Application;

namespace DalmeDex.CheckIM
{
    using Math = System.Math;
    public partial class CheckIMWindow : UserControl
    {
        private void RestoreKeyboardFocus() {
            // Moves keyboard focus back to whatever control LastKeyboardFocusedControl currently
            // holds; the field itself is set outside this file.
            Keyboard.Focus(LastKeyboardFocusedControl);
        }

        #region Auto initialization
        /// <summary>
        /// Отсечение ненужных объектов
        /// </summary>
        private void FilterGraphicObjects() {
            // Any exception goes to the debug output instead of propagating, so
            // ActiveDocRep.IsActivated stays as it was when the object query or the registration
            // throws.
            try {
                // The filter is configured with AllObjects = true, and its whole result list of
                // object ids is handed to RegisterNotIfcObjects.
                ObjectFilter objectFilter = new ObjectFilter(true) { AllObjects = true };
                List<McObjectId> objects = objectFilter.GetObjects();

                #region not-ifc objects filtering
                RegisterNotIfcObjects(objects);
                #endregion

                // The activation flag is set only after the registration has finished without
                // throwing.
                ActiveDocRep.IsActivated = true;// метки о начале обработки окна
            } catch (Exception x) {
                McContext.DebugOutputMessage(x);
            }
        }
        #endregion

        #region CommandExtensions

        /// <summary>
        /// Обновливить все проекты и получить результат отчёта
        /// </summary>
        private void Check() {
            try {

                // The cast requires treeView.ItemsSource to be an
                // ObservableCollection<JsRuleQuery>; any other source throws InvalidCastException,
                // which the catch below sends to the debug output. The same GetAllRules helper is
                // also applied to a subtree during drag-and-drop.
                var rules = Initializer.CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)treeView.ItemsSource);

                // Each rule's set of IFC file paths that cannot be checked is refreshed first, so
                // that IsChecksAvailable evaluates current paths rather than stale ones.
                foreach (JsRuleQuery rule in rules) {
                    UpdateNotAvailableToCheckIfcFilePaths(rule);
                }

                IsChecksAvailable(rules);

            } catch (Exception x) {
                McContext.DebugOutputMessage(x);
            }
        }
        #endregion

        #region Обработчики
        private void DataGridWithTextBoxesAndComboBoxes_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            // Only text-box editors that have a paired combo box (found by
            // GetCorrespondingComboBox) are customised; other editors keep the default DataGrid
            // behaviour.
            if (e is null || !(e.EditingElement is TextBox))
            {
                return;
            }

            var textBox = (TextBox)e.EditingElement;
            var comboBox = GetCorrespondingComboBox(textBox);

            if (comboBox is null)
            {
                return;
            }

            // FindResource with the TextBox type as key fetches the implicit TextBox style. A
            // derived Style based on it keeps every inherited setter and only overrides MinHeight
            // to 0 so the editor fits the row.
            object resourceTextBox = FindResource(typeof(TextBox));

            // сбрасываем минимальную высоту у текстового поля
            if (resourceTextBox is Style)
            {
                Style style = new Style(typeof(TextBox), (Style)resourceTextBox);
                style.Setters.Add(new Setter(MinHeightProperty, 0d));

                // Only the filter-condition combo box in the grid column whose SortMemberPath is
                // "Value" gets AcceptsReturn, which lets Enter insert line breaks in that cell's
                // text.
                if (comboBox.Name == "comboBoxFilterCondition" && sender is DataGrid)
                {
                    DataGrid dataGridWithFilters = (DataGrid)sender;
                    DataGridColumn column = dataGridWithFilters.CurrentCell.Column;

                    if (column != null && column.SortMemberPath == "Value")
                    {
                        style.Setters.Add(new Setter(TextBox.AcceptsReturnProperty, true));
                    }
                }

                textBox.Style = style;
            }

            // PreviewKeyDown lets the Down arrow move focus into the paired combo box when its
            // drop-down is open.
            textBox.PreviewKeyDown += TextBoxInDataGridCellWithComboBox_PreviewKeyDown;

            // при вводе обрабатывается TextBox
            textBox.TextChanged += new TextChangedEventHandler((sen, ev) =>
            {
                // The flag marks text that the combo box selection just wrote. That single change
                // is consumed: the flag is reset and the caret is moved to the end. Any other
                // change, such as the user typing, filters the combo box items by the current
                // text.
                if (m_isTextBoxParameterNameTextChangedByComboBox)
                {
                    m_isTextBoxParameterNameTextChangedByComboBox = false;
                    MoveTextBoxCaretToEnd(textBox);
                }
                else
                {
                    FilterComboBoxItemsByTextBoxText(comboBox, textBox);
                }
            });
        }


        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only committed edits mark the document as changed; a cancelled edit
            // (DataGridEditAction.Cancel, e.g. Escape) does not.
            if (sender is DataGrid && e != null && e.EditAction == DataGridEditAction.Commit)
            {
                Initializer.SetDocumentChangedByCheckIMPanels();
            }
        }


        private void DataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape clears the whole row selection of the grid that raised the event.
            if (sender is DataGrid && e.Key == Key.Escape)
            {
                ((DataGrid)sender).UnselectAll();
            }
        }


        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // While no drop-down is open, the wheel event is swallowed here and re-raised on the
            // grid's logical parent, so the outer container scrolls instead of the grid. While
            // m_isDropDownOpen is true the event is left untouched so the open list can scroll
            // itself.
            if (!m_isDropDownOpen && !e.Handled)
            {
                e.Handled = true;

                if (sender is DataGrid)
                {
                    DataGrid dg = (DataGrid)sender;
                    ForwardMouseWheelEventToParentUIElement(dg, dg.Parent, e);
                }
            }
        }


        private void DataGridCellTextBoxWithComboBoxProperty_Loaded(object sender, RoutedEventArgs e)
        {
            // Gives the cell the property-column name constant; the sibling handler below differs
            // only in using the value-column constant.
            if (sender is DataGridCell)
            {
                ((DataGridCell)sender).Name = DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME;
            }
        }


        private void DataGridCellTextBoxWithComboBoxValue_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGridCell)
            {
                ((DataGridCell)sender).Name = DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_VALUE_NAME;
            }
        }


        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // isOpened becomes true only when Process.Start returns without throwing. Every other
            // path ends in the failure notification: a sender that is not a Hyperlink, a null
            // NavigateUri, a string that is not a well-formed absolute URI (e.g. a relative
            // "docs/help"), or an exception.
            bool isOpened = false;

            try
            {
                if (sender is Hyperlink)
                {
                    Hyperlink hyperlinkSender = (Hyperlink)sender;

                    if (hyperlinkSender.NavigateUri != null)
                    {
                        string hyperlink = hyperlinkSender.NavigateUri.ToString();

                        if (Uri.IsWellFormedUriString(hyperlink, UriKind.Absolute))
                        {
                            // UseShellExecute = true hands the URI to the shell, which opens it
                            // with the handler registered for its scheme, such as the default
                            // browser for http.
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = hyperlink,
                                UseShellExecute = true
                            });

                            isOpened = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            if (!isOpened)
            {
                McContext.ShowNotification(DalmeDex.Properties.Resources.IDS_FAILED_TO_FOLLOW_HYPERLINK);
            }
        }


        private void ListViewParameters_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same forwarding rule as the DataGrid wheel handler: while a drop-down is open the
            // event is not handled, so the drop-down keeps the wheel.
            if (m_isDropDownOpen)
            {
                return;
            }

            if (!e.Handled)
            {
                e.Handled = true;

                if (sender is ListView)
                {
                    ListView lv = (ListView)sender;
                    ForwardMouseWheelEventToParentUIElement(lv, lv.Parent, e);
                }
            }
        }


        private void ForwardMouseWheelEventToParentUIElement(object sourceObject, object sourceObjectParent, MouseWheelEventArgs e)
        {
            if (sourceObject != null &&
                sourceObjectParent is UIElement &&
                e != null)
            {
                // A new MouseWheelEventArgs is built by copying the device, timestamp and delta,
                // because the original args were already marked handled by the caller. The
                // RoutedEvent is set to the bubbling MouseWheel event and the Source to the inner
                // control. Nothing is raised when e is null or the parent is not a UIElement, e.g.
                // null.
                var eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArgs.RoutedEvent = MouseWheelEvent;
                eventArgs.Source = sourceObject;
                ((UIElement)sourceObjectParent).RaiseEvent(eventArgs);
            }
        }


        private void ListViewObjectFilters_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Identical to the parameters list handler: wheel events from the filters list are
            // forwarded to its parent unless a drop-down is open.
            if (m_isDropDownOpen)
            {
                return;
            }

            if (!e.Handled)
            {
                e.Handled = true;

                if (sender is ListView)
                {
                    ListView lv = (ListView)sender;
                    ForwardMouseWheelEventToParentUIElement(lv, lv.Parent, e);
                }
            }
        }


        private void ObjectTypes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any collection change (add, remove, move, replace or reset) of the object types
            // marks the document as changed.
            Initializer.SetDocumentChangedByCheckIMPanels();
        }


        private void TextBoxFolderEditMode_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox && ((TextBox)sender).DataContext is JsRuleQuery)
            {
                JsRuleQuery jsRQ = (JsRuleQuery)((TextBox)sender).DataContext;

                // Enter writes the box text into the folder name and leaves edit mode. Escape
                // leaves edit mode without copying the text. Because both clear IsFolderEditMode,
                // the focus-loss handler below does not write the name a second time.
                if (e.Key == Key.Enter)
                {
                    jsRQ.Name = ((TextBox)sender).Text;
                    jsRQ.IsFolderEditMode = false;
                }
                else if (e.Key == Key.Escape)
                {
                    jsRQ.IsFolderEditMode = false;
                }
            }
        }


        private void TextBoxFolderEditMode_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = (TextBox)sender;

                // The Visibility property is read instead of the new value in e. On becoming
                // visible, the box is refilled with the current name (dropping text left from an
                // earlier edit), focused and fully selected, so typing replaces the name.
                if (tb.Visibility == Visibility.Visible && tb.DataContext is JsRuleQuery)
                {
                    tb.Text = ((JsRuleQuery)tb.DataContext).Name;
                    tb.Focus();
                    tb.SelectAll();
                }
            }
        }


        private void TextBoxFolderEditMode_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = (TextBox)sender;

                // Focuses a box that is already visible when it loads; unlike the visibility
                // handler, it neither refills nor selects the text.
                if (tb.Visibility == Visibility.Visible)
                {
                    tb.Focus();
                }
            }
        }


        private void TextBoxFolderEditMode_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox && ((TextBox)sender).DataContext is JsRuleQuery)
            {
                JsRuleQuery jsRQ = (JsRuleQuery)((TextBox)sender).DataContext;

                // Losing focus while still in edit mode commits the typed text just as Enter does;
                // the IsFolderEditMode check keeps this from overwriting the name after Enter or
                // Escape already ended the edit.
                if (jsRQ.IsFolderEditMode)
                {
                    jsRQ.Name = ((TextBox)sender).Text;
                    jsRQ.IsFolderEditMode = false;
                }
            }
        }


        private void TextBoxInDataGridCellWithComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The Down arrow moves focus into the combo box only when its drop-down is already
            // open; the key event is not marked handled either way.
            if (e.Key == Key.Down && sender is TextBox)
            {
                TextBox tb = (TextBox)sender;
                ComboBox cb = GetCorrespondingComboBox(tb);

                if (cb != null)
                {
                    if (cb.IsDropDownOpen)
                    {
                        cb.Focus();
                    }
                }
            }
        }


        private void TextBoxParameter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // переход на выпадающий список при нажатии стрелки вниз
            if (e.Key == Key.Down && sender is TextBox)
            {
                TextBox tb = (TextBox)sender;

                if (tb.Parent is FrameworkElement)
                {
                    // The combo box is looked up by the name COMBOBOX_PARAMETER_NAME through
                    // FindName on the text box's logical parent, so the box and the combo box must
                    // share that parent's name scope.
                    object objComboBox = ((FrameworkElement)tb.Parent).FindName(COMBOBOX_PARAMETER_NAME);

                    if (objComboBox is ComboBox)
                    {
                        ComboBox comboBoxParameter = (ComboBox)objComboBox;

                        if (comboBoxParameter.IsDropDownOpen)
                        {
                            comboBoxParameter.Focus();
                        }
                    }
                }
            }
        }


        private void TextBoxParameter_KeyDown(object sender, KeyEventArgs e)
        {
            // закрытие выпадающего списка при нажатии Escape в текстовом поле
            if (e.Key == Key.Escape && sender is TextBox)
            {
                TextBox tb = (TextBox)sender;

                if (tb.Parent is FrameworkElement)
                {
                    object objComboBox = ((FrameworkElement)tb.Parent).FindName(COMBOBOX_PARAMETER_NAME);

                    if (objComboBox is ComboBox)
                    {
                        ComboBox comboBoxParameter = (ComboBox)objComboBox;

                        // Escape only closes an open drop-down; the text in the box is left as it
                        // is.
                        if (comboBoxParameter.IsDropDownOpen)
                        {
                            comboBoxParameter.IsDropDownOpen = false;
                        }
                    }
                }
            }
        }


        private void TextBoxParameter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same flag protocol as the grid editor handler: a change written by the combo box is
            // consumed once without filtering, but here the caret is not moved.
            if (m_isTextBoxParameterNameTextChangedByComboBox)
            {
                m_isTextBoxParameterNameTextChangedByComboBox = false;
            }
            else
            {
                if (sender is TextBox)
                {
                    TextBox tb = (TextBox)sender;

                    if (tb.Parent is FrameworkElement)
                    {
                        object objComboBox = ((FrameworkElement)tb.Parent).FindName(COMBOBOX_PARAMETER_NAME);

                        if (objComboBox is ComboBox)
                        {
                            ComboBox comboBoxParameter = (ComboBox)objComboBox;
                            FilterComboBoxItemsByTextBoxText(comboBoxParameter, tb);
                        }
                    }
                }
            }
        }


        private void TextBoxName_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox && ((TextBox)sender).DataContext is JsRuleQuery)
            {
                JsRuleQuery jsRQ = (JsRuleQuery)((TextBox)sender).DataContext;

                // m_createdJsRuleQuery marks a newly created rule. The first of its name boxes to
                // load takes focus and the marker is cleared, so later loads of the same rule's
                // box do not take focus again.
                if (m_createdJsRuleQuery != null && m_createdJsRuleQuery == jsRQ)
                {
                    ((TextBox)sender).Focus();
                    m_createdJsRuleQuery = null;
                }
            }
        }


        private void TextBlockParameterName_Loaded(object sender, RoutedEventArgs e)    // расширение колонки имени параметра в таблице,
        {                                                                               // если текущая ширина колонки меньше размера текста имени с учётом маркеров (if-1, if-2, ...)
            if (sender is TextBlock)
            {
                TextBlock tb = (TextBlock)sender;
                // The measured text width is applied to every generated row of the enclosing
                // ListView, not only to the row holding this TextBlock, so all rows share one
                // column width.
                double width = MeasureTextBlockText(tb).Width;
                DependencyObject lvObj = Utils.GetVisualParentOfType(tb, typeof(ListView));

                if (lvObj is ListView)
                {
                    ListView lv = (ListView)lvObj;

                    // The loop casts each item, so the list must hold only JsRuleQueryParameter
                    // objects. Rows without a generated container, where ContainerFromItem returns
                    // null, are skipped.
                    foreach (JsRuleQueryParameter jsRQp in lv.Items)
                    {
                        DependencyObject dep = lv.ItemContainerGenerator.ContainerFromItem(jsRQp);

                        if (dep is ListViewItem)
                        {
                            ListViewItem lvi = (ListViewItem)dep;
                            object dfnt = lvi.Template.FindName(
                                "columnDefinitionParameterName",
                                lvi);

                            if (dfnt is ColumnDefinition)
                            {
                                ColumnDefinition cd = (ColumnDefinition)dfnt;

                                // Skips only columns whose width is absolute and already at least
                                // the measured width, so columns are never narrowed. Example with
                                // measured width 120: an absolute 100 becomes 120, an absolute 150
                                // is kept, and an Auto or star width is replaced by an absolute
                                // 120.
                                if (cd.Width.IsAbsolute && (!cd.Width.IsAbsolute || cd.Width.Value >= width))
                                {
                                    continue;
                                }

                                cd.Width = new GridLength(width);
                            }
                        }
                    }
                }
            }
        }


        #region Drag-n-Drop
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)     // запоминание изначальных координат мыши
        {
            // GetPosition(null) measures relative to the window root; PreviewMouseMove uses the
            // same reference, so the two points are comparable.
            m_startDragPoint = e.GetPosition(null);
        }


        private void TreeView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // While a drag is active, every mouse move re-applies the size-all cursor.
            System.Windows.Forms.Cursor cursor = Forms.Cursors.SizeAll;

            if (m_jsRQDragged != null)
            {
                Forms.Cursor.Current = cursor;
            }
            else if (e.LeftButton == MouseButtonState.Pressed &&
                e.OriginalSource is Border &&
                ((Border)e.OriginalSource).Name == "borderTreeViewItem")
            {
                PointF currentPointerPosition = e.GetPosition(null);                                // получение текущих координат мыши
                // A drag starts only when the pointer moves past the system minimum drag distance
                // on either axis. Example: starting at (100,100) with a minimum of 4, moving to
                // (103,106) gives a Y difference of 6 > 4, so the drag starts.
                if (Math.Abs(currentPointerPosition.X - m_startDragPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(currentPointerPosition.Y - m_startDragPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // The dragged item is the tree's selected item, not necessarily the one under
                    // the pointer. The root, whose Parent is null, can never be dragged.
                    if (treeView != null && treeView.SelectedItem is JsRuleQuery)
                    {
                        JsRuleQuery jsRQ = (JsRuleQuery)treeView.SelectedItem;

                        if (jsRQ.Parent != null)
                        {
                            m_jsRQDragged = jsRQ;
                            Forms.Cursor.Current = cursor;
                        }
                    }
                }
            }
        }


        private void TreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Without an active document representation nothing happens, and any drag state is
            // left as it is.
            if (ActiveDocRep == null)
            {
                return;
            }

            // Отпускание кнопки мыши вне TreeViewItem, если источник - TreeView: сброс выделения
            if (sender is TreeView)
            {
                // A release on an empty area of this tree, a Grid whose visual ancestor is the
                // sender, clears the selection. Any drag in progress is then cancelled without
                // moving anything.
                if (e.OriginalSource is Grid)
                {
                    object tv = Utils.GetVisualParentOfType(((Grid)e.OriginalSource), typeof(TreeView));

                    if (tv != null && tv == (TreeView)sender)
                    {
                        ResetTreeViewSelection();
                    }

                    if (m_jsRQDragged != null)
                    {
                        m_jsRQDragged = null;
                        Forms.Cursor.Current = Forms.Cursors.Default;
                    }
                }
                else if (m_jsRQDragged != null)
                {
                    // Если отпускание кнопки мыши и перетаскивание с PreviewMouseLeftButtonDown
                    object tvi = Utils.GetVisualParentOfType((DependencyObject)e.OriginalSource, typeof(TreeViewItem));

                    if (tvi is TreeViewItem && ((TreeViewItem)tvi).DataContext is JsRuleQuery)
                    {
                        JsRuleQuery jsRQCurrent = (JsRuleQuery)((TreeViewItem)tvi).DataContext;

                        // Папку нельзя перенести в правило
                        if (!(m_jsRQDragged.IsFolder && !jsRQCurrent.IsFolder))
                        {
                            // Dropping an item onto itself or onto its current parent does
                            // nothing.
                            if (m_jsRQDragged != jsRQCurrent && m_jsRQDragged.Parent != jsRQCurrent)
                            {
                                ObservableCollection<JsRuleQuery> subTreeJsRQ = Initializer.CheckIMSharedPanelsData.GetAllRules(m_jsRQDragged.Children);

                                // Dropping into its own subtree is refused: the target must not be
                                // among the rules collected from the dragged item's children. A
                                // null result also blocks the move.
                                if (subTreeJsRQ != null && !subTreeJsRQ.Contains(jsRQCurrent))
                                {
                                    // Walks up from the current parent to the nearest folder
                                    // ancestor; the move goes ahead only if such a folder exists.
                                    JsRuleQuery ifFolder = m_jsRQDragged.Parent;

                                    while (ifFolder != null)
                                    {
                                        if (ifFolder.IsFolder)
                                        {
                                            break;
                                        }

                                        ifFolder = ifFolder.Parent;
                                    }

                                    if (ifFolder != null)
                                    {
                                        // Earlier check results are cleared before the move: issue
                                        // count 0, status null and the report entry removed. This
                                        // is done for the dragged item and, when it is a rule, for
                                        // every rule collected below it; for a folder only the
                                        // folder itself is cleared.
                                        List<JsRuleQuery> rulesListForClearingErrors = new List<JsRuleQuery>() { m_jsRQDragged };

                                        if (!m_jsRQDragged.IsFolder)
                                        {
                                            rulesListForClearingErrors.AddRange(Initializer.CheckIMSharedPanelsData.GetAllRules(m_jsRQDragged.Children));
                                        }

                                        foreach (JsRuleQuery jrq in rulesListForClearingErrors)
                                        {
                                            jrq.UnresolvedIssuesCount = 0;
                                            jrq.CheckDoneStatus = null;
                                            CheckIMReportsDictRemove(jrq.Guid);
                                        }

                                        // The item is removed from its old parent's children
                                        // before InsertRuleOrFolder places it relative to the drop
                                        // target.
                                        m_jsRQDragged.Parent.Children.Remove(m_jsRQDragged);

                                        if (m_jsRQDragged.Parent.Children.Any())
                                        {
                                            m_jsRQDragged.Parent.Children.First().IsEnabled = m_jsRQDragged.Parent.Children.First().IsEnabled;
                                        }

                                        InsertRuleOrFolder(m_jsRQDragged, jsRQCurrent);
                                    }
                                }
                            }
                        }
                    }

                    // On every drop path, whether the move happened or was refused, the drag state
                    // is cleared, numbering is recomputed over all of the document's rules, and
                    // the cursor is restored.
                    m_jsRQDragged = null;
                    UpdateRulesNumbering(ActiveDocRep.CheckIMRules, null, null);
                    Forms.Cursor.Current = Forms.Cursors.Default;
                }
            }
        }


        private void TreeView_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the tree cancels the drag, and the item stays where it was.
            if (m_jsRQDragged != null)
            {
                m_jsRQDragged = null;
                Forms.Cursor.Current = Forms.Cursors.Default;
            }
        }
        #endregion Drag-n-Drop


        private void TreeView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only the first ScrollViewer that raises ScrollChanged inside the tree is kept; later
            // events are ignored. The size handler reads it to know whether a vertical scroll bar
            // is showing.
            if (m_treeViewScrollViewer != null)
            {
                return;
            }

            if (e != null && e.OriginalSource is ScrollViewer)
            {
                ScrollViewer scrollViewer = (ScrollViewer)e.OriginalSource;
                m_treeViewScrollViewer = scrollViewer;
            }
        }


        private void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem)
            {
                TreeViewItem currentJsRQ = (TreeViewItem)sender;

                if (currentJsRQ.DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsRQCurrent = (JsRuleQuery)currentJsRQ.DataContext;
                    // Each rule stores the ItemContainerGenerator of its container's parent: a
                    // TreeViewItem for nested rules or the TreeView for top-level ones. If the
                    // parent is neither, the stored generator is left unchanged.
                    DependencyObject parentJsRQ = GetTviParent(currentJsRQ);

                    if (parentJsRQ is TreeViewItem)
                    {
                        jsRQCurrent.ItemContainerGenerator = ((TreeViewItem)parentJsRQ).ItemContainerGenerator;
                    }
                    else if (parentJsRQ is TreeView)
                    {
                        jsRQCurrent.ItemContainerGenerator = ((TreeView)parentJsRQ).ItemContainerGenerator;
                    }
                }
            }
        }


        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Transient graphics are hidden on every selection change, before the new selection is
            // examined.
            if (m_transientGraphics != null)
            {
                m_transientGraphics.HideAll();
            }

            if (sender is TreeView && ((TreeView)sender).SelectedItem is JsRuleQuery) // выбран элемент
            {
                JsRuleQuery jsRQCurrent = (JsRuleQuery)(((TreeView)sender).SelectedItem);
                // The delete button state is updated only when the selection is a JsRuleQuery;
                // other selections leave it as it was.
                ButtonStateProvider.ButtonState.ButtonDeleteEnabled = jsRQCurrent.Parent != null; // для запрета удаления при выделении корня

                // When ShowReport returns true the displayed reports are kept. In every other case
                // (no selection, a non-rule item, or ShowReport returning false) the reports
                // collection is cleared.
                if (Initializer.CheckIMSharedPanelsData.ShowReport(jsRQCurrent))
                {
                    return;
                }
            }

            Initializer.CheckIMSharedPanelsData.Reports.Clear();
        }


        private void TreeViewItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is TreeViewItem)
            {
                TreeViewItem currentJsRQ = (TreeViewItem)sender;

                if (currentJsRQ.DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsRQCurrent = (JsRuleQuery)currentJsRQ.DataContext;
                    Point currentTreeViewItemOrigin = currentJsRQ.TransformToAncestor(treeView).Transform(new Point(0, 0));
                    double width = 0;

                    if (m_treeViewScrollViewer != null)
                    {
                        width = m_treeViewScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible ?
                            SystemParameters.VerticalScrollBarWidth : 0;

                    }

                    // The available width is the tree width minus the item's horizontal offset,
                    // the scroll bar width when the bar is visible, and a fixed 24. Example: 300 −
                    // 40 − 17 − 24 = 219. A negative result is clamped to 0.
                    double realWidth = treeView.ActualWidth - currentTreeViewItemOrigin.X - width - 24;
                    // Корректировка макс. доступной ширины элемента дерева
                    jsRQCurrent.ActualWidth = realWidth > 0 ? realWidth : 0;
                }
            }
        }


        /// <summary>
        /// Переключает режим редактирования правила по двойному щелчку.
        /// </summary>
        private void TreeViewItem_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e != null && e.OriginalSource != null)
            {
                // TextBoxView is the type name of the element that renders text inside a WPF
                // TextBox; double-clicks there are left unhandled so they keep selecting text.
                Type type = e.OriginalSource.GetType();

                // Двойной щелчок внутри текстового поля не обрабатывается
                if (type != null && type.Name == "TextBoxView")
                {
                    return;
                }
            }

            // From here on the event counts as handled even when the toggle is refused by a later
            // check.
            e.Handled = true;

            if (treeView.SelectedItem is JsRuleQuery && sender is TreeViewItem && ((TreeViewItem)sender).DataContext is JsRuleQuery)
            {
                // Only the item whose rule is currently selected toggles; any other item that
                // receives the double-click returns here.
                if (treeView.SelectedItem != ((TreeViewItem)sender).DataContext)
                {
                    return;
                }
            }

            // двойной щелчок по значкам, кнопкам, ячейкам таблиц и флажкам не переключает режим редактирования
            if (e != null && e.Device != null)
            {
                object target = e.Device.Target;

                // Double-clicks on a Path (an icon shape) or on a Border wrapping one leave edit
                // mode unchanged.
                if (e != null && e.Device != null && target is Path ||
                    target is Border && ((Border)target).Child is Path)
                {
                    return;
                }

                bool isFilterButton = target is TextBlock && ((TextBlock)target).Parent is Button;
                bool isDataGridCell = target is TextBlock && ((TextBlock)target).Parent is DataGridCell;
                bool isCheckBoxContent = target is TextBlock && ((TextBlock)target).TemplatedParent is ContentPresenter &&
                    ((ContentPresenter)((TextBlock)target).TemplatedParent).TemplatedParent is CheckBox;
                bool isNotTextBlockOrHeader = !(target is TextBlock) &&
                    !(target is Border && ((Border)target).Name == "borderTreeViewItem");

                // Together these checks allow a toggle only on a plain TextBlock or on the header
                // border named borderTreeViewItem; text in buttons, grid cells and check box
                // content is excluded.
                if (isFilterButton || isDataGridCell || isCheckBoxContent || isNotTextBlockOrHeader)
                {
                    return;
                }
            }

            if (sender is TreeViewItem && ((TreeViewItem)sender).DataContext is JsRuleQuery)
            {
                JsRuleQuery jsRQ = (JsRuleQuery)((TreeViewItem)sender).DataContext;
                // Highlighting is removed for folders and rules alike, but only rules flip
                // IsRuleEditMode; folders never enter rule edit mode here.
                jsRQ.IsHighlighted = false;

                if (!jsRQ.IsFolder)
                {
                    jsRQ.IsRuleEditMode = !jsRQ.IsRuleEditMode;
                }
            }
        }


        /// <summary>
        /// Обновление подсветки правил по отчётам после раскрытия элемента дерева
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded is a bubbling routed event, so marking it handled keeps the same handler on
            // ancestor items from re-running the rehighlighting for this one expansion.
            e.Handled = true;
            RehighlightRulesByReports();
        }


        /// <summary>
        /// Обновление подсветки правил по отчётам после сворачивания элемента дерева
        /// </summary>
        private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsed bubbles like Expanded, so marking it handled likewise limits the
            // rehighlighting to a single run per collapse.
            e.Handled = true;
            RehighlightRulesByReports();
        }
        #endregion Обработчики
    }
}
