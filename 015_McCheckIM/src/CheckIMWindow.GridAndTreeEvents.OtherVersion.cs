/*
 * Handles the check panel's UI events: its data grids, parameter and filter lists, folder and rule
 * name text boxes, and the rule tree. For grids, the handlers style and wire the text box editors
 * that have a paired combo box, mark the document as changed on committed edits or string
 * collection changes, and forward mouse wheel events to the parent unless a drop-down is open. The
 * tree handlers implement drag and drop in a fixed order: PreviewMouseLeftButtonDown records a
 * start point, PreviewMouseMove sets m_jsRQDragged once the system drag threshold is passed, and
 * MouseUp moves the item and renumbers the rules. MouseLeave cancels the drag. The flag
 * m_isTextBoxParameterNameTextChangedByComboBox is shared by two TextChanged paths and lets one
 * text change written by a combo box skip filtering. Other handlers keep reports, highlighting,
 * edit modes and name widths in step with selection, expansion and size changes.
 */
using DalmeDex;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Runtime;
using McCheckIM.ReportClasses;
using McCheckIM.RuleClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using McCheckIM.Properties;

using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Input;
using System.Windows.Documents;
using ComboBox = System.Windows.Controls.ComboBox;
using ListBox = System.Windows.Controls.ListBox;
using ListView = System.Windows.Controls.ListView;
using ListViewItem = System.Windows.Controls.ListViewItem;
using TextBox = System.Windows.Controls.TextBox;
using TreeView = System.Windows.Controls.TreeView;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using System.Windows.Forms;
using System.Collections.ObjectModel;


