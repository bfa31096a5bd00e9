/*
 * A single-line text editor for one system variable value. The constructor shows the variable's
 * value description; the user then confirms with Enter or by moving focus away, or cancels with
 * Escape. The shown text is a description, and on approval the Data object maps it back to a raw
 * value before EditingApproved is raised with the variable name. Colour and a default-value
 * tooltip follow the text. Read-only or default values use the colour last assigned to ForeColor,
 * and any other value uses the not-default colour.
 */
using System.Drawing;
using System.Windows.Forms;
using SysVarMonitor;
using SystemVariable.EventHandlers;

namespace SystemVariable
{
    public class EditorString : SysVarMonitor.TextBox
    {
        /// <summary>
        /// Null until loadData runs. While it is null, the ForeColor setter and the TextChanged
        /// handler leave the colour as assigned.
        /// </summary>
        private Data _sysvar = null;
        /// <summary>
        /// The last colour assigned through ForeColor. It is kept even while another colour is
        /// shown, so the display can switch back when the value returns to default.
        /// </summary>
        private Color colorFore;
        private ToolTip tltpTip;

        public event EditingApproved EditingApproved;
        public event EditingCanceled EditingCanceled;

        public EditorString(Data sysvar)
        {
            // init must run before loadData. It creates the tooltip and hooks TextChanged, and
            // loadData relies on both.
            init();

            //set info from sysvar
            loadData(sysvar);

            //Go visible and active
            this.Visible = true;
            this.BringToFront();
            this.Focus();
        }

        private void EditorString_LostFocus(object sender, System.EventArgs e)
        {
            // A hidden editor never approves on focus loss. Approval needs the box to be shown and
            // no longer focused.
            if (this.Visible && this.Focused == false)
                OnEditingApproved();
        }

        private void EditorString_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
                OnEditingCanceled();
            else if (e.KeyData == Keys.Enter)
                OnEditingApproved();
        }
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                // The requested colour is stored before the branch, so a later TextChanged can
                // restore it even if the not-default colour is shown now.
                colorFore = value;
                // Before loadData (the base constructor may set ForeColor) the colour is kept as it is.
                if (_sysvar == null || _sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription(_sysvar, Text))
                    base.ForeColor = colorFore;
                else // imitate ComboBox behavior
                    base.ForeColor = VisualStyleManager.NotDefaultTextColor;
            }
        }

        private void init()
        {
            tltpTip = new ToolTip();

            this.Visible = false;
            KeyUp += new KeyEventHandler(EditorString_KeyUp);
            LostFocus += new System.EventHandler(EditorString_LostFocus);
            TextChanged += EditorString_TextChanged;
            this.Paint += new PaintEventHandler(EditorString_Paint);
        }

        private void EditorString_Paint(object sender, PaintEventArgs e)
        {
            VisualStyleManager.Paint3DBorders((Control)sender, e, true);
        }

        private void EditorString_TextChanged(object sender, System.EventArgs e)
        {
            // Before loadData there is no variable to compare the text against, so colour and
            // tooltip stay untouched.
            if (_sysvar == null)
                return;
            if (_sysvar.IsReadOnly)
            {
                base.ForeColor = colorFore;
                tltpTip.RemoveAll();
            }
            else if (Utility.CheckValueIsDefaultByDescription(_sysvar, Text))
            {
                base.ForeColor = colorFore;
                //ToolTip
                Rectangle bounds = this.ClientRectangle;
                // When the text equals the default value's description, the tooltip appears just
                // below the box, at the bottom-left of the client area, for 3000 ms.
                tltpTip.Show(SysVarMonitor.SystemVariableLocalization.Default_value, this, bounds.X, bounds.Y + bounds.Height, 3000);
            }
            else // imitate ComboBox behavior
            {
                base.ForeColor = VisualStyleManager.NotDefaultTextColor;
                tltpTip.RemoveAll();
            }
        }

        private void textBox_Paint(object sender, PaintEventArgs e)
        {
            OnPaint(e);
        }
        private void loadData(Data sysvar)
        {
            _sysvar = sysvar;

            // With a null sysvar the text stays empty, and a later approval is reported as a
            // cancellation.
            if (_sysvar != null)
            {
                // Setting Text raises TextChanged before the branches below run. Both apply the
                // same colour and tooltip rule to the same text.
                Text = _sysvar.GetValueDescription();
                if (_sysvar.IsReadOnly)
                {
                    base.ForeColor = colorFore;
                    tltpTip.RemoveAll();
                }
                else if (Utility.CheckValueIsDefaultByDescription(_sysvar, Text))
                {
                    base.ForeColor = colorFore;
                    //ToolTip
                    Rectangle bounds = this.ClientRectangle;
                    tltpTip.Show(SysVarMonitor.SystemVariableLocalization.Default_value, this, bounds.X, bounds.Y + bounds.Height, 3000);
                }
                else // imitate ComboBox behavior
                {
                    base.ForeColor = VisualStyleManager.NotDefaultTextColor;
                    tltpTip.RemoveAll();
                }
            }
        }
        private string getRealValue()
        {
            if (_sysvar != null)
            {
                // The user sees a description, and the Data object turns it back into the value
                // sent with the event. Without a variable the raw text is returned.
                return _sysvar.GetValueByDescription(Text);
            }
            return Text;
        }
        private void OnEditingApproved()
        {
            tltpTip.RemoveAll();
            // Nothing is raised when there are no subscribers. When there are subscribers but no
            // variable, the edit is reported as canceled instead.
            if (EditingApproved != null)
            {
                if (_sysvar != null)
                {
                    EventArgs.EditingApproved changedValue = new EventArgs.EditingApproved(_sysvar.Name, getRealValue());
                    EditingApproved(this, changedValue);
                }
                else
                {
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
    }
}
