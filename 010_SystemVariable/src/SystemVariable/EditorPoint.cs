/*
 * Edits a 2D or 3D point system variable in a panel: a summary label on top, then labelled X, Y
 * and, for 3D values only, Z text boxes. loadData fills the boxes from the variable's Point2d or
 * Point3d value, or with zeros if reading the value throws. Each box's TextChanged rebuilds Text
 * as "(x,y[,z])" and copies it into the summary label, whose own TextChanged sets its colour and
 * the default-value tooltip. updateSize stacks the rows and sizes the panel and its parent to fit.
 * Enter, clicking the summary, or focus leaving the panel approves with the value from
 * Utility.GetValueByDescription(Text); Escape cancels.
 */
using SystemVariable.EventArgs;
using SystemVariable.EventHandlers;
using SysVarMonitor;
using SysVarMngr;
using System.Drawing;
using System.Windows.Forms;
using Teigha.Geometry;

namespace SystemVariable
{
    public class EditorPoint : Panel
    {
        public event EventHandlers.EditingApproved? EditingApproved;
        public event EventHandlers.EditingCanceled? EditingCanceled;
        private Data _sysvar;
        private Label _lblValue;
        private Label _lblX;
        private Label _lblY;
        private Label _lblZ;
        private SysVarMonitor.TextBox _tbX;
        private SysVarMonitor.TextBox _tbY;
        private SysVarMonitor.TextBox _tbZ;
        private ToolTip tltpTip;
        /// <summary>
        /// Guards against re-entry, because updateSize sets Height, which raises SizeChanged and
        /// would call updateSize again.
        /// </summary>
        private bool _isSelfSizeChange;
        /// <summary>
        /// The bounds after the last layout; the summary label is only resized in a dimension that
        /// has changed since then.
        /// </summary>
        private Rectangle _bounds;
        /// <summary>
        /// Gap in pixels around and between the rows.
        /// </summary>
        private readonly int valMargin = 2;
        public EditorPoint(Data sysvar)
        {
            init();
            loadData(sysvar);
        }

        /// <summary>
        /// Relays size changes to updateSize, which ignores the calls it causes itself.
        /// </summary>
        private void EditorBitFields_SizeChanged(object? sender, System.EventArgs e)
        {
            updateSize();
        }

        /// <summary>
        /// Every child takes the panel's background colour.
        /// </summary>
        private void EditorBitFields_BackColorChanged(object? sender, System.EventArgs e)
        {
            foreach (Control cntrl in Controls)
            {
                cntrl.BackColor = this.BackColor;
            }
        }

        private void EditorBitFields_ForeColorChanged(object? sender, System.EventArgs e)
        {
            foreach (Control cntrl in Controls)
            {
                if (cntrl == _lblValue)
                {
                    if (_sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription(_sysvar, _lblValue.Text))
                    {
                        _lblValue.ForeColor = this.ForeColor;
                    }
                    else
                    {
                        _lblValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
                    }
                }
                cntrl.ForeColor = this.ForeColor;
            }
        }

        /// <summary>
        /// ContainsFocus keeps focus moving between the text boxes and labels from approving the
        /// edit.
        /// </summary>
        private void EditorBitFields_LostFocus(object? sender, System.EventArgs e)
        {
            if (Visible && !ContainsFocus)
            {
                OnEditingApproved();
            }
        }
        private void EditorBitFields_KeyUp(object? sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                OnEditingCanceled();
            }
            else if(e.KeyData == Keys.Enter)
            {
                OnEditingApproved();
            }
        }

        private void _lblValue_Click(object? sender, System.EventArgs e)
        {
            OnEditingApproved();
        }

        /// <summary>
        /// Commas typed as decimal separators become dots, because a comma separates the
        /// coordinates. Example: X "1,5" and Y "2" give "(1.5,2)". The Z part is included only
        /// while the Z row is visible.
        /// </summary>
        private void _tb_TextChanged(object? sender, System.EventArgs e)
        {

            Text = "(" + _tbX.Text.Replace(',', '.') + ',' + _tbY.Text.Replace(',', '.');
            if (_lblZ.Visible)
            {
                Text += ',' + _tbZ.Text.Replace(',', '.');
            }
            Text += ')';
            _lblValue.Text = Text;
        }
        /// <summary>
        /// Read-only variables never show the default tooltip. Otherwise, a value equal to the
        /// default shows it below the panel for 3000 ms, and any other value is coloured as
        /// non-default.
        /// </summary>
        private void _lblValue_TextChanged(object? sender, System.EventArgs e)
        {
            if (_sysvar.IsReadOnly)
            {
                _lblValue.ForeColor = this.ForeColor;
                tltpTip.RemoveAll();
            }
            else
            {
                if (Utility.CheckValueIsDefaultByDescription(_sysvar, _lblValue.Text))
                {
                    _lblValue.ForeColor = this.ForeColor;
                    Rectangle rect = ClientRectangle;
                    tltpTip.Show(SystemVariableLocalization.Default_value, this, rect.X, rect.Y + rect.Height, 3000);
                }
                else
                {
                    _lblValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
                    tltpTip.RemoveAll();
                }
            }
        }