namespace McCheckIM
{
    public partial class CheckIMWindow : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Используется при загрузке таблиц с колонками с текстовыми полями, содержащими в себе выпадающие списки
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGrid)
            {
                DataGrid dataGrid = (DataGrid)sender;
                // Committed cell edits go through DataGrid_CellEditEnding, which flags the
                // document as changed.
                dataGrid.CellEditEnding += DataGrid_CellEditEnding;
                // Only a plain string collection is watched; adding, removing or replacing an
                // entry reaches ObjectTypes_CollectionChanged, while any other item source type
                // gets no collection hook.
                if (dataGrid.ItemsSource is ObservableCollection<string>)
                {
                    ((ObservableCollection<string>)dataGrid.ItemsSource).CollectionChanged += ObjectTypes_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Вызывается при обработке события, когда ячейка таблицы с текстовыми полями и выпадающими списками готовится к редактированию
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметры события</param>
        private void DataGridWithTextBoxesAndComboBoxes_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            // Only text box editors are handled, and only when GetCorrespondingComboBox returns a
            // combo box; otherwise the editor gets no new style, key handler or text handler.
            if (e != null && e.EditingElement is System.Windows.Controls.TextBox)
            {
                TextBox textBox = (TextBox)e.EditingElement;
                ComboBox comboBox = GetCorrespondingComboBox(textBox);
                if (comboBox != null)
                {
                    // The new style is based on the TextBox style found through the resource
                    // lookup, so the editor keeps the shared look, and MinHeight is set to 0 to
                    // lift any minimum height the base style sets.
                    object style = FindResource(typeof(System.Windows.Controls.TextBox));
                    if (style is Style)
                    {
                        Style newStyle = new Style(typeof(TextBox), (Style)style);
                        newStyle.Setters.Add(new Setter(MinHeightProperty, 0.0));
                        // Enter inserts a new line instead of reaching the grid only in the
                        // filter-condition grid's column whose sort path is "Value"; every other
                        // column keeps single-line editing.
                        if (comboBox.Name == "comboBoxFilterCondition" && sender is DataGrid)
                        {
                            DataGrid dataGrid = (DataGrid)sender;
                            if (dataGrid.CurrentCell.Column != null)
                            {
                                if (dataGrid.CurrentCell.Column.SortMemberPath == "Value")
                                {
                                    newStyle.Setters.Add(new Setter(System.Windows.Controls.Primitives.TextBoxBase.AcceptsReturnProperty, true));
                                }
                            }
                        }
                        // When the looked-up resource is not a Style, the editor keeps its current
                        // style but still gets the key and text handlers below.
                        textBox.Style = newStyle;
                    }
                    textBox.PreviewKeyDown += TextBoxInDataGridCellWithComboBox_PreviewKeyDown;
                    // Each text change re-filters the paired combo box. When the text was just
                    // written by the combo box, the shared flag is consumed instead: it is reset
                    // to false, the caret moves to the end of the new text, and no filtering runs
                    // for that change.
                    textBox.TextChanged += (sen, ev) =>
                    {
                        if (m_isTextBoxParameterNameTextChangedByComboBox == true)
                        {
                            m_isTextBoxParameterNameTextChangedByComboBox = false;
                            MoveTextBoxCaretToEnd(textBox);
                            return;
                        }
                        FilterComboBoxItemsByTextBoxText(comboBox, textBox);
                    };
                }
            }
        }

        /// <summary>
        /// Используется при окончании редактирования в ячейке таблицы с параметрами
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void DataGrid_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            if (sender is System.Windows.Controls.DataGrid && e != null)
            {
                // Only commits count as document changes; a cancelled edit leaves the changed
                // state alone.
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        /// <summary>
        /// Снимает выделение с таблицы в том случае, если нажата кнопка Escape
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void DataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is DataGrid && e.Key == Key.Escape)
            {
                ((DataGrid)sender).UnselectAll();
            }
        }

        /// <summary>
        /// Используется при вращении мыши в DataGrid
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // While a drop-down is open the wheel event is left untouched and keeps routing
            // normally.
            if (m_isDropDownOpen)
            {
                return;
            }
            // Otherwise the preview event is marked handled, so the grid's own scrolling does not
            // consume it, and a new wheel event is raised on the grid's logical parent so the
            // surrounding content can scroll instead. An event already handled upstream is not
            // forwarded.
            if (e.Handled == false)
            {
                e.Handled = true;
                if (sender is System.Windows.Controls.DataGrid)
                {
                    DataGrid dataGrid = (DataGrid)sender;
                    ForwardMouseWheelEventToParentUIElement(dataGrid, dataGrid.Parent, e);
                }
            }
        }

        /// <summary>
        /// Используется при загрузке элемента с текстовым полем, содержащего выпадающий список свойств объекта
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void DataGridCellTextBoxWithComboBoxProperty_Loaded(object sender, RoutedEventArgs e)
        {
            // The cell is marked only through its Name, using a different constant from the
            // value-cell handler below, so property cells and value cells can be told apart by
            // name.
            if (sender is DataGridCell)
            {
                ((DataGridCell)sender).Name = DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME;
            }
        }

        /// <summary>
        /// Используется при загрузке элемента с текстовым полем, содержащего выпадающий список значений свойства объекта
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void DataGridCellTextBoxWithComboBoxValue_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGridCell)
            {
                ((DataGridCell)sender).Name = DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_VALUE_NAME;
            }
        }

        /// <summary>
        /// Вызывается при обработке события нажатия на гиперссылку. Открывает браузер по умолчанию с веб-страницей, указанной в гиперссылке.
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // isHandled becomes true only after Process.Start returns. Every other path, such as a
            // sender that is not a Hyperlink, a missing or relative URI, or an exception, ends in
            // the same failure notification.
            bool isHandled = false;
            try
            {
                if (sender is Hyperlink)
                {
                    Hyperlink hyperlink = (Hyperlink)sender;
                    if (hyperlink.NavigateUri != null)
                    {
                        string uri = hyperlink.NavigateUri.ToString();
                        // Only absolute, well-formed URIs are opened; a relative link goes
                        // straight to the failure notification.
                        if (Uri.IsWellFormedUriString(uri, UriKind.Absolute))
                        {
                            // With UseShellExecute the operating system opens the URI with its
                            // registered default handler, such as the default browser for an http
                            // address.
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                            {
                                FileName = hyperlink.NavigateUri.ToString(),
                                UseShellExecute = true
                            });
                            isHandled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception goes only to debug output; the user sees the generic notification
                // below.
                McContext.DebugOutputMessage(ex);
            }
            if (isHandled == false)
            {
                McContext.ShowNotification(Properties.Resources.IDS_FAILED_TO_FOLLOW_HYPERLINK);
            }

        }

        /// <summary>
        /// Используется при вращении мыши в ListView параметров
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void ListViewParameters_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same forwarding rule as DataGrid_PreviewMouseWheel, applied to the parameters list.
            if (m_isDropDownOpen)
            {
                return;
            }
            if (e.Handled == false)
            {
                e.Handled = true;
                if (sender is ListView)
                {
                    ListView listView = (ListView)sender;
                    ForwardMouseWheelEventToParentUIElement(listView, listView.Parent, e);
                }
            }
        }

        /// <summary>
        /// Передает событие вращения мыши родительскому элементу
        /// </summary>
        /// <param name="sourceObject">Источник события</param>
        /// <param name="sourceObjectParent">Родительский элемент источника события</param>
        /// <param name="e">Аргументы события</param>
        private void ForwardMouseWheelEventToParentUIElement(object sourceObject, object sourceObjectParent, MouseWheelEventArgs e)
        {
            // Nothing is raised unless the parent is a UIElement, because RaiseEvent is defined
            // there. A null or non-UIElement parent drops the wheel event, which the callers have
            // already marked handled.
            if (sourceObject != null && sourceObjectParent is System.Windows.UIElement && e != null)
            {
                // A new argument object is built because the original is already handled and
                // belongs to the preview event. The copy keeps the device, timestamp and delta,
                // switches to the bubbling MouseWheel event, and reports the grid or list as its
                // source.
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sourceObject;
                ((System.Windows.UIElement)sourceObjectParent).RaiseEvent(eventArg);
            }
        }

        /// <summary>
        /// Используется при вращении мыши в ListView по фильтрации к параметрам объекта
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void ListViewObjectFilters_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same forwarding rule as the other wheel handlers, applied to the object-filter list.
            if (m_isDropDownOpen)
            {
                return;
            }
            if (e.Handled == false)
            {
                e.Handled = true;
                if (sender is ListView)
                {
                    ListView listView = (ListView)sender;
                    ForwardMouseWheelEventToParentUIElement(listView, listView.Parent, e);
                }
            }
        }

        /// <summary>
        /// Используется при обработке события изменения коллекции ObjectType, отмечает документ как измененный
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void ObjectTypes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any change to the watched collection, including a clear, flags the document; the
            // event details are not inspected.
            Initializer.SetDocumentChangedByCheckIMPanels();
        }

        /// <summary>
        /// Используется при окончании изменения названия папки при нажатии клавиши Enter или при отмене изменения клавишей Escape
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void TextBoxFolderEditMode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed text as the folder name and leaves edit mode, Escape leaves
            // edit mode with the name unchanged, and other keys pass through; senders whose
            // DataContext is not a JsRuleQuery are ignored.
            if (sender is System.Windows.Controls.TextBox)
            {
                if (((System.Windows.Controls.TextBox)sender).DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsQr = (JsRuleQuery)((System.Windows.Controls.TextBox)sender).DataContext;
                    if (e.Key == Key.Return)
                    {
                        jsQr.Name = ((System.Windows.Controls.TextBox)sender).Text;
                        jsQr.IsFolderEditMode = false;
                    }
                    else if (e.Key == Key.Escape)
                    {
                        // Edit mode is switched off before focus leaves the box, so
                        // TextBoxFolderEditMode_LostKeyboardFocus, which saves only while edit
                        // mode is on, does not write the cancelled text back.
                        jsQr.IsFolderEditMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Используется при появлении текстового поля редактирования названия папки
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void TextBoxFolderEditMode_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;
                // Each time the box becomes visible it is refilled from the current name, focused
                // and fully selected, so typing replaces the whole name and text left over from a
                // cancelled edit is discarded.
                if (textBox.Visibility == System.Windows.Visibility.Visible)
                {
                    if (textBox.DataContext is JsRuleQuery)
                    {
                        textBox.Text = ((JsRuleQuery)textBox.DataContext).Name;
                        textBox.Focus();
                        textBox.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Используется при загрузке текстового поля редактирования названия папки
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void TextBoxFolderEditMode_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;
                // Focus is given only when the box is already Visible at load; unlike the
                // visibility handler, this one neither refills nor selects the text.
                if (textBox.Visibility == System.Windows.Visibility.Visible)
                {
                    textBox.Focus();
                }
            }
        }

        /// <summary>
        /// Используется при окончании изменения названия папки, когда текстовое поле теряет фокус ввода.
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void TextBoxFolderEditMode_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
            {
                if (((System.Windows.Controls.TextBox)sender).DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsQr = (JsRuleQuery)((System.Windows.Controls.TextBox)sender).DataContext;
                    // Clicking elsewhere saves the typed name only while edit mode is still on;
                    // once Enter or Escape has ended it, losing focus changes nothing.
                    if (jsQr.IsFolderEditMode == true)
                    {
                        jsQr.Name = ((System.Windows.Controls.TextBox)sender).Text;
                        jsQr.IsFolderEditMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Используется при нажатии клавишь в текстовом поле ввода в ячейке таблицы с текстовым полем и выпадающим списком
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметры события</param>
        private void TextBoxInDataGridCellWithComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down moves focus into the paired combo box only when its drop-down is already open,
            // so the list can then be walked with the arrow keys; when the list is closed, the key
            // stays with the text box.
            if (e.Key == Key.Down && sender is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;
                ComboBox comboBox = GetCorrespondingComboBox(textBox);
                if (comboBox != null && comboBox.IsDropDownOpen == true) comboBox.Focus();
            }
        }

        /// <summary>
        /// Используется при нажатии клавиш в поле ввода имени параметра
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметры события</param>
        private void TextBoxParameter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down && sender is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;

                // The combo box is looked up by COMBOBOX_PARAMETER_NAME through the text box's
                // logical parent. If the parent is not a FrameworkElement, or the name does not
                // resolve to a ComboBox, the key is ignored.
                if (((System.Windows.Controls.TextBox)sender).Parent is FrameworkElement)
                {
                    object objectParameter = ((FrameworkElement)((System.Windows.Controls.TextBox)sender).Parent).FindName(COMBOBOX_PARAMETER_NAME);
                    if (objectParameter is ComboBox)
                    {
                        ComboBox comboBox = (ComboBox)objectParameter;
                        if (comboBox.IsDropDownOpen == true) comboBox.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Используется при нажатии клавиш в поле ввода имени параметра
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметры события</param>
        private void TextBoxParameter_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape only closes an open parameter drop-down; the text and focus stay as they are.
            if (e.Key == Key.Escape && sender is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;

                if (((System.Windows.Controls.TextBox)sender).Parent is FrameworkElement)
                {
                    object objectParameter = ((FrameworkElement)((System.Windows.Controls.TextBox)sender).Parent).FindName(COMBOBOX_PARAMETER_NAME);
                    if (objectParameter is ComboBox)
                    {
                        ComboBox comboBox = (ComboBox)objectParameter;
                        if (comboBox.IsDropDownOpen == true)
                        {
                            comboBox.IsDropDownOpen = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Используется при изменении текста в поле ввода параметра
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Параметры события</param>
        private void TextBoxParameter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag suppresses exactly one TextChanged call: it is cleared here and filtering
            // is skipped. The cell-editor lambda consumes the same flag, and unlike that lambda
            // this path does not move the caret.
            if (m_isTextBoxParameterNameTextChangedByComboBox == true)
            {
                m_isTextBoxParameterNameTextChangedByComboBox = false;
                return;
            }
            if (sender is System.Windows.Controls.TextBox)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;

                if (((System.Windows.Controls.TextBox)sender).Parent is FrameworkElement)
                {
                    // Typed text filters the combo box found by the same name lookup; if the
                    // lookup fails, no filtering happens.
                    object objectParameter = ((FrameworkElement)((System.Windows.Controls.TextBox)sender).Parent).FindName(COMBOBOX_PARAMETER_NAME);
                    if (objectParameter is ComboBox)
                    {
                        ComboBox comboBox = (ComboBox)objectParameter;
                        FilterComboBoxItemsByTextBoxText(comboBox, textBox);
                    }
                }
            }
        }

        /// <summary>
        /// Используется при появлении элемента для ввода названия проверки
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void TextBoxName_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
            {
                if (((System.Windows.Controls.TextBox)sender).DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsQr = (JsRuleQuery)((System.Windows.Controls.TextBox)sender).DataContext;
                    // Focus goes to the name box only for the rule held in m_createdJsRuleQuery.
                    // The field is then cleared, so later loads of that item's box do not take
                    // focus again.
                    if (m_createdJsRuleQuery != null)
                    {
                        if (m_createdJsRuleQuery == jsQr)
                        {
                            ((System.Windows.Controls.TextBox)sender).Focus();
                            m_createdJsRuleQuery = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Используется при появлении текстового блока в ячейки таблицы параметров
        /// </summary>
        /// <param name="sender">Данные</param>
        /// <param name="e">Параметры</param>
        private void TextBlockParameterName_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBlock)
            {
                System.Windows.Controls.TextBlock textBlock = (System.Windows.Controls.TextBlock)sender;

                // Every parameter row's name column is widened to at least this block's measured
                // width, so as the blocks load the column settles on the widest name. Example:
                // rows at 80 and a new block measuring 120 set all rows to 120, and a later block
                // of 90 changes nothing. A non-absolute width such as Auto or star is always
                // replaced.
                double blockWidth = MeasureTextBlockText(textBlock).Width;

                DependencyObject visualParent = DalmeDex.Utils.GetVisualParentOfType(textBlock, typeof(System.Windows.Controls.ListView));
                if (visualParent is ListView)
                {
                    ListView listView = (ListView)visualParent;
                    foreach (JsRuleQueryParameter item in listView.Items)
                    {
                        // Items without a generated container are skipped, because
                        // ContainerFromItem returns null for them, so this call does not widen
                        // those rows.
                        DependencyObject container = listView.ItemContainerGenerator.ContainerFromItem(item);
                        if (container is ListViewItem)
                        {
                            ListViewItem listViewItem = (ListViewItem)container;
                            // The column is found by name inside each row's control template; a
                            // row whose template has no ColumnDefinition with that name is left as
                            // is.
                            object column = listViewItem.Template.FindName("columnDefinitionParameterName", listViewItem);
                            if (column is ColumnDefinition)
                            {
                                ColumnDefinition columnDefinition = (ColumnDefinition)column;
                                if (columnDefinition.Width.IsAbsolute == false || (columnDefinition.Width.IsAbsolute && columnDefinition.Width.Value < blockWidth))
                                {
                                    columnDefinition.Width = new GridLength(blockWidth);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Используется при нажатии левой кнопки мыши на TreeViewItem
        /// Используется для записи точки начала перемещения мыши при перетаскивании правил или папок
        /// </summary>
        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is taken relative to the window root (null argument), the same
            // reference PreviewMouseMove uses, so the two points can be compared.
            m_startDragPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Используется при перемещении мыши в PreviewMouseMove со зажатой левой кнопкой мыши
        /// Если выполняется перетаскивание мыши, то устанавливает значение m_jsRQDragged и меняет курсор
        /// </summary>
        private void TreeView_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Once a drag is under way, each move only keeps the move cursor set.
            System.Windows.Forms.Cursor myCursor = System.Windows.Forms.Cursors.SizeAll;
            if (m_jsRQDragged != null)
            {
                System.Windows.Forms.Cursor.Current = myCursor;
            }
            else
            {
                // A drag starts only when the left button is held, the pointer is over the item
                // border named borderTreeViewItem, and the pointer has moved past the system drag
                // threshold on either axis. Example: with a threshold of 4, a press at (100,50)
                // followed by a move to (106,51) starts a drag because 6 > 4.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (e.OriginalSource is Border && ((Border)e.OriginalSource).Name == "borderTreeViewItem")
                    {
                        System.Windows.Point mouseMovePoint = e.GetPosition(null);
                        if (Math.Abs(mouseMovePoint.X - m_startDragPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                            Math.Abs(mouseMovePoint.Y - m_startDragPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                        {
                            if (treeView != null)
                            {
                                if (treeView.SelectedItem is JsRuleQuery)
                                {
                                    JsRuleQuery jsRQSelected = (JsRuleQuery)treeView.SelectedItem;
                                    // The dragged item is the tree's current selection, which can
                                    // differ from the item under the pointer, and an item with no
                                    // Parent can never be dragged.
                                    if (jsRQSelected.Parent != null)
                                    {
                                        m_jsRQDragged = jsRQSelected;
                                        System.Windows.Forms.Cursor.Current = myCursor;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Используется при отпускании правила (папки) в TreeView, если происходит обработка результата перетаскивания в TreeView
        /// При этом правило или папка вставляется относительно элемента, на который оно перетащено
        /// </summary>
        private void TreeView_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ActiveDocRep == null)
            {
                return;
            }

            if (sender is TreeView)
            {
                // A release on a bare Grid clears the selection when that grid lies inside this
                // tree, and it cancels any drag without moving anything.
                if (e.OriginalSource is System.Windows.Controls.Grid)
                {
                    var sup = DalmeDex.Utils.GetVisualParentOfType((System.Windows.Controls.Grid)e.OriginalSource, typeof(TreeView));
                    if (sup != null && sup == (TreeView)sender)
                    {
                        ResetTreeViewSelection();
                    }
                    if (m_jsRQDragged != null)
                    {
                        m_jsRQDragged = null;
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                }
                else if (m_jsRQDragged != null)
                {
                    // Otherwise the drop target is the JsRuleQuery of the TreeViewItem that
                    // contains the release point.
                    var result = DalmeDex.Utils.GetVisualParentOfType((DependencyObject)e.OriginalSource, typeof(TreeViewItem));
                    if (result is TreeViewItem)
                    {
                        TreeViewItem tvi = (TreeViewItem)result;
                        if (tvi.DataContext is JsRuleQuery)
                        {
                            JsRuleQuery jsQrTarget = (JsRuleQuery)tvi.DataContext;
                            // The move checks run in order. A folder can be dropped only onto a
                            // folder, while a rule can go onto either. The target must be neither
                            // the dragged item nor its current parent. It must also not be among
                            // the rules GetAllRules collects from the dragged item's children, and
                            // a null result blocks the move too.
                            if (m_jsRQDragged.IsFolder == false || jsQrTarget.IsFolder == true)
                            {
                                if (m_jsRQDragged != jsQrTarget && m_jsRQDragged.Parent != jsQrTarget)
                                {
                                    var jsRules = Initializer.CheckIMSharedPanelsData.GetAllRules(m_jsRQDragged.Children);
                                    if (jsRules != null && !jsRules.Contains(jsQrTarget))
                                    {
                                        // Walks up from the dragged item's parent to the nearest
                                        // folder ancestor; when there is none, the drop is
                                        // ignored.
                                        JsRuleQuery tmp = m_jsRQDragged.Parent;
                                        while (tmp != null)
                                        {
                                            if (tmp.IsFolder) break;
                                            tmp = tmp.Parent;
                                        }
                                        if (tmp != null)
                                        {
                                            // Every moved item loses its issue count, check status
                                            // and stored report, keyed by Guid. A dragged folder
                                            // clears only its own entry, while a dragged rule also
                                            // clears each rule gathered from its children.
                                            List<JsRuleQuery> draggedJsRules = new List<JsRuleQuery> { m_jsRQDragged };
                                            if (!m_jsRQDragged.IsFolder)
                                            {
                                                draggedJsRules.AddRange(Initializer.CheckIMSharedPanelsData.GetAllRules(m_jsRQDragged.Children));
                                            }
                                            foreach (JsRuleQuery rule in draggedJsRules)
                                            {
                                                rule.UnresolvedIssuesCount = 0;
                                                rule.CheckDoneStatus = null;
                                                CheckIMReportsDictRemove(rule.Guid);
                                            }
                                            // The item is detached from its old parent before
                                            // InsertRuleOrFolder places it relative to the target;
                                            // Parent is still read after Remove to reach the
                                            // remaining siblings.
                                            m_jsRQDragged.Parent.Children.Remove(m_jsRQDragged);
                                            if (m_jsRQDragged.Parent.Children.Any())
                                            {
                                                m_jsRQDragged.Parent.Children.First().IsEnabled = m_jsRQDragged.Parent.Children.First().IsEnabled;
                                            }
                                            InsertRuleOrFolder(m_jsRQDragged, jsQrTarget);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Accepted or not, the drag ends here: the dragged item is cleared, the
                    // document's rules are renumbered, and the default cursor returns.
                    m_jsRQDragged = null;
                    UpdateRulesNumbering(ActiveDocRep.CheckIMRules);
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Используется в TreeView при выходе курсора за пределы окна TreeView
        /// Прекращает перетаскивание правил или папок в TreeView
        /// </summary>
        private void TreeView_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the tree cancels a drag without moving anything; a new drag needs a fresh
            // press and move.
            if (m_jsRQDragged != null)
            {
                m_jsRQDragged = null;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Используется при прокручивании содержимого компонента ScrollViewer в TreeView
        /// Сохраняет ссылку на компонент просмотра для TreeView
        /// </summary>
        private void TreeView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only the first ScrollViewer that reports a scroll change is kept, and later events
            // are ignored; until then, size calculations subtract no scroll bar.
            if (m_treeViewScrollViewer != null) return;
            if (e != null)
            {
                if (e.OriginalSource is ScrollViewer)
                {
                    ScrollViewer scrollViewer = (ScrollViewer)e.OriginalSource;
                    m_treeViewScrollViewer = scrollViewer;
                }
            }
        }

        /// <summary>
        /// Используется при появлении элементов в TreeView
        /// </summary>
        private void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem)
            {
                TreeViewItem tvi = (TreeViewItem)sender;
                if (tvi.DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsQr = (JsRuleQuery)tvi.DataContext;
                    // Each rule stores the ItemContainerGenerator of its parent container, which
                    // is the parent item or the tree itself for top-level items and maps that rule
                    // to its own TreeViewItem. When GetTviParent returns neither, the earlier
                    // generator is kept.
                    var parent = GetTviParent(tvi);
                    if (parent is TreeViewItem)
                    {
                        jsQr.ItemContainerGenerator = ((TreeViewItem)parent).ItemContainerGenerator;
                    }
                    else if (parent is TreeView)
                    {
                        jsQr.ItemContainerGenerator = ((TreeView)parent).ItemContainerGenerator;
                    }
                }
            }
        }


        /// <summary>
        /// Используется при выборе элемента в TreeView
        /// Скрывает временную графику, обновляет доступность удаления и показывает отчет выбранного правила, иначе очищает отчеты
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Temporary graphics are hidden on every selection change, before anything else
            // happens.
            if (m_transientGraphics != null)
            {
                m_transientGraphics.HideAll();
            }
            if (sender is TreeView)
            {
                TreeView treeView = (TreeView)sender;
                if (treeView.SelectedItem is JsRuleQuery)
                {
                    JsRuleQuery jsQr = (JsRuleQuery)treeView.SelectedItem;
                    ButtonStateProvider.ButtonState.ButtonDeleteEnabled = jsQr.Parent != null;
                    // When ShowReport returns true, the report list is left as ShowReport set it.
                    // In every other case, such as no selection, a non-rule item or a false
                    // result, the list is cleared.
                    bool tryToFindReport = Initializer.CheckIMSharedPanelsData.ShowReport(jsQr);
                    if (tryToFindReport)
                    {
                        return;
                    }
                }
            }
            Initializer.CheckIMSharedPanelsData.Reports.Clear();
        }

        /// <summary>
        /// Используется при изменении размера TreeViewItem
        /// Задает параметры элементам правил и папок для отображения полной строки их названий
        /// </summary>
        private void TreeViewItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is TreeViewItem)
            {
                TreeViewItem tvi = (TreeViewItem)sender;
                if (tvi.DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsQr = (JsRuleQuery)tvi.DataContext;

                    // Width left for the name: the tree width minus the item's left offset within
                    // the tree, minus the vertical scroll bar width when it is visible, minus a
                    // fixed 24, floored at 0. Example: a tree 300 wide, an item at X 40 and a
                    // visible 17-wide bar give 300-40-17-24 = 219.
                    System.Windows.Media.GeneralTransform transformer = tvi.TransformToAncestor(treeView);
                    System.Windows.Point elementPoint = transformer.Transform(new System.Windows.Point(0, 0));

                    double verticalScrollBarWidth = 0;
                    if (m_treeViewScrollViewer != null)
                    {
                        verticalScrollBarWidth = m_treeViewScrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible ? System.Windows.SystemParameters.VerticalScrollBarWidth : 0;
                    }
                    double width = treeView.ActualWidth - elementPoint.X - verticalScrollBarWidth - 24;

                    jsQr.ActualWidth = width > 0 ? width : 0;
                }
            }
        }

        /// <summary>
        /// Используется при двойном щелчке по правилу, переключает режим редактирования правила
        /// </summary>
        private void TreeViewItem_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks inside a text editor's inner TextBoxView are left untouched, so text
            // editing keeps its normal double-click behaviour.
            if (e != null && e.OriginalSource != null)
            {
                Type type = e.OriginalSource.GetType();
                if (type != null && type.Name == "TextBoxView") return;
            }

            // From here the event is marked handled. When the selection is a rule and this item's
            // data is a different rule, nothing more happens, so only the selected item can
            // toggle.
            e.Handled = true;
            if ((treeView.SelectedItem is JsRuleQuery) && sender is TreeViewItem && ((TreeViewItem)sender).DataContext is JsRuleQuery)
            {
                if (treeView.SelectedItem != ((TreeViewItem)sender).DataContext)
                {
                    return;
                }
            }
            if (e != null && e.Device != null)
            {
                // The element the mouse device targets decides the outcome. Paths, a Border
                // holding a Path, and TextBlocks in a Button, in a DataGridCell or shown by a
                // CheckBox's content presenter are ignored, as is anything other than a TextBlock
                // or the borderTreeViewItem border.
                object device = e.Device.Target;

                if (e != null && e.Device != null && device is System.Windows.Shapes.Path || device is Border && ((Border)device).Child is System.Windows.Shapes.Path)
                {
                    return;
                }
                bool TextBlockClick = device is TextBlock && ((TextBlock)device).Parent is System.Windows.Controls.Button;
                bool DataGridCellClick = device is TextBlock && ((TextBlock)device).Parent is DataGridCell;
                bool CheckBoxEnableClick = device is TextBlock && ((TextBlock)device).TemplatedParent is ContentPresenter && ((ContentPresenter)((TextBlock)device).TemplatedParent).TemplatedParent is System.Windows.Controls.CheckBox;
                bool TreeViewItemSpaceClick = !(device is TextBlock) && !(device is Border && ((Border)device).Name == "borderTreeViewItem");

                if (TextBlockClick || DataGridCellClick || CheckBoxEnableClick || TreeViewItemSpaceClick)
                {
                    return;
                }
            }
            // Highlighting is cleared for folders and rules alike, but only rules switch
            // IsRuleEditMode, so a double click on a folder only clears its highlight.
            if (sender is TreeViewItem && ((TreeViewItem)sender).DataContext is JsRuleQuery)
            {
                JsRuleQuery jsQr = (JsRuleQuery)((TreeViewItem)sender).DataContext;
                jsQr.IsHighlighted = false;
                if (!jsQr.IsFolder)
                {
                    jsQr.IsRuleEditMode = !jsQr.IsRuleEditMode;
                }
            }
        }

        /// <summary>
        /// Используется при разворачивании раздела правил или папки
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded is a bubbling routed event, so marking it handled keeps ancestor items from
            // running this handler again; highlighting is then recomputed from the reports.
            e.Handled = true;
            RehighlightRulesByReports();
        }

        /// <summary>
        /// Используется при сворачивании раздела правил или папки
        /// </summary>
        private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RehighlightRulesByReports();
        }

        /// <summary>
        /// Возвращает, создана ли панель проверок и видна ли ее вкладка
        /// </summary>
        private bool IfcPanelInstance_InitCheckIMPanelVisibilityTest()
        {
            // All three conditions must hold: the panel instance exists, it has a PanelWrapper,
            // and that wrapper's tab is visible. Short-circuiting returns false for a missing
            // instance or wrapper before the tab check runs.
            return Initializer.CheckIMPanelInstance != null && Initializer.CheckIMPanelInstance.PanelWrapper != null && DalmeDex.Utils.GetTabVisibility(Initializer.CheckIMPanelInstance.PanelWrapper);
        }

        /// <summary>
        /// Добавляет идентификатор документа в коллекцию документов, для которых были добавлены объекты
        /// </summary>
        /// <param name="docId">Идентификатор документа</param>
        private void IfcPanelInstance_InitPropertyValuesDropdownSourceUpdate(McObjectId docId)
        {
            // The id is added only when both the panel and its DocWithAppendedObjectIds collection
            // exist; otherwise the call does nothing.
            if (Initializer.CheckIMPanelInstance != null && Initializer.CheckIMPanelInstance.DocWithAppendedObjectIds != null)
            {
                Initializer.CheckIMPanelInstance.DocWithAppendedObjectIds.Add(docId);
            }
        }
        


    }

}
