/*
 * Edits a line-type system variable through a composite control. A drop-down-list combo box lies
 * underneath, with a Viewer showing the current value on top of it and a small painted drop-down
 * button at the right. loadData fills the combo box from Utility.GetLineTypeItems, selects the
 * entry matching the variable's stored value and keeps that entry in ltiCurrent. Closing the list
 * updates ltiCurrent and Text, then approves. Escape cancels; Enter, or focus leaving all parts of
 * the editor, approves with the value derived from ltiCurrent. init must run before loadData,
 * because loadData writes into the combo box and viewer that init creates.
 */
using SystemVariable.EventArgs;
using SystemVariable.EventHandlers;
using SysVarMonitor;
using SysVarMngr;
using System.Drawing;
using System.Windows.Forms;

namespace SystemVariable
{
    public class EditorLineType : Control
    {
        public event EventHandlers.EditingApproved? EditingApproved;
        public event EventHandlers.EditingCanceled? EditingCanceled;

        /// <summary>
        /// The variable being edited; loadData tolerates null, and in that case an approval is
        /// turned into a cancellation.
        /// </summary>
        private Data _sysvar;
        /// <summary>
        /// Kept in the same order as comboBox.Items, so a combo index can be used directly as an
        /// index into this array.
        /// </summary>
        private LineTypeItem[] arrLineTypeItem;
        /// <summary>
        /// The item whose value is reported on approval; it is an empty LineTypeItem until loadData
        /// finds the one matching the stored value.
        /// </summary>
        private LineTypeItem ltiCurrent;
        /// <summary>
        /// Set while the "more line types" entry is handled, so focus moving away during that step
        /// does not approve through the LostFocus handler.
        /// </summary>
        private bool isDialogActivated;

        private Viewer itemMain;
        private ComboBox comboBox;
        private Control buttonDropDown;
        private ToolTip tltpTip;

        /// <summary>
        /// Children are built while the control is hidden, then it is shown and focused; the
        /// GotFocus handler passes focus on to the viewer.
        /// </summary>
        public EditorLineType(Data sysvar)
        {
            init();
            loadData(sysvar);
            Visible = true;
            BringToFront();
            Focus();
        }
        /// <summary>
        /// Counts the editor as focused when it or any of its three parts has focus, so losing
        /// focus to a sibling part does not approve the edit.
        /// </summary>
        public override bool Focused
        {
            get
            {
                if (!base.Focused && !comboBox.Focused && (itemMain is null || !itemMain.Focused))
                {
                    return buttonDropDown.Focused;
                }
                return true;
            }
        }
        /// <summary>
        /// If nothing is selected (index -1), ltiCurrent stays as it was and the edit is still
        /// approved.
        /// </summary>
        private void EditorLineType_DropDownClosed(object? sender, System.EventArgs e)
        {
            if (comboBox.SelectedIndex >= 0)
            {
                // This localized entry is a command rather than a line type, so it does not become
                // ltiCurrent directly.
                if (arrLineTypeItem[comboBox.SelectedIndex].Text == SysVarMonitor.SystemVariableLocalization.EditorLineType_MoreLineTypes)
                {
                    isDialogActivated = true;
                    setCurrentLineTypeItemFromLineTypeDialog();
                    // Focus is taken back before the flag is cleared, so the LostFocus handler
                    // does not approve while the flag is still being reset.
                    Focus();
                    isDialogActivated = false;
                }
                else
                {
                    ltiCurrent = arrLineTypeItem[comboBox.SelectedIndex];
                }
                // Text is kept equal to the value string, so getRealValue and Text agree.
                Text = Utility.GetLineTypeValueByLineTypeItem(_sysvar, ltiCurrent);
            }
            OnEditingApproved();
        }

        /// <summary>
        /// Shared by this control, the combo box, the viewer and the button; the Focused override
        /// decides whether focus has really left the editor.
        /// </summary>
        private void EditorLineType_LostFocus(object? sender, System.EventArgs e)
        {
            if (Visible && !Focused && !isDialogActivated)
            {
                OnEditingApproved();
            }
        }
        /// <summary>
        /// Shared key handler for this control and every child; it acts on release, so only the
        /// final key state counts.
        /// </summary>
        private void EditorLineType_KeyUp(object? sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                OnEditingCanceled();
            }
            else if (e.KeyData == Keys.Enter)
            {
                OnEditingApproved();
            }
        }
        /// <summary>
        /// Index -1 is the closed edit portion, which is drawn from the variable's stored value
        /// rather than from the list.
        /// </summary>
        private void comboBox_DrawItem(object? sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            LineTypeItem lti;
            if (e.Index == -1)
            {
                lti = Utility.GetLineTypeItemByValue(_sysvar, _sysvar.ValueString);
            }
            else
            {
                lti = arrLineTypeItem[e.Index];
                if (Utility.CheckValueIsDefaultByDescription(_sysvar, lti.Text))
                {
                    // Entries equal to the variable's default get the Default state flag, which
                    // later decides whether the tooltip is shown.
                    e = new(e.Graphics, e.Font, e.Bounds, e.Index, e.State | DrawItemState.Default, e.ForeColor, e.BackColor);
                }
                if (lti.Text == Utility.GetLineTypeItemByValue(_sysvar, _sysvar.ValueString).Text)
                {
                    // The entry matching the stored value is drawn in bold.
                    e = new(e.Graphics, new Font(e.Font, FontStyle.Bold), e.Bounds, e.Index, e.State, e.ForeColor, e.BackColor);
                }
            }
            VisualStyleManager.PaintLineTypeItem((Control)sender, e, lti);
            // While a default entry is highlighted, a "default value" tooltip appears next to the
            // cursor for 3000 ms; other highlighted entries clear it.
            if (e.State.HasFlag(DrawItemState.Selected))
            {
                if (e.State.HasFlag(DrawItemState.Default))
                {
                    // Cursor.Position is in screen coordinates; the tooltip needs coordinates
                    // relative to the combo box.
                    Rectangle rect = comboBox.RectangleToClient(new Rectangle(Cursor.Position, System.Windows.Forms.Cursors.Default.Size));
                    tltpTip.Show(SysVarMonitor.SystemVariableLocalization.Default_value, comboBox, rect.X, rect.Y + rect.Height / 2, 3000);
                }
                else
                {
                    tltpTip.RemoveAll();
                }
            }
        }

