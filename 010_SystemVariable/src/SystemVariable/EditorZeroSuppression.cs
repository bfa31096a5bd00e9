/*
 * A panel editor for a zero-suppression system variable. A label at the top shows the value's
 * description, and two drop-down lists below it each pick one of four options. The first list
 * stands for the value's two low bits (0 to 3) and the second for the next two bits (0, 4, 8 or
 * 12). Closing either list sums the values paired with the chosen descriptions and writes that
 * sum's description to the label and Text. Clicking the label, pressing Enter or moving focus out
 * of the panel approves, and Escape cancels. The panel sizes itself to fit its children and gives
 * its parent the same height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SystemVariable.EventHandlers;
using SysVarMonitor;

namespace SystemVariable
{
    public class EditorZeroSuppression : Panel
    {
        private Data _sysvar;

        private Label _lblValue;
        /// <summary>
        /// Created only when a variable is given; it stays null otherwise, and each use checks for
        /// that.
        /// </summary>
        private ComboBox[] _arrItems;
        /// <summary>
        /// The widest entry of each list plus 5 px. Layout uses it to widen a list's drop-down when
        /// the list is narrower.
        /// </summary>
        private int[] _arrItemsWidthMax;
        //
        private ToolTip tltpTip;
        //
        private bool _isSelfSizeChange;
        /// <summary>
        /// Holds the panel bounds after the last layout, so the next layout resizes the label only
        /// in a dimension that actually changed. It starts empty, so the first layout sets both
        /// dimensions.
        /// </summary>
        private Rectangle _bounds;

        public event EditingApproved EditingApproved;
        public event EditingCanceled EditingCanceled;
        /// <summary>
        /// The gap in pixels around the label and between the stacked lists.
        /// </summary>
        private readonly int valMargin = 2;

        public EditorZeroSuppression(Data sysvar)
        {
            init();
            loadData(sysvar);
        }
        private void EditorBitFields_SizeChanged(object sender, System.EventArgs e)
        {
            // Setting Height below raises SizeChanged again. _isSelfSizeChange turns that nested
            // call into a no-op.
            if (_isSelfSizeChange == false)
            {
                _lblValue.Top = valMargin;
                _lblValue.Left = valMargin;
                if (this.Bounds.Height != _bounds.Height)
                    _lblValue.Height = ClientSize.Height - valMargin;
                if (this.Bounds.Width != _bounds.Width)
                    _lblValue.Width = ClientSize.Width - valMargin * 2;

                //
                _isSelfSizeChange = true;
                //
                int top = valMargin + _lblValue.Height + valMargin;
                // The lists stack under the label, each as tall as the label and 2 px apart. top
                // advances by the height each ComboBox reports, which may differ from the one
                // requested. With a 20 px label and 20 px lists, top goes 24, 46, 68, and the
                // panel becomes 70 px tall.
                if (_arrItems != null)
                    for (int i = 0; i < _arrItems.Length; i++)
                    {
                        _arrItems[i].Top = top;
                        _arrItems[i].Left = _lblValue.Left + valMargin;
                        _arrItems[i].Height = _lblValue.Height;
                        _arrItems[i].Width = _lblValue.Width - valMargin * 2;
                        if (_arrItems[i].Width < _arrItemsWidthMax[i])
                        {
                            _arrItems[i].DropDownWidth = _arrItemsWidthMax[i];
                            if (_arrItems[i].Items.Count > _arrItems[i].MaxDropDownItems)
                                _arrItems[i].DropDownWidth += 20;
                        }
                        top += _arrItems[i].Height + valMargin;
                    }
                Height = top + valMargin;
                // Parent must be set before a resize reaches this point. The parent is made
                // exactly as tall as the panel.
                Parent.Height = Height;
                //
                _isSelfSizeChange = false;
                //
                _bounds = this.Bounds;
            }
        }

        private void EditorBitFields_BackColorChanged(object sender, System.EventArgs e)
        {
            _lblValue.BackColor = this.BackColor;
            if (_arrItems != null)
                foreach (ComboBox item in _arrItems)
                    item.BackColor = this.BackColor;
        }

        private void EditorBitFields_ForeColorChanged(object sender, System.EventArgs e)
        {
            // Reads _sysvar without a null check, so this handler assumes the panel was built with
            // a variable. The label colour follows the same default rule as its TextChanged
            // handler.
            if (_sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription(_sysvar, _lblValue.Text))
                _lblValue.ForeColor = this.ForeColor;
            else // imitate ComboBox behavior
                _lblValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
            if (_arrItems != null)
                foreach (ComboBox item in _arrItems)
                    item.ForeColor = this.ForeColor;
        }

        private void EditorBitFields_LostFocus(object sender, System.EventArgs e)
        {
            if (Visible)
                if (ContainsFocus == false)
                    OnEditingApproved();
        }

        private void EditorBitFields_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
                OnEditingCanceled();
            else if (e.KeyData == Keys.Enter)
                OnEditingApproved();
        }

        private void _lblValue_LostFocus(object sender, System.EventArgs e)
        {
            // Raising the panel's own LostFocus routes the label's focus loss to
            // EditorBitFields_LostFocus. That handler approves only once focus is outside the
            // panel.
            OnLostFocus(e);
        }

        private void CheckBox_LostFocus(object sender, System.EventArgs e)
        {
            // Attached to each list, with the same routing as for the label.
            OnLostFocus(e);
        }

        private void ComboBox_DropDownClosed(object sender, System.EventArgs e)
        {
            // Closing a list does not approve. It only refreshes Text and the label, and the
            // label's TextChanged then updates colour and tooltip.
            this.Text = Utility.GetDescriptionByValue(_sysvar, getValueByComboBoxes());
            _lblValue.Text = this.Text;
        }

        private void _lblValue_Click(object sender, System.EventArgs e)
        {
            OnEditingApproved();
        }

        private void _lblValue_TextChanged(object sender, System.EventArgs e)
        {
            if (_sysvar.IsReadOnly)
            {
                _lblValue.ForeColor = this.ForeColor;
                tltpTip.RemoveAll();
            }
            else if (Utility.CheckValueIsDefaultByDescription(_sysvar, _lblValue.Text))
            {
                _lblValue.ForeColor = this.ForeColor;
                //ToolTip
                Rectangle bounds = this.ClientRectangle;
                // The default-value tooltip appears at the bottom-left of the panel's client area
                // for 3000 ms.
                tltpTip.Show(SysVarMonitor.SystemVariableLocalization.Default_value, this, bounds.X, bounds.Y + bounds.Height, 3000);
            }
            else // imitate ComboBox behavior
            {
                _lblValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
                tltpTip.RemoveAll();
            }
        }

        private void init()
        {
            this.Visible = false;
            this.Focus();

            _isSelfSizeChange = false;

            _lblValue = new Label();
            _lblValue.AutoEllipsis = true;
            _lblValue.AutoSize = false;
            _lblValue.TextAlign = ContentAlignment.MiddleLeft;
            _lblValue.BorderStyle = BorderStyle.None;
            _lblValue.FlatStyle = FlatStyle.Flat;
            _lblValue.LostFocus += new System.EventHandler(this._lblValue_LostFocus);
            _lblValue.KeyUp += new KeyEventHandler(this.EditorBitFields_KeyUp);
            _lblValue.Click += new System.EventHandler(this._lblValue_Click);
            _lblValue.TextChanged += new System.EventHandler(this._lblValue_TextChanged);
            this.Controls.Add(_lblValue);
            //
            tltpTip = new ToolTip();

            this.SizeChanged += new System.EventHandler(this.EditorBitFields_SizeChanged);
            this.ForeColorChanged += new System.EventHandler(this.EditorBitFields_ForeColorChanged);
            this.BackColorChanged += new System.EventHandler(this.EditorBitFields_BackColorChanged);
            LostFocus += new System.EventHandler(this.EditorBitFields_LostFocus);
            KeyUp += new KeyEventHandler(this.EditorBitFields_KeyUp);

            Visible = true;
        }
        private void loadData(Data sysvar)
        {
            _sysvar = sysvar;

            if (_sysvar != null)
            {
                // Text holds the description, not the raw value; OnEditingApproved maps it back.
                this.Text = Utility.GetDescriptionByValue(_sysvar, _sysvar.ValueString);
                _lblValue.Text = this.Text;
                //
                int itemsCount = 2;
                // Two lists of four entries each. The Utility descriptions are split in order, the
                // first four to the first list and the next four to the second. At least eight are
                // needed, or Array.Copy throws.
                _arrItems = new ComboBox[itemsCount];
                _arrItemsWidthMax = new int[itemsCount];
                for (int i = 0; i < itemsCount; i++)
                {
                    ComboBox item = new ComboBox();
                    item.AutoSize = false;
                    item.Left = 0;
                    item.DropDownStyle = ComboBoxStyle.DropDownList;
                    item.FlatStyle = FlatStyle.Flat;
                    int countInItemType = 4;
                    string[] range = new string[countInItemType];
                    Array.Copy(Utility.GetZeroSuppressionDescriptions(_sysvar), i * countInItemType, range, 0, countInItemType);
                    item.Items.AddRange(range);
                    _arrItemsWidthMax[i] = 0;
                    Label lblForMeasure = new Label();
                    lblForMeasure.AutoSize = true;
                    lblForMeasure.Font = item.Font;
                    foreach (string str in range)
                    {
                        lblForMeasure.Text = str;
                        if (lblForMeasure.PreferredWidth > _arrItemsWidthMax[i])
                            _arrItemsWidthMax[i] = lblForMeasure.PreferredWidth;
                    }
                    // Five pixels of padding over the widest entry, measured in the list's own
                    // font.
                    _arrItemsWidthMax[i] += 5;
                    item.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);
                    item.LostFocus += new EventHandler(CheckBox_LostFocus);
                    item.KeyUp += new KeyEventHandler(EditorBitFields_KeyUp);
                    _arrItems.SetValue(item, i);
                    this.Controls.Add(item);
                }
                // Selects, in each list, the entry that matches the current value's bits.
                setComboBoxesByValue(_sysvar.ValueString);
            }
        }
        private string getValueByComboBoxes()
        {
            // Each list's text is looked up in the full description array, and the first matching
            // index picks the paired value to add. If the lists show descriptions 1 and 6, and
            // values[1] and values[6] parse to 1 and 8, the result is "9".
            long lngRet = 0;
            bool isNegative = false;
            string[] descriptions = Utility.GetZeroSuppressionDescriptions(_sysvar);
            string[] values = Utility.GetZeroSuppressionValues(_sysvar);
            if (_arrItems != null)
                for (int i = 0; i < _arrItems.Length; i++)
                    for (int j = 0; j < descriptions.Length; j++)
                        if (_arrItems[i].Text == descriptions[j])
                        {
                            long curValue;
                            // A missing or non-numeric paired value adds nothing for that list.
                            if (j >= values.Length || !long.TryParse(values[j], out curValue))
                                break;
                            // A negative paired value adds nothing itself, but it makes the final
                            // sum negative.
                            if (curValue < 0)
                            {
                                isNegative = true;
                                break;
                            }
                            lngRet += curValue;
                            break;
                        }
            if (isNegative)
                lngRet = -lngRet;
            return lngRet.ToString();
        }
        private void setComboBoxesByValue(string value)
        {
            if (_arrItems != null)
            {
                long lngVal;
                bool isNegative = false;
                // Non-numeric input counts as 0, and a negative value is matched by its absolute
                // value.
                if (!long.TryParse(value, out lngVal))
                    lngVal = 0;
                if (lngVal < 0)
                {
                    isNegative = true;
                    lngVal = -lngVal;
                }
                //
                long[] variants = new long[] { 0, 1, 2, 3 };
                // Each list's index is the position of its masked bits among its four variants.
                // For 13, the first list gets 13 & 3 = 1, which is index 1, and the second gets 13
                // & 12 = 12, which is index 3.
                ulong mask = 3;
                _arrItems[0].SelectedIndex = -1;
                _arrItems[0].Text = "";
                foreach (long val in variants)
                    if (val >= 0 && (lngVal & (long)mask) == val || isNegative && val == -1)
                    {
                        _arrItems[0].SelectedIndex = Array.IndexOf(variants, val);
                        break;
                    }
                //
                variants = new long[] { 0, 4, 8, 12 };
                mask = 12;
                _arrItems[1].SelectedIndex = -1;
                _arrItems[1].Text = "";
                foreach (long val in variants)
                    if (val >= 0 && (lngVal & (long)mask) == val || isNegative && val == -1)
                    {
                        _arrItems[1].SelectedIndex = Array.IndexOf(variants, val);
                        break;
                    }
            }
        }

        private void OnEditingApproved()
        {
            tltpTip.RemoveAll();
            if (EditingApproved != null)
            {
                if (_sysvar != null)
                {
                    // The Utility lookup turns the description in Text back into the value string
                    // sent with the event.
                    string value = Utility.GetValueByDescription(_sysvar, this.Text);
                    EventArgs.EditingApproved changedValue = new EventArgs.EditingApproved(_sysvar.Name, value);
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
                    edit = new EventArgs.EditingCanceled("");
                }
                EditingCanceled(this, edit);
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The 3D border is drawn over the panel's normal painting.
            VisualStyleManager.Paint3DBorders(this, e, false);
        }
    }
}