        /// <summary>
        /// The Z row starts hidden; loadData shows it only for 3D values.
        /// </summary>
        private void init()
        {
            Visible = false;
            Focus();
            _isSelfSizeChange = false;

            _lblValue = new Label();
            _lblValue.AutoEllipsis = true;
            _lblValue.AutoSize = false;
            _lblValue.TextAlign = ContentAlignment.MiddleLeft;
            _lblValue.BorderStyle = BorderStyle.None;
            _lblValue.FlatStyle = FlatStyle.Popup;
            _lblValue.LostFocus += EditorBitFields_LostFocus;
            _lblValue.Click += _lblValue_Click;
            _lblValue.TextChanged += _lblValue_TextChanged;
            Controls.Add(_lblValue);

            _lblX = new Label();
            _lblX.AutoEllipsis = true;
            _lblX.AutoSize = false;
            _lblX.Text = "X";
            _lblX.TextAlign = ContentAlignment.MiddleLeft;
            _lblX.BorderStyle = BorderStyle.None;
            _lblX.FlatStyle = FlatStyle.Popup;
            _lblX.LostFocus += EditorBitFields_LostFocus;
            Controls.Add(_lblX);

            _lblY = new Label();
            _lblY.AutoEllipsis = true;
            _lblY.AutoSize = false;
            _lblY.Text = "Y";
            _lblY.TextAlign = ContentAlignment.MiddleLeft;
            _lblY.BorderStyle = BorderStyle.None;
            _lblY.FlatStyle = FlatStyle.Popup;
            _lblY.LostFocus += EditorBitFields_LostFocus;
            Controls.Add(_lblY);

            _lblZ = new Label();
            _lblZ.Visible = false;
            _lblZ.AutoEllipsis = true;
            _lblZ.AutoSize = false;
            _lblZ.Text = "Z";
            _lblZ.TextAlign = ContentAlignment.MiddleLeft;
            _lblZ.BorderStyle = BorderStyle.None;
            _lblZ.FlatStyle = FlatStyle.Popup;
            _lblZ.LostFocus += EditorBitFields_LostFocus;
            Controls.Add(_lblZ);

            _tbX = new SysVarMonitor.TextBox();
            _tbX.AutoSize = false;
            // Each coordinate is limited to 20 characters.
            _tbX.MaxLength = 20;
            _tbX.BorderStyle = BorderStyle.Fixed3D;
            _tbX.KeyUp += EditorBitFields_KeyUp;
            _tbX.LostFocus += EditorBitFields_LostFocus;
            _tbX.TextChanged += _tb_TextChanged;
            Controls.Add(_tbX);

            _tbY = new SysVarMonitor.TextBox();
            _tbY.AutoSize = false;
            _tbY.MaxLength = 20;
            _tbY.BorderStyle = BorderStyle.Fixed3D;
            _tbY.KeyUp += EditorBitFields_KeyUp;
            _tbY.LostFocus += EditorBitFields_LostFocus;
            _tbY.TextChanged += _tb_TextChanged;
            Controls.Add(_tbY);

            _tbZ = new SysVarMonitor.TextBox();
            _tbZ.Visible = false;
            _tbZ.AutoSize = false;
            _tbZ.MaxLength = 20;
            _tbZ.BorderStyle = BorderStyle.Fixed3D;
            _tbZ.KeyUp += EditorBitFields_KeyUp;
            _tbZ.LostFocus += EditorBitFields_LostFocus;
            _tbZ.TextChanged += _tb_TextChanged;
            Controls.Add(_tbZ);

            tltpTip = new ToolTip();

            SizeChanged += EditorBitFields_SizeChanged;
            ForeColorChanged += EditorBitFields_ForeColorChanged;
            BackColorChanged += EditorBitFields_BackColorChanged;
            LostFocus += EditorBitFields_LostFocus;
            KeyUp += EditorBitFields_KeyUp;
            Visible = true;
        }

