/*
 * A DataGridView cell editor that combines a borderless multiline TextBox, a drop-down button
 * painted at its right edge, and a ListBoxEx hosted in a ToolStripDropDown popup. The raw cell
 * value is kept in _value. The text box shows FormatValue's lookup of that value in the list's
 * data source, and ParseFormattedValue maps text back to a value. Clicking the button builds the
 * popup, sized from settings on the owning DataGridViewMultilineComboBoxColumn. Clicking an item,
 * or pressing Return or Space, stores the value, closes the popup and calls EndEdit. The mouse
 * handlers, popup events and OnPaint share the flags _buttonPressed, _mouseOverButton,
 * _preventPopupStripFromShow and _preventTextBoxFromRedraw to decide when the popup opens and what
 * gets repainted.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace Pelvira.Architecture.Controls.DataGridViewMultilineComboBox
{
    using Graphics = System.Drawing.Graphics; // not the Pelvira.Graphics namespace
    /// <summary>
    /// Редактор ячеек для элемента управления McDataGridView, представляющий комбинацию окон списка и текста. 
    /// </summary>
    internal partial class DataGridViewMultilineComboBoxEditingControl : Control, IDataGridViewEditingControl
    {
        /// <summary>
        /// Width in pixels of the button strip at the right edge. OnSizeChanged subtracts it, plus
        /// padding, from the text box width.
        /// </summary>
        public const int ButtonWidth = 16;

        /// <summary>
        /// Gap in pixels between the control edge and the text box. OnSizeChanged places the text
        /// box at (TextAreaPadding, TextAreaPadding - 1).
        /// </summary>
        public const int TextAreaPadding = 3;

        private DataGridView _dataGridView;

        private ComboBoxStyle _style = ComboBoxStyle.DropDown;

        private int _rowIndex;

        private object _value;

        /// <summary>
        /// Index of the list item under the context menu. ContextMenu_Opening sets it and
        /// DeleteItem_Click reads it.
        /// </summary>
        private int _iGarniture;

        /// <summary>
        /// True while the popup is open or requested. It is read as DropDownListVisible, drawn as
        /// the Pressed state, and cleared in OnPopupStrip_Closing.
        /// </summary>
        private bool _buttonPressed;

        private bool _mouseOverButton;

        /// <summary>
        /// Set only while InitializeTextBox rewrites the text, so that OnTextBox_TextChanged
        /// doesn't mark the cell dirty for a programmatic change.
        /// </summary>
        private bool _preventFromChangeValueNotification;

        /// <summary>
        /// Set when the popup closes by an application click while the pointer is over the button.
        /// The next mouse-down on the button then doesn't reopen the popup, and OnMouseDown clears
        /// the flag afterward.
        /// </summary>
        private bool _preventPopupStripFromShow;

        /// <summary>
        /// Set before invalidating only the button area, so the next OnPaint skips refreshing the
        /// text box. OnPaint resets it.
        /// </summary>
        private bool _preventTextBoxFromRedraw;

        /// <summary>
        /// Holds the control's full Bounds as of the last OnSizeChanged. It is used to find where
        /// the button was drawn before a resize.
        /// </summary>
        private Rectangle _previousButtonBounds;

        /// <summary>
        /// Set by user edits in the text box and reset by PrepareEditingControlForEdit. It is
        /// exposed as EditingControlValueChanged.
        /// </summary>
        private bool _valueChanged;

        /// <summary>
        /// Non-null only while a popup exists. ShowDropDownList returns early when it is set, and
        /// OnPopupStrip_Closed clears it.
        /// </summary>
        private ToolStripDropDown _popupStrip;

        private ToolStripControlHost _listControlHost;

        private IContainer components;

        private TextBox _textBox;

        private ListBoxEx _listBox;

        /// <summary>
        /// Alias of _buttonPressed. Setting it to true before PrepareEditingControlForEdit makes
        /// that method open the popup.
        /// </summary>
        public bool DropDownListVisible
        {
            get
            {
                return _buttonPressed;
            }

            set
            {
                _buttonPressed = value;
            }
        }

        /// <summary>
        /// _listBox is never added to this control's Controls; it lives only in the popup. The
        /// editor's BindingContext is therefore copied to the list so it can bind to the data
        /// source.
        /// </summary>
        public object ListDataSource
        {
            get { return _listBox.DataSource; }
            set
            {
                _listBox.DataSource = value;
                _listBox.BindingContext = BindingContext;
            }
        }

        /// <summary>
        /// Changing the display or value member reformats the current value into the text box.
        /// </summary>
        public string ListItemDisplayMember
        {
            get { return _listBox.DisplayMember; }
            set
            {
                _listBox.DisplayMember = value;
                InitializeTextBox();
            }
        }

        public string ListItemValueMember
        {
            get { return _listBox.ValueMember; }
            set
            {
                _listBox.ValueMember = value;
                InitializeTextBox();
            }
        }

        /// <summary>
        /// DropDownList makes the text box read-only. EditingControlFormattedValue also uses this
        /// style to decide whether unmatched text is kept as the value.
        /// </summary>
        public ComboBoxStyle Style
        {
            get
            {
                return _style;
            }

            set
            {
                if (_style != value)
                {
                    _style = value;
                    _textBox.ReadOnly = (_style == ComboBoxStyle.DropDownList);
                }
            }
        }

        /// <summary>
        /// Stores the raw value and reformats the text without marking the cell dirty.
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
                InitializeTextBox();
            }
        }

        public DataGridViewMultilineComboBoxEditingControl()
        {
            DoubleBuffered = true;
            InitializeComponent();
        }

        /// <summary>
        /// Uses themed rendering when ComboBoxRenderer is supported, otherwise classic 3D edges.
        /// </summary>
        public static void DrawComboButton(Graphics graphics, Rectangle bounds, ComboButtonState state)
        {
            if (ComboBoxRenderer.IsSupported)
            {
                DrawStyledComboButton(graphics, bounds, state);
                return;
            }

            DrawUnstyledComboButton(graphics, bounds, state);
        }

        /// <summary>
        /// Returns the display text for a value by scanning the list for an item whose value-member
        /// property equals it. For example, with items {Id=2, Name="Oak"}, value 2, value member
        /// "Id" and display member "Name", it returns "Oak". Values are compared with Equals, so
        /// types must match: boxed int 2 doesn't equal long 2. A null value returns an empty
        /// string. With no value member, a data source that is neither IList nor IListSource, no
        /// match, or any exception while reading properties, it returns the value's own string.
        /// </summary>
        public static string FormatValue(object value, object dataSource, string displayMemberName,
                                         string valueMemberName)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(valueMemberName))
            {
                return Pelvira.Util.ObjectToString(value);
            }

            IList? list = null;
            if (dataSource is IList)
            {
                list = (IList)dataSource;
            }
            else
            {
                if (dataSource is IListSource)
                {
                    list = ((IListSource)dataSource).GetList();
                }
                else
                {
                    return Pelvira.Util.ObjectToString(value);
                }
            }

            try
            {
                foreach (object listItem in list)
                {
                    Type type = listItem.GetType();
                    object memberValue = type.GetProperty(valueMemberName).GetValue(listItem, null);
                    if (memberValue.Equals(value))
                    {
                        if (!string.IsNullOrEmpty(displayMemberName))
                        {
                            return type.GetProperty(displayMemberName).GetValue(listItem, null).ToString();
                        }

                        return Pelvira.Util.ObjectToString(memberValue);
                    }
                }
            }
            catch
            {
            }

            return Pelvira.Util.ObjectToString(value);
        }

        /// <summary>
        /// The reverse of FormatValue: finds the first item whose display-member property is a
        /// string equal to the text (ordinal, case-sensitive), then returns that item's value
        /// member, or the item itself when there is no value member. For example, "Oak" gives 2
        /// with the items above. With no display member, an unsupported data source, no match or an
        /// exception, it returns the text unchanged. Null text returns null.
        /// </summary>
        public static object ParseFormattedValue(string formattedValue, object dataSource, string displayMemberName,
                                                 string valueMemberName)
        {
            if (formattedValue == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(displayMemberName))
            {
                return formattedValue;
            }

            IList? list = null;
            if (dataSource is IList)
            {
                list = (IList)dataSource;
            }
            else
            {
                if (dataSource is IListSource)
                {
                    list = ((IListSource)dataSource).GetList();
                }
                else
                {
                    return formattedValue;
                }
            }

            try
            {
                foreach (object item in list)
                {
                    Type type = item.GetType();
                    if (type.GetProperty(displayMemberName).GetValue(item, null) is string text && text.Equals(formattedValue))
                    {
                        if (!string.IsNullOrEmpty(valueMemberName))
                        {
                            return type.GetProperty(valueMemberName).GetValue(item, null);
                        }

                        return item;
                    }
                }
            }
            catch
            {
            }

            return formattedValue;
        }

        public static void DrawUnstyledComboButton(Graphics graphics, Rectangle bounds, ComboButtonState state)
        {
            // The Normal state draws only the arrow. Hot draws raised edges (highlight at
            // top-left, shadow at bottom-right) and Pressed draws the reverse, which looks sunken.
            // points traces the left and top edges and points2 traces the right and bottom edges.
            if (state != ComboButtonState.Normal)
            {
                graphics.FillRectangle(SystemBrushes.ButtonFace, bounds);
                Point[] points =
                {
                    new Point(bounds.X, bounds.Y + bounds.Height - 1), new Point(bounds.X, bounds.Y),
                    new Point(bounds.X + bounds.Width - 1, bounds.Y)
                };
                Point[] points2 =
                {
                    new Point(bounds.X + bounds.Width - 1, bounds.Y),
                    new Point(bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1),
                    new Point(bounds.X, bounds.Y + bounds.Height - 1)
                };
                if (state == ComboButtonState.Pressed)
                {
                    graphics.DrawLines(SystemPens.ButtonShadow, points);
                    graphics.DrawLines(SystemPens.ButtonHighlight, points2);
                }
                else if (state == ComboButtonState.Hot)
                {
                    graphics.DrawLines(SystemPens.ButtonHighlight, points);
                    graphics.DrawLines(SystemPens.ButtonShadow, points2);
                }
            }

            DrawComboButtonTriangle(graphics, bounds, state);
        }

        /// <summary>
        /// Pressed and Hot use the themed drop-down button. In the Normal state only the arrow is
        /// drawn, with no themed background, and when themes aren't supported nothing is drawn.
        /// </summary>
        public static void DrawStyledComboButton(Graphics graphics, Rectangle bounds, ComboButtonState state)
        {
            if (ComboBoxRenderer.IsSupported)
            {
                if (state == ComboButtonState.Pressed)
                {
                    ComboBoxRenderer.DrawDropDownButton(graphics, bounds, ComboBoxState.Pressed);
                    return;
                }

                if (state == ComboButtonState.Hot)
                {
                    ComboBoxRenderer.DrawDropDownButton(graphics, bounds, ComboBoxState.Hot);
                    return;
                }

                DrawComboButtonTriangle(graphics, bounds, state);
            }
        }

        public static void DrawComboButtonTriangle(Graphics graphics, Rectangle bounds, ComboButtonState state)
        {
            // The center is rounded up for odd sizes. With bounds 16x20 at (0,0), the center is
            // (8,10) and the triangle is (5,8), (12,8), (8,12): an arrow 7 pixels wide pointing
            // down.
            Point point = new Point(
                bounds.Left + bounds.Width / 2 + bounds.Width % 2,
                bounds.Top + bounds.Height / 2 + bounds.Height % 2
            );
            Point[] points =
            {
                new Point(point.X - 3, point.Y - 2), new Point(point.X + 4, point.Y - 2),
                new Point(point.X, point.Y + 2)
            };
            graphics.FillPolygon(SystemBrushes.ControlText, points);
        }

        /// <summary>
        /// Focus is passed on to the text box, and then to the hosted list when a popup is open, so
        /// keyboard input reaches the list while it is shown.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _textBox.Focus();
            if (_listControlHost != null)
            {
                _listControlHost.Focus();
            }
        }

        /// <summary>
        /// A click on the button opens the popup unless a just-closed popup suppressed it, and
        /// closes the popup if it is open. The suppression flag is cleared on every button click,
        /// so it affects at most one click.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_mouseOverButton)
            {
                if (!_buttonPressed && !_preventPopupStripFromShow)
                {
                    _buttonPressed = true;
                    _preventTextBoxFromRedraw = true;
                    Invalidate(GetButtonRect());
                    ShowDropDownList();
                }
                else if (_buttonPressed)
                {
                    _popupStrip.Close();
                }

                _preventPopupStripFromShow = false;
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (_mouseOverButton)
            {
                _mouseOverButton = false;
                _preventTextBoxFromRedraw = true;
                Invalidate(GetButtonRect());
            }

            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Repaints only when the pointer crosses the button edge, not on every move.
            Rectangle buttonRect = GetButtonRect();
            if (buttonRect.Contains(e.Location))
            {
                if (!_mouseOverButton)
                {
                    _mouseOverButton = true;
                    _preventTextBoxFromRedraw = true;
                    Invalidate(buttonRect);
                }
            }
            else
            {
                if (_mouseOverButton)
                {
                    _mouseOverButton = false;
                    _preventTextBoxFromRedraw = true;
                    Invalidate(buttonRect);
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Pressed takes precedence over Hot, and Hot over Normal.
            ComboButtonState state = ComboButtonState.Normal;
            if (_buttonPressed)
            {
                state = ComboButtonState.Pressed;
            }
            else if (_mouseOverButton)
            {
                state = ComboButtonState.Hot;
            }

            DrawComboButton(e.Graphics, GetButtonRect(), state);
            if (!_preventTextBoxFromRedraw)
            {
                _textBox.Refresh();
                return;
            }

            _preventTextBoxFromRedraw = false;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // When the control grows, the old button area becomes text area, so it is invalidated.
            // When it shrinks, the new button area is invalidated.
            if (Bounds.Width > _previousButtonBounds.Width)
            {
                Invalidate(GetButtonRectInBounds(_previousButtonBounds));
            }

            if (Bounds.Width < _previousButtonBounds.Width)
            {
                Invalidate(GetButtonRect());
            }

            _previousButtonBounds = Bounds;
            // Lays out the text box inside the padding and left of the button. A 200x30 control
            // gives a 178x26 text box at (3,2).
            Size size = new Size(ButtonWidth + 2 * TextAreaPadding, 2 * (TextAreaPadding - 1));
            _textBox.Location = new Point(TextAreaPadding, TextAreaPadding - 1);
            _textBox.Size = Size.Subtract(Size, size);
            base.OnSizeChanged(e);
        }

        private Rectangle GetButtonRect()
        {
            return GetButtonRectInBounds(Bounds);
        }

        /// <summary>
        /// Takes width and height from the given bounds and position from the control's own Bounds,
        /// giving a strip ButtonWidth wide along the right edge.
        /// </summary>
        private Rectangle GetButtonRectInBounds(Rectangle bounds)
        {
            return new Rectangle(Bounds.X + bounds.Width - ButtonWidth, Bounds.Y, ButtonWidth, bounds.Height);
        }

        private void InitializeTextBox()
        {
            _preventFromChangeValueNotification = true;
            _textBox.Text = FormatValue(Value, ListDataSource, ListItemDisplayMember, ListItemValueMember);
            _preventFromChangeValueNotification = false;
        }

        /// <summary>
        /// Preselects an item: the first item starting with the current text (ListBox.FindString,
        /// case-insensitive), or item 0 when the text is empty or nothing matches. The list width
        /// is the larger of the column's minimum width and the control width, minus 2; the popup
        /// adds 2 back through its 1-pixel side padding. For example, a minimum of 150 and a
        /// control width of 120 give a list 148 wide and a popup 150 wide. A negative
        /// DropDownListHeight means DropDownListMaximumHeight is used as the limit.
        /// </summary>
        private void ShowDropDownList()
        {
            if (_popupStrip != null) return;
            if (_listBox.Items.Count > 0)
            {
                int matchIndex = 0;
                if (_textBox.Text != string.Empty)
                {
                    matchIndex = _listBox.FindString(_textBox.Text);
                }
                if (matchIndex != -1)
                {
                    _listBox.SelectedIndex = matchIndex;
                }
                else
                {
                    _listBox.SelectedIndex = 0;
                }
            }

            DataGridViewMultilineComboBoxColumn multilineComboBoxColumn = EditingControlDataGridView.CurrentCell.OwningColumn as DataGridViewMultilineComboBoxColumn;
            int width = Math.Max(multilineComboBoxColumn.DropDownListMinimumWidth, Bounds.Width) - 2;
            int maxHeight = multilineComboBoxColumn.DropDownListHeight < 0
                ? multilineComboBoxColumn.DropDownListMaximumHeight
                : multilineComboBoxColumn.DropDownListHeight;
            ListBoxEx listBox = _listBox;
            bool notEnoughRoomForItems = false;
            int listHeight = listBox.CalculateHeightForWidth(width, maxHeight, out notEnoughRoomForItems);
            // The scrollbar is forced visible only when the items don't fit within the height
            // limit.
            listBox.ScrollAlwaysVisible = notEnoughRoomForItems;
            // Only for column index 1, the list gets a context menu with a Delete command, handled
            // by ContextMenu_Opening and DeleteItem_Click.
            if (EditingControlDataGridView.CurrentCell.ColumnIndex == 1)
            {
                var contextMenu = new ContextMenuStrip();
                contextMenu.Opening += this.ContextMenu_Opening;
                ToolStripItem deleteItem = new ToolStripMenuItem(Properties.Resources.Delete);
                deleteItem.Click += this.DeleteItem_Click;
                contextMenu.Items.Add(deleteItem);
                _listBox.ContextMenuStrip = contextMenu;
            }
            _listBox.LostFocus += this.ListBox_LostFocus;
            _listBox.MouseWheel += this.ListBox_MouseWheel;
            // AutoClose is false, so the popup closes only through explicit Close calls: choosing
            // an item, Escape or Return, the list losing focus, or clicking the button again.
            _popupStrip = new ToolStripDropDown
            {
                AutoClose = false,
                AutoSize = false,
                MinimumSize = new Size(multilineComboBoxColumn.DropDownListMinimumWidth, 0),
                MaximumSize = new Size(0, int.MaxValue),
                Padding = new Padding(1, 0, 1, 0),
                Size = new Size(width + 2, listHeight + 2)
            };
            _popupStrip.Opened += OnPopupStrip_Opened;
            _popupStrip.Closing += OnPopupStrip_Closing;
            _popupStrip.Closed += OnPopupStrip_Closed;
            _listControlHost = new ToolStripControlHost(_listBox)
            {
                AutoSize = false,
                Padding = Padding.Empty,
                Size = new Size(width, listHeight)
            };
            _popupStrip.Items.Add(_listControlHost);
            // Opens the popup directly below this control.
            _popupStrip.Show(this, 0, Bounds.Height);
        }
        
        private void OnPopupStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Resets the button to unpressed and repaints only the button. An application click
            // over the button sets the suppression flag so that same click doesn't reopen the
            // popup.
            bool closedByClick = e.CloseReason == ToolStripDropDownCloseReason.AppClicked;
            _preventPopupStripFromShow = (_mouseOverButton && closedByClick);
            _buttonPressed = false;
            _preventTextBoxFromRedraw = true;
            Invalidate(GetButtonRect());
        }

         private void OnPopupStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
         {
             // Dropping both references lets the next ShowDropDownList build a fresh popup.
             _listControlHost = null;
             _popupStrip = null;
         }
 
         private void OnPopupStrip_Opened(object sender, EventArgs e)
         {
             if (_listControlHost != null)
             {
                 _listControlHost.Focus();
             }
         }
 
         private void OnListBox_KeyDown(object sender, KeyEventArgs e)
         {
             ListBox listBox = sender as ListBox;
             bool endEdit = false;
             // Return and Space commit the selected item: SelectedValue when a value member is
             // set, otherwise the item itself. Setting the text marks the cell dirty through
             // OnTextBox_TextChanged. Escape ends the edit without changing _value.
             if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
             {
                 if (!string.IsNullOrEmpty(ListItemValueMember))
                 {
                     _value = listBox.SelectedValue;
                 }
                 else
                 {
                     _value = listBox.SelectedItem;
                 }
 
                 _textBox.Text = Text = listBox.GetItemText(listBox.SelectedItem);
                 endEdit = true;
             }
             else if (e.KeyCode == Keys.Escape)
             {
                 endEdit = true;
             }
 
             if (endEdit)
             {
                 if (_popupStrip != null)
                 {
                     _popupStrip.Close();
                 }
 
                 EditingControlDataGridView.EndEdit();
             }
 
             e.SuppressKeyPress = false;
         }
 
         private void OnListBox_MouseClick(object sender, MouseEventArgs e)
         {
             ListBox listBox = sender as ListBox;
             // A single left click on an item commits it. With a value member, the value is read
             // from SelectedValue, so it depends on the click having selected that item first.
             if (e.Button == MouseButtons.Left && e.Clicks == 1)
             {
                 int index = listBox.IndexFromPoint(e.Location);
                 if (index >= 0 && index < listBox.Items.Count)
                 {
                     object clickedItem = listBox.Items[index];
                     if (!string.IsNullOrEmpty(ListItemValueMember))
                     {
                         _value = listBox.SelectedValue;
                     }
                     else
                     {
                         _value = clickedItem;
                     }
 
                     _textBox.Text = Text = listBox.GetItemText(clickedItem);
                     if (_popupStrip != null)
                     {
                         _popupStrip.Close();
                     }
 
                     EditingControlDataGridView.EndEdit();
                 }
             }
         }
 
         private void ListBox_MouseWheel(object sender, MouseEventArgs e)
         {
             // Closes the Delete menu if it is open when the wheel scrolls the list.
             if (_listBox.ContextMenuStrip != null && _listBox.ContextMenuStrip.Visible)
             {
                 _listBox.ContextMenuStrip.Close();
             }
         }
 
         private void ListBox_LostFocus(object sender, EventArgs e)
         {
             // When focus leaves the list and the pointer isn't over the button, the popup closes
             // and the edit ends. Over the button, OnMouseDown handles the toggle instead.
             if (!_mouseOverButton)
             {
                 if (_popupStrip != null)
                 {
                     _popupStrip.Close();
                 }
 
                 EditingControlDataGridView.EndEdit();
             }
         }
 
         private void OnTextBox_TextChanged(object sender, EventArgs e)
         {
             // Only user edits mark the cell dirty; programmatic updates through InitializeTextBox
             // are ignored.
             if (!_preventFromChangeValueNotification)
             {
                 _valueChanged = true;
                 EditingControlDataGridView.NotifyCurrentCellDirty(true);
             }
         }
         
         private void ContextMenu_Opening(object sender, CancelEventArgs e)
         {
             if (_listBox is null)
             {
                 e.Cancel = true;
                 return;
             }
             // The menu's Location is in screen coordinates, so it is converted to list client
             // coordinates to find the item under the menu. That item is selected, and the menu is
             // cancelled when no item is there.
             var menu = (ContextMenuStrip) sender;
             var localPoint = _listBox.PointToClient(menu.Location);
             _iGarniture = _listBox.IndexFromPoint(localPoint);
             if (_iGarniture >= 0)
             {
                 _listBox.SelectedIndex = _iGarniture;
                 return;
             }
             e.Cancel = true;
         }
         
         /// <summary>
         /// Deletes the item under the context menu through ObjectInfo.CommonGarnitureSource, using
         /// the row's GarnitureInfo. It works only when the item is a non-empty string and the
         /// bound row is a GarnitureInfo.
         /// </summary>
         private void DeleteItem_Click(object? sender, EventArgs e)
         {
             if (_listBox is null)
                 return;
             if (EditingControlDataGridView.CurrentCell.ColumnIndex == 1)
             {
                 var garnitureInfo =
                     EditingControlDataGridView.Rows[EditingControlRowIndex].DataBoundItem as GarnitureInfo;
                 if (garnitureInfo is null)
                     return;
                 string localizedName = _listBox.Items[_iGarniture] as string;
                 if (!string.IsNullOrEmpty(localizedName) && ObjectInfo.CommonGarnitureSource.Delete(
                         garnitureInfo.ElementType, localizedName, garnitureInfo.TypeCalculateBy))
                 {
                     // After a successful delete, the entry is removed from the data source list
                     // and the list is rebound by setting DataSource to null and then back, so the
                     // items reload.
                     var sourceList = ListDataSource as IList;
                     sourceList?.RemoveAt(_iGarniture);
                     _listBox.DataSource = null;
                     _listBox.DataSource = sourceList;
                     // The selection is clamped to the new count. Deleting index 2 of 3 leaves 2
                     // items with index 1 selected, and an empty list gives -1, which clears the
                     // selection.
                     if (_listBox.Items.Count == 0)
                         _iGarniture = -1;
                     else if (_iGarniture >= _listBox.Items.Count)
                         _iGarniture = _listBox.Items.Count - 1;
                     _listBox.SelectedIndex = _iGarniture;
                 }
             }
         }
 
         public DataGridView EditingControlDataGridView
         {
             get { return _dataGridView; }
             set { _dataGridView = value; }
         }
 
         /// <summary>
         /// The getter returns the text box text. The setter ignores anything that isn't a string,
         /// parses it into _value and shows the text.
         /// </summary>
         public object EditingControlFormattedValue
         {
             get { return _textBox.Text; }
             set
             {
                 if (value == null || !(value is string))
                 {
                     return;
                 }

                 _value = ParseFormattedValue(value as string,
                     ListDataSource, ListItemDisplayMember, ListItemValueMember);
                 // When parsing yields null and the style allows free text, the raw string is kept
                 // as the value.
                 if (_value == null && Style != ComboBoxStyle.DropDownList)
                 {
                     _value = value;
                 }

                 _textBox.Text = Pelvira.Util.ObjectToString(value);
             }
         }
 
         public int EditingControlRowIndex
         {
             get { return _rowIndex; }
             set { _rowIndex = value; }
         }
 
         public bool EditingControlValueChanged
         {
             get { return _valueChanged; }
             set { _valueChanged = value; }
         }
 
         public Cursor EditingPanelCursor
         {
             get { return Cursor; }
         }
 
         public bool RepositionEditingControlOnValueChange
         {
             get { return false; }
         }
 
         public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
         {
             BackColor = dataGridViewCellStyle.BackColor;
             Font = dataGridViewCellStyle.Font;
             ForeColor = dataGridViewCellStyle.ForeColor;
             _listBox.Font = Font;
             _textBox.BackColor = BackColor;
             _textBox.Font = Font;
             _textBox.ForeColor = ForeColor;
             _textBox.WordWrap = (dataGridViewCellStyle.WrapMode == DataGridViewTriState.True);
         }
 
          /// <summary>
          /// Returns true for keys the editor keeps for itself, and false to let the grid handle
          /// them. Home and End stay in the editor unless the whole text is selected. Left and
          /// Right stay while the caret can still move in the text's reading direction, or while
          /// there is a selection.
          /// </summary>
          public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
          {
              switch (keyData & Keys.KeyCode)
              {
                  case Keys.End:
                  case Keys.Home:
                      return _textBox.SelectionLength != _textBox.Text.Length;
                  case Keys.Left:
                      {
                          bool caretCanMove = false;
                          if (_textBox.RightToLeft == RightToLeft.Yes)
                          {
                              caretCanMove = (_textBox.SelectionStart < _textBox.TextLength);
                          }
                          else if (_textBox.RightToLeft == RightToLeft.No)
                          {
                              caretCanMove = (_textBox.SelectionStart > 0);
                          }
                          return caretCanMove || _textBox.SelectionLength > 0;
                      }
                  case Keys.Right:
                      {
                          bool caretCanMove = false;
                          if (_textBox.RightToLeft == RightToLeft.Yes)
                          {
                              caretCanMove = (_textBox.SelectionStart > 0);
                          }
                          else if (_textBox.RightToLeft == RightToLeft.No)
                          {
                              caretCanMove = (_textBox.SelectionStart < _textBox.TextLength);
                          }
                          return caretCanMove || _textBox.SelectionLength > 0;
                      }
                  // Up stays in the editor when the text has a line break and the caret or
                  // selection end is at or past the first "\r\n". Down stays when there is a line
                  // break after the caret, and always with Ctrl, for example to move within
                  // multiline text.
                  case Keys.Up:
                      return _textBox.Text.IndexOf("\r\n") >= 0
                             && _textBox.SelectionStart + _textBox.SelectionLength >= _textBox.Text.IndexOf("\r\n");
                  case Keys.Down:
                      if ((keyData & Keys.Control) != Keys.None)
                      {
                          return true;
                      }
                      return _textBox.Text.IndexOf("\r\n", _textBox.SelectionStart + _textBox.SelectionLength) != -1;
                  case Keys.Delete:
                      return _textBox.SelectionLength > 0 || _textBox.SelectionStart < _textBox.Text.Length;
                  // Return is always kept by the editor.
                  case Keys.Return:
                      return true;
                  default:
                      return false;
              }
          }
 
         public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
         {
             return EditingControlFormattedValue;
         }
 
         /// <summary>
         /// Clearing the undo buffer means edits made before this edit session can't be undone. The
         /// popup opens here if DropDownListVisible was set beforehand.
         /// </summary>
         public void PrepareEditingControlForEdit(bool selectAll)
         {
             _valueChanged = false;
             _textBox.ClearUndo();
             if (selectAll)
             {
                 _textBox.SelectAll();
             }

             if (_buttonPressed)
             {
                 ShowDropDownList();
             }
         }

         /// <summary>
         /// Освободить все используемые ресурсы.
         /// </summary>
         /// <param name="disposing">Значение true, если управляемый ресурс должен быть освобожден; в противном случае — значение false.</param>
         protected override void Dispose(bool disposing)
         {
             if (disposing && components != null)
             {
                 components.Dispose();
             }
             base.Dispose(disposing);
         }
         
         /// <summary>
         /// Only _textBox is added to Controls. _listBox stays hidden and detached until
         /// ShowDropDownList hosts it in the popup, and its click and key handlers are attached
         /// once here.
         /// </summary>
         private void InitializeComponent()
         {
             this._textBox = new TextBox();
             this._listBox = new ListBoxEx();
             base.SuspendLayout();

             this._textBox.Anchor = AnchorStyles.None;
             this._textBox.BackColor = SystemColors.Window;
             this._textBox.BorderStyle = BorderStyle.None;
             this._textBox.Location = new Point(0, 0);
             this._textBox.Margin = new Padding(0);
             this._textBox.Multiline = true;
             this._textBox.Name = "_textBox";
             this._textBox.Size = new Size(100, 20);
             this._textBox.TabIndex = 0;
             this._textBox.TextChanged += this.OnTextBox_TextChanged;

             this._listBox.BorderStyle = BorderStyle.None;
             this._listBox.DrawMode = DrawMode.OwnerDrawVariable;
             this._listBox.FormattingEnabled = true;
             this._listBox.IntegralHeight = false;
             this._listBox.Location = new Point(0, 0);
             this._listBox.Name = "_listBox";
             this._listBox.ScrollAlwaysVisible = true;
             this._listBox.Size = new Size(120, 96);
             this._listBox.TabIndex = 0;
             this._listBox.Visible = false;
             this._listBox.MouseClick += this.OnListBox_MouseClick;
             this._listBox.KeyDown += this.OnListBox_KeyDown;

             base.Controls.Add(this._textBox);
             base.Name = "McEditingControl";
             base.Size = new Size(196, 182);
             base.ResumeLayout(false);
             base.PerformLayout();
         }

         /// <summary>
         /// Visual state of the drop-down button. OnPaint picks Pressed over Hot over Normal.
         /// </summary>
         public enum ComboButtonState
         {
             Normal,

             Hot,

             Pressed
         }
         
    }
 
}