        /// <summary>
        /// Draws a down arrow: a 4-pixel stem, then rows 3, 5 and 7 pixels wide, stepping upward.
        /// Example for a 20-pixel-high button: cy is 11, and the widest row is at y 8.
        /// </summary>
        private void buttonDropDown_Paint(object? sender, PaintEventArgs e)
        {
            if (sender is not null)
            {
                Control bm = (Control)sender;
                VisualStyleManager.Paint3DBorders(bm, e, false);
                int cx = bm.Width / 2;
                int cy = bm.Height / 2 + 1;
                Pen p = new Pen(VisualStyleManager.MainEnabledTextColor);
                Point p1 = new Point(cx, cy - 3);
                Point p2 = new Point(cx, cy);
                e.Graphics.DrawLine(p, p1, p2);
                for (int i = 1; i < 4; i++)
                {
                    p1 = new Point(cx - i, cy - i);
                    p2 = new Point(cx + i, cy - i);
                    e.Graphics.DrawLine(p, p1, p2);
                }
            }
        }
        private void itemMain_Paint(object? sender, PaintEventArgs e)
        {
            if (sender is not null)
            {
                Control bm = (Control)sender;
                VisualStyleManager.Paint3DBorders(bm, e, false);
            }
        }
        /// <summary>
        /// The first click opens the list; clicking again while it is open approves the edit.
        /// </summary>
        private void itemMain_Click(object? sender, System.EventArgs e)
        {
            if (comboBox.DroppedDown)
            {
                OnEditingApproved();
            }
            else
            {
                comboBox.DroppedDown = true;
                comboBox.Focus();    
            }    
        }

        private void buttonDropDown_Click(object? sender, System.EventArgs e)
        {
            comboBox.DroppedDown = true;
            comboBox.Focus();
        }

        private void EditorLineType_ForeColorChanged(object? sender, System.EventArgs e)
        {
            if (_sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription(_sysvar, itemMain.Text))
            {
                itemMain.ForeColor = this.ForeColor;
            }
            else
            {
                itemMain.ForeColor = VisualStyleManager.NotDefaultTextColor;
            }
            comboBox.ForeColor = this.ForeColor;
            itemMain.ForeColor = this.ForeColor;
        }

        private void EditorLineType_BackColorChanged(object? sender, System.EventArgs e)
        {
            comboBox.BackColor = this.BackColor;
            itemMain.BackColor = this.BackColor;
            buttonDropDown.BackColor = BackColor;
        }

        /// <summary>
        /// Example for a 150x20 client area: the button is 20x20 at Left 130, the viewer is 130x20
        /// at the origin, and the combo box fills all 150x20 underneath.
        /// </summary>
        private void EditorLineType_SizeChanged(object? sender, System.EventArgs e)
        {
            buttonDropDown.Height = ClientSize.Height;
            buttonDropDown.Width = ClientSize.Height;
            buttonDropDown.Top = 0;
            buttonDropDown.Left = ClientSize.Width - buttonDropDown.Width;
            comboBox.Bounds = ClientRectangle;
            // A narrow editor still gets a list at least 100 px wide, plus 20 px when the item
            // count exceeds MaxDropDownItems.
            if (comboBox.Width < 100)
            {
                comboBox.DropDownWidth = 100;
                if (comboBox.Items.Count > comboBox.MaxDropDownItems)
                {
                    comboBox.DropDownWidth += 20;
                }
            }
            Rectangle rectItemMain = new Rectangle(0, 0, buttonDropDown.Left, ClientSize.Height);
            itemMain.Bounds = rectItemMain;
        }

        /// <summary>
        /// Keyboard input goes to the viewer whenever the editor itself receives focus.
        /// </summary>
        private void EditorLineType_GotFocus(object? sender, System.EventArgs e)
        {
            itemMain.Focus();
        }