        /// <summary>
        /// Setting each box's Text raises _tb_TextChanged, so the summary label is built as the
        /// boxes are filled. Only the 3D branch calls updateSize, because showing the Z row changes
        /// the required height.
        /// </summary>
        private void loadData(Data sysvar)
        {
            _sysvar = sysvar;
            if (_sysvar != null)
            {
                try
                {
                    if (_sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Point3d || _sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Point3d)
                    {
                        _lblZ.Visible = true;
                        _tbZ.Visible = true;
                        Point3d point3d = (Point3d)_sysvar.Value;
                        _tbX.Text = Utility.DoubleToString(point3d.X);
                        _tbY.Text = Utility.DoubleToString(point3d.Y);
                        _tbZ.Text = Utility.DoubleToString(point3d.Z);
                        updateSize();
                    }
                    else
                    {
                        Point2d point2d = (Point2d)_sysvar.Value;
                        _tbX.Text = Utility.DoubleToString(point2d.X);
                        _tbY.Text = Utility.DoubleToString(point2d.Y);
                    }
                }
                catch (System.Exception)
                {
                    // A value that cannot be cast to a point shows as zeros; the Z zero stays
                    // hidden and out of Text unless the Z row is visible.
                    _tbX.Text = "0";
                    _tbY.Text = "0";
                    _tbZ.Text = "0";
                }
                _tbX.BringToFront();
                _tbX.Focus();
            }
        }

        /// <summary>
        /// Rows are stacked below the summary label, each as tall as that label. Example with
        /// valMargin 2 and a 20 px label: X at 24, Y at 46, panel height 70 for 2D. With Z shown, Z
        /// is at 68 and the panel height is 92.
        /// </summary>
        private void updateSize()
        {
            if (_isSelfSizeChange)
            {
                return;
            }
            _lblValue.Top = valMargin;
            _lblValue.Left = valMargin;
            if (Bounds.Height != _bounds.Height)
            {
                _lblValue.Height = ClientSize.Height - valMargin;
            }
            if (Bounds.Width != _bounds.Width)
            {
                _lblValue.Width = ClientSize.Width - valMargin * 2;
            }
            _isSelfSizeChange = true;

            int top = valMargin + _lblValue.Height + valMargin;
            _lblX.Top = top;
            _lblX.Left = valMargin;
            _lblX.Height = _lblValue.Height;
            _lblX.Width = 20;
            _tbX.Top = _lblX.Top;
            _tbX.Left = _lblX.Width + _lblX.Left;
            _tbX.Height = _lblValue.Height;
            // The text box ends at the summary label's width, measured from the panel's left edge.
            _tbX.Width = _lblValue.Width - _tbX.Left;
            top += _lblX.Height + valMargin;

            _lblY.Top = top;
            _lblY.Left = valMargin;
            _lblY.Height = _lblValue.Height;
            _lblY.Width = 20;
            _tbY.Top = _lblY.Top;
            _tbY.Left = _lblY.Width + _lblY.Left;
            _tbY.Height = _lblValue.Height;
            _tbY.Width = _lblValue.Width - _tbY.Left;
            top += _lblY.Height + valMargin;

            if (_lblZ.Visible)
            {
                _lblZ.Top = top;
                _lblZ.Left = valMargin;
                _lblZ.Height = _lblValue.Height;
                _lblZ.Width = 20;
                _tbZ.Top = _lblZ.Top;
                _tbZ.Left = _lblZ.Width + _lblZ.Left;
                _tbZ.Height = _lblValue.Height;
                _tbZ.Width = _lblValue.Width - _tbZ.Left;
                top += _lblZ.Height + valMargin;
            }

            Height = top + valMargin;
            // The parent is resized too, so the host area grows or shrinks with the number of
            // rows.
            if (Parent != null)
            {
                Parent.Height = Height;
            }
            _isSelfSizeChange = false;
            _bounds = Bounds;
        }

        /// <summary>
        /// The shown "(x,y[,z])" text is converted back to the stored value form before it is
        /// reported.
        /// </summary>
        private void OnEditingApproved()
        {
            tltpTip.RemoveAll();
            if (EditingApproved != null)
            {
                if (_sysvar != null)
                {
                    string value = Utility.GetValueByDescription(_sysvar, Text);
                    EventArgs.EditingApproved args = new EventArgs.EditingApproved(_sysvar.Name, value);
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

        /// <summary>
        /// Draws the 3D border after the standard panel painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            VisualStyleManager.Paint3DBorders(this, e, false);
        }

        /// <summary>
        /// Focus given to the panel goes on to the X box.
        /// </summary>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            _tbX.Focus();
        }
    }
}
