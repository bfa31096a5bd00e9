/*
 * A drop-down editor for a system variable that offers the variable's available value
 * descriptions. A ComboBox fills the whole control. In front of it sit a square arrow button at
 * the right and, to the left of that, one of two items. Text, ranged or string-typed variables get
 * an editable EditorString, and the combo switches to DropDown style. All other variables get a
 * Viewer that opens the list when clicked. The control's Text holds the chosen description, and on
 * approval it is mapped back to a value and raised with the variable name. Escape cancels. Enter,
 * closing the list, or focus leaving every child approves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SystemVariable.EventHandlers;

namespace SystemVariable
{
    public class EditorValuesList : Control
    {
        private Data _sysvar = null;

        /// <summary>
        /// When a variable is given, loadData creates exactly one of itemMain and itemMainEditor.
        /// Both stay null otherwise, so every use checks them.
        /// </summary>
        private Viewer itemMain;
        private EditorString itemMainEditor;
        private ComboBox comboBox;
        /// <summary>
        /// The widest item's width in bold plus 10 px of padding. SizeChanged widens the drop-down
        /// list to this width when the combo itself is narrower.
        /// </summary>
        private int comboBoxItemWidthMin;
        //
        private Control buttonDropDown;
        //
        private ToolTip tltpTip;

        public event EditingApproved EditingApproved;
        public event EditingCanceled EditingCanceled;

        //
        public EditorValuesList(Data sysvar)
        {
            init();

            //set info from sysvar
            loadData(sysvar);

            //Go visible and active
            this.Visible = true;
            this.BringToFront();
            this.Focus();
        }
        private void EditorValuesList_DropDownClosed(object sender, System.EventArgs e)
        {
            // A negative SelectedIndex means the list closed with no choice. In that case Text
            // keeps its previous description, and that description is approved.
            if (comboBox.SelectedIndex >= 0)
            {
                comboBox.Text = comboBox.Items[comboBox.SelectedIndex].ToString();
                this.Text = comboBox.Text;
            }
            OnEditingApproved();
        }

        private void EditorValuesList_LostFocus(object sender, System.EventArgs e)
        {
            // ContainsFocus is false only when focus has left this control and all of its
            // children. Moving between the combo, the button and the front item therefore does not
            // end the edit.
            if (this.Visible)
                if (this.ContainsFocus == false)
                {
                    // The front editor's typed text becomes Text, so the approved value is what
                    // the user entered.
                    if (itemMainEditor != null)
                        this.Text = itemMainEditor.Text;
                    OnEditingApproved();
                }
        }

        private void EditorValuesList_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
                OnEditingCanceled();
            else if (e.KeyData == Keys.Enter)
                OnEditingApproved();
        }
        private void comboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            string item;
            // Index -1 is the combo's own display area, which is drawn with the variable's current
            // value description.
            if (e.Index == -1)
                item = _sysvar.GetValueDescription();
            else
            {
                item = comboBox.Items[e.Index].ToString();
                // The Default state flag marks the default value so the selection check below can
                // show the tooltip. The entry equal to the current value is drawn bold.
                if (Utility.CheckValueIsDefaultByDescription(_sysvar, item))
                    e = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State | DrawItemState.Default, e.ForeColor, e.BackColor);
                if (item == _sysvar.GetValueDescription())
                    e = new DrawItemEventArgs(e.Graphics, new Font(e.Font, FontStyle.Bold), e.Bounds, e.Index, e.State, e.ForeColor, e.BackColor);
            }
            VisualStyleManager.DrawValueItem((Control)sender, e, item, null, 3, 0, 2);
            // Only the highlighted item matters. Highlighting the default value shows the tooltip,
            // and highlighting any other item clears it.
            if (e.State.HasFlag(DrawItemState.Selected) == true)
                if (e.State.HasFlag(DrawItemState.Default) == true)
                {
                    //Show ToolTip for selected item
                    Rectangle bounds = this.comboBox.RectangleToClient(new Rectangle(Cursor.Position, Cursors.Default.Size));
                    // The tooltip is placed at the mouse position, converted to combo coordinates
                    // and moved half a cursor height down, and it stays for 3000 ms.
                    tltpTip.Show(SysVarMonitor.SystemVariableLocalization.Default_value, this.comboBox, bounds.X, bounds.Y + bounds.Height / 2, 3000);
                }
                else
                {
                    tltpTip.RemoveAll();
                }
        }
        private void init()
        {
            this.Visible = false;
            comboBoxItemWidthMin = 0;
            comboBox = new ComboBox();
            comboBox.AutoSize = false;
            // DropDownList with owner drawing lets comboBox_DrawItem render every item; loadData
            // may switch this to DropDown for editable values.
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.FlatStyle = FlatStyle.Flat;
            comboBox.DrawMode = DrawMode.OwnerDrawFixed;
            comboBox.DropDownClosed += new System.EventHandler(EditorValuesList_DropDownClosed);
            comboBox.KeyUp += new KeyEventHandler(EditorValuesList_KeyUp);
            comboBox.LostFocus += new System.EventHandler(EditorValuesList_LostFocus);
            comboBox.DrawItem += new DrawItemEventHandler(comboBox_DrawItem);
            this.Controls.Add(comboBox);
            //
            buttonDropDown = new Control();
            // The button is a plain Control. Its Paint handler draws the arrow, and a click opens
            // the list.
            buttonDropDown.Click += new EventHandler(buttonDropDown_Click);
            buttonDropDown.Paint += new PaintEventHandler(buttonDropDown_Paint);
            buttonDropDown.KeyUp += new KeyEventHandler(EditorValuesList_KeyUp);
            buttonDropDown.LostFocus += new System.EventHandler(EditorValuesList_LostFocus);
            this.Controls.Add(buttonDropDown);

            //
            tltpTip = new ToolTip();

            this.SizeChanged += new EventHandler(EditorValuesList_SizeChanged);
            this.ForeColorChanged += new EventHandler(EditorValuesList_ForeColorChanged);
            this.BackColorChanged += new EventHandler(EditorValuesList_BackColorChanged);
            KeyUp += new KeyEventHandler(EditorValuesList_KeyUp);
            LostFocus += new System.EventHandler(EditorValuesList_LostFocus);
            GotFocus += new EventHandler(EditorValuesList_GotFocus);
        }
        private void buttonDropDown_Paint(object sender, PaintEventArgs e)
        {
            //
            Control c = (Control)sender;
            VisualStyleManager.Paint3DBorders(c, e, false);
            //
            //
            int x = c.Width / 2;
            // Draws a downward arrow centred in the button. It is a vertical stroke from y-3 to y
            // plus horizontal strokes 3, 5 and 7 px wide at y-1, y-2 and y-3. For a 22x22 button,
            // x is 11 and y is 12, so the widest stroke lies on row 9 and the tip on row 12.
            int y = c.Height / 2 + 1;
            //
            Pen pen = new Pen(VisualStyleManager.MainEnabledTextColor);
            Point pointStart = new Point(x, y - 3);
            Point pointEnd = new Point(x, y);
            e.Graphics.DrawLine(pen, pointStart, pointEnd);
            for (int shift = 1; shift < 4; shift++)
            {
                pointStart = new Point(x - shift, y - shift);
                pointEnd = new Point(x + shift, y - shift);
                e.Graphics.DrawLine(pen, pointStart, pointEnd);
            }
        }

        private void itemMain_Paint(object sender, PaintEventArgs e)
        {
            Control c = (Control)sender;
            // Both front items share this handler, but only the Viewer gets a border here. The
            // EditorString draws its own border in its Paint handler.
            if (c == itemMain)
                VisualStyleManager.Paint3DBorders(c, e, false);
        }

        private void itemMain_Click(object sender, System.EventArgs e)
        {
            // A click on the Viewer toggles the list. If the list is open, the current Text is
            // approved. Otherwise the list opens and the combo takes focus, so keys and focus loss
            // reach the combo's handlers.
            if (comboBox.DroppedDown == true)
                OnEditingApproved();
            else
            {
                comboBox.DroppedDown = true;
                comboBox.Focus();
            }
        }

        private void buttonDropDown_Click(object sender, System.EventArgs e)
        {
            comboBox.DroppedDown = true;
            comboBox.Focus();
        }
        private void EditorValuesList_ForeColorChanged(object sender, System.EventArgs e)
        {
            // Colours are copied to every existing child so the composite looks like one control.
            // The button takes only the background colour.
            comboBox.ForeColor = this.ForeColor;
            if (itemMain != null)
                itemMain.ForeColor = this.ForeColor;
            if (itemMainEditor != null)
                itemMainEditor.ForeColor = this.ForeColor;
        }
        private void EditorValuesList_BackColorChanged(object sender, System.EventArgs e)
        {
            comboBox.BackColor = this.BackColor;
            if (itemMain != null)
                itemMain.BackColor = this.BackColor;
            if (itemMainEditor != null)
                itemMainEditor.BackColor = this.BackColor;
            //
            buttonDropDown.BackColor = this.BackColor;
        }
        private void EditorValuesList_SizeChanged(object sender, System.EventArgs e)
        {
            //
            buttonDropDown.Height = this.ClientSize.Height;
            // The button is a square as tall as the client area and pinned to the right edge, and
            // the combo spans the whole client area behind the other children. For a 200x22
            // client, the button is 22x22 at Left 178 and the front item gets 0,0,178,22.
            buttonDropDown.Width = this.ClientSize.Height;
            buttonDropDown.Top = 0;
            buttonDropDown.Left = this.ClientSize.Width - buttonDropDown.Width;
            //
            comboBox.Bounds = this.ClientRectangle;
            //
            if (comboBox.Width < comboBoxItemWidthMin)
            {
                // Only a combo narrower than its widest item gets a wider list. The extra 20 px
                // leave room for the scroll bar shown when there are more items than
                // MaxDropDownItems. With a 94 px minimum and an 80 px combo, the list is 94 px
                // wide, or 114 px when it scrolls.
                comboBox.DropDownWidth = comboBoxItemWidthMin;
                if (comboBox.Items.Count > comboBox.MaxDropDownItems)
                    comboBox.DropDownWidth += 20;
            }
            //
            Rectangle bounds = new Rectangle(0, 0, buttonDropDown.Left, this.ClientSize.Height);
            if (itemMain != null)
            {
                itemMain.Bounds = bounds;
            }
            if (itemMainEditor != null)
                itemMainEditor.Bounds = bounds;
            //
        }

        private void EditorValuesList_GotFocus(object sender, System.EventArgs e)
        {
            // Focus given to the composite is handed on to whichever front item exists.
            if (itemMain != null)
                ((Control)itemMain).Focus();
            if (itemMainEditor != null)
                itemMainEditor.Focus();
        }

        private void itemMain_EditingApproved(object sender, EventArgs.EditingApproved e)
        {
            // The event is forwarded with the Viewer as sender, not this control.
            if (EditingApproved != null)
                EditingApproved(sender, e);
        }
        private void loadData(Data sysvar)
        {
            _sysvar = sysvar;
            if (_sysvar != null)
            {
                // These descriptions serve both as the list entries and, through Text, as the text
                // that getRealValue later maps back to a value.
                comboBox.Items.AddRange(sysvar.GetAvailableValuesDescriptions());
                //
                comboBoxItemWidthMin = 0;
                Label lblForMeasure = new Label();
                lblForMeasure.AutoSize = true;
                // Items are measured in bold because the current value is drawn bold, which is the
                // widest form any item can take.
                lblForMeasure.Font = new Font(comboBox.Font, FontStyle.Bold);
                foreach (string item in comboBox.Items)
                {
                    lblForMeasure.Text = item;
                    if (lblForMeasure.PreferredWidth > comboBoxItemWidthMin)
                        comboBoxItemWidthMin = lblForMeasure.PreferredWidth;
                }
                // Ten pixels of padding are added; for example, a widest item of 84 px gives a
                // minimum of 94.
                comboBoxItemWidthMin += 10;
                //
                if (_sysvar.Range != null || _sysvar.PrimaryType == (int)HostMgd.Runtime.LispDataType.Text || _sysvar.SecondaryType == Variable.SecondaryTypeInfo.String)
                {
                    // Variables with a range, a text Lisp type or a string secondary type accept
                    // free input. For these the combo becomes DropDown and an EditorString is
                    // placed in front of it.
                    comboBox.DropDownStyle = ComboBoxStyle.DropDown;
                    //

                    itemMainEditor = new EditorString(_sysvar);
                    itemMainEditor.LostFocus += new System.EventHandler(this.EditorValuesList_LostFocus);
                    itemMainEditor.Paint += new PaintEventHandler(itemMain_Paint);
                    //
                    itemMainEditor.EditingApproved += new EditingApproved(itemMainEditor_EditingApproved);
                    //
                    this.Controls.Add(itemMainEditor);
                    //
                    itemMainEditor.BringToFront();
                    // The button is raised last so that it stays above the front item wherever the
                    // two overlap.
                    buttonDropDown.BringToFront();
                }
                else
                {
                    itemMain = new Viewer(_sysvar);

                    itemMain.Click += new EventHandler(this.itemMain_Click);
                    itemMain.LostFocus += new System.EventHandler(this.EditorValuesList_LostFocus);
                    itemMain.Paint += new PaintEventHandler(itemMain_Paint);
                    itemMain.KeyUp += new KeyEventHandler(EditorValuesList_KeyUp);
                    itemMain.EditingApproved += new EditingApproved(itemMain_EditingApproved);
                    //
                    this.Controls.Add(itemMain);
                    //
                    itemMain.BringToFront();
                    buttonDropDown.BringToFront();
                }
                // Text is set for both kinds of front item, so approving without any change sends
                // the current value.
                comboBox.Text = _sysvar.GetValueDescription(); 
                this.Text = comboBox.Text;
            }
        }

        private void itemMainEditor_EditingApproved(object sender, EventArgs.EditingApproved e)
        {
            // The inner editor also approves when it loses focus. If that loss is only focus
            // moving into the open list, the event is ignored and closing the list approves
            // instead. e.Value is the value the inner editor already mapped from its own text.
            if (!comboBox.DroppedDown || !ContainsFocus)
            {
                Text = e.Value;
                OnEditingApproved();
            }
        }

        private string getRealValue()
        {
            if (_sysvar != null)
            {
                return _sysvar.GetValueByDescription(Text);
            }
            return Text;
        }
        //
        private void OnEditingApproved()
        {
            comboBox.DroppedDown = false;
            tltpTip.RemoveAll();
            if (EditingApproved != null)
            {
                if (_sysvar != null)
                {
                    EventArgs.EditingApproved changedValue = new EventArgs.EditingApproved(_sysvar.Name, getRealValue());
                    EditingApproved(this, changedValue);
                }
                else
                {
                    // When there are subscribers but no variable, the approval is reported as a
                    // cancellation.
                    OnEditingCanceled();
                }
            }
        }

        private void OnEditingCanceled()
        {
            comboBox.DroppedDown = false;
            tltpTip.RemoveAll();
            if (EditingCanceled != null)
            {
                EventArgs.EditingCanceled edit;
                if (_sysvar != null)
                {
                    edit = new EventArgs.EditingCanceled(_sysvar.Name);
                }
                else
                {
                    // Without a variable, the cancellation carries an empty name.
                    edit = new EventArgs.EditingCanceled("");
                }
                EditingCanceled(this, edit);
            }
        }
    }
}