        /// <summary>
        /// Passes the viewer's own approval on unchanged, with the viewer as the sender.
        /// </summary>
        private void itemMain_EditingApproved(object sender, EventArgs.EditingApproved e)
        {
            EditingApproved?.Invoke(sender, e);
        }

        /// <summary>
        /// The combo box is added first, and the viewer and button are brought in front of it, so
        /// the combo box is seen mainly through its drop-down list.
        /// </summary>
        private void init()
        {
            Visible = false;
            ltiCurrent = new LineTypeItem();
            isDialogActivated = false;

            comboBox = new ComboBox();
            comboBox.AutoSize = false;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.FlatStyle = FlatStyle.Popup;
            // The owner-draw mode is what makes comboBox_DrawItem paint the entries.
            comboBox.DrawMode = DrawMode.OwnerDrawVariable;
            comboBox.DropDownClosed += EditorLineType_DropDownClosed;
            comboBox.KeyUp += EditorLineType_KeyUp;
            comboBox.LostFocus += EditorLineType_LostFocus;
            comboBox.DrawItem += comboBox_DrawItem;
            Controls.Add(comboBox);

            itemMain = new Viewer();
            itemMain.Click += itemMain_Click;
            itemMain.LostFocus += EditorLineType_LostFocus;
            itemMain.Paint += itemMain_Paint;
            itemMain.EditingApproved += itemMain_EditingApproved;
            itemMain.KeyUp += EditorLineType_KeyUp;
            Controls.Add(itemMain);
            itemMain.BringToFront();

            buttonDropDown = new Control();
            buttonDropDown.Click += buttonDropDown_Click;
            buttonDropDown.Paint += buttonDropDown_Paint;
            buttonDropDown.KeyUp += EditorLineType_KeyUp;
            buttonDropDown.LostFocus += EditorLineType_LostFocus;
            Controls.Add(buttonDropDown);
            buttonDropDown.BringToFront();

            tltpTip = new ToolTip();

            SizeChanged += EditorLineType_SizeChanged;
            ForeColorChanged += EditorLineType_ForeColorChanged;
            BackColorChanged += EditorLineType_BackColorChanged;
            KeyUp += EditorLineType_KeyUp;
            LostFocus += EditorLineType_LostFocus;
            GotFocus += EditorLineType_GotFocus;
        }

        /// <summary>
        /// Does nothing beyond storing the reference when sysvar is null, which leaves
        /// arrLineTypeItem unset.
        /// </summary>
        private void loadData(Data sysvar)
        {
            _sysvar = sysvar;
            if (_sysvar != null)
            {
                arrLineTypeItem = Utility.GetLineTypeItems(_sysvar);
                comboBox.Items.AddRange(arrLineTypeItem);
                // Sized to show every item without scrolling, plus 2 px for the border. Example: 8
                // items of 15 px give 122.
                comboBox.DropDownHeight = comboBox.ItemHeight * arrLineTypeItem.Length + 2;
                ltiCurrent = Utility.GetLineTypeItemByValue(_sysvar, _sysvar.ValueString);
                // The loop does not stop at a match, so with duplicate texts the last match is the
                // one selected.
                for (int i = 0; i < arrLineTypeItem.Length; i++)
                {
                    if (arrLineTypeItem[i].Text == ltiCurrent.Text)
                    {
                        comboBox.SelectedIndex = i;
                    }
                }
                itemMain.LoadData(_sysvar);
                Text = Utility.GetLineTypeValueByLineTypeItem(_sysvar, ltiCurrent);
            }
        }

        /// <summary>
        /// Falls back to Text when there is no variable to derive the value from.
        /// </summary>
        private string getRealValue()
        {
            if (_sysvar != null)
            {
                return Utility.GetLineTypeValueByLineTypeItem(_sysvar, ltiCurrent);
            }
            return Text;
        }

        private void setCurrentLineTypeItemFromLineTypeDialog()
        {
        }

        /// <summary>
        /// The list and tooltips are closed first. With no subscribers nothing is raised, and
        /// without a variable the edit is cancelled instead.
        /// </summary>
        private void OnEditingApproved()
        {
            comboBox.DroppedDown = false;
            tltpTip.RemoveAll();
            if (EditingApproved != null)
            {
                if (_sysvar != null)
                {
                    EventArgs.EditingApproved args = new EventArgs.EditingApproved(_sysvar.Name, getRealValue());
                    EditingApproved.Invoke(this, args);
                }
                else
                {
                    OnEditingCanceled();
                }
            }
        }

        /// <summary>
        /// Without a variable, the cancellation is raised with an empty name.
        /// </summary>
        private void OnEditingCanceled()
        {
            comboBox.DroppedDown = false;
            tltpTip.RemoveAll();
            if (EditingCanceled != null)
            {
                EventArgs.EditingCanceled args;
                if (_sysvar != null)
                {
                    args = new EventArgs.EditingCanceled(_sysvar.Name);
                }
                else
                {
                    args = new EventArgs.EditingCanceled("");
                }
                EditingCanceled.Invoke(this, args);
            }
        }
    }
}
