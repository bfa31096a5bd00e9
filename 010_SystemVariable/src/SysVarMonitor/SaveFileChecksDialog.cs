/*
 * Asks, as a modal-style form, whether to save all variables or only the pinned ones, by keeping
 * two check boxes mutually exclusive. A caller can relabel the controls through the text
 * properties, preset or read the choice through the two boolean properties, and read DialogResult
 * after the form closes. Key events from every child control are re-raised on the form, so the
 * Escape handler works whatever control has focus.
 */
using System;
using System.Windows.Forms;

namespace SysVarMonitor
{
    public partial class SaveFileChecksDialog : Form
    {
        public SaveFileChecksDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting either boolean runs the CheckedChanged pairing below, so setting one to true
        /// clears the other.
        /// </summary>
        public bool IsCheckBoxAllChecked
        {
            get { return checkBoxAll.Checked; }
            set { checkBoxAll.Checked = value; }
        }

        public bool IsCheckBoxPinnedChecked
        {
            get { return checkBoxPinned.Checked; }
            set { checkBoxPinned.Checked = value; }
        }

        public string ItemsGroup1Text
        {
            get { return labelSaveToFile.Text; }
            set { labelSaveToFile.Text = value; }
        }

        public string CheckBoxAllText
        {
            get { return checkBoxAll.Text; }
            set { checkBoxAll.Text = value; }
        }

        public string CheckBoxPinnedText
        {
            get { return checkBoxPinned.Text; }
            set { checkBoxPinned.Text = value; }
        }

        public string ButtonOkText
        {
            get { return buttonOk.Text; }
            set { buttonOk.Text = value; }
        }

        public string ButtonCancelText
        {
            get { return buttonCancel.Text; }
            set { buttonCancel.Text = value; }
        }

        /// <summary>
        /// Checking Pinned sets All to false, whose handler sets Pinned to true; Pinned already
        /// holds that value, so no further event fires and the loop stops. Clicking the checked box
        /// therefore swaps the choice, and exactly one box stays checked.
        /// </summary>
        private void checkBoxPinned_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxAll.Checked = !checkBoxPinned.Checked;
        }

        private void checkBoxAll_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxPinned.Checked = !checkBoxAll.Checked;
        }

        /// <summary>
        /// DialogResult is set before Close so the caller sees OK rather than the default result.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Copies the form's color onto each check box and button, leaving the label untouched.
        /// </summary>
        private void SaveFileChecksDialog_BackColorChanged(object sender, EventArgs e)
        {
            checkBoxAll.BackColor = BackColor;
            checkBoxPinned.BackColor = BackColor;
            buttonCancel.BackColor = BackColor;
            buttonOk.BackColor = BackColor;
        }

        private void SaveFileChecksDialog_ForeColorChanged(object sender, EventArgs e)
        {
            checkBoxAll.ForeColor = ForeColor;
            checkBoxPinned.ForeColor = ForeColor;
            buttonCancel.ForeColor = ForeColor;
            buttonOk.ForeColor = ForeColor;
        }

        /// <summary>
        /// KeyData includes modifiers, so only a bare Escape closes; DialogResult is not set here.
        /// </summary>
        private void SaveFileChecksDialog_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Gives OK the initial focus.
        /// </summary>
        private void SaveFileChecksDialog_Load(object sender, EventArgs e)
        {
            buttonOk.Select();
        }

        private void buttonOk_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        /// <summary>
        /// OnKeyUp raises the form's KeyUp event, reaching SaveFileChecksDialog_KeyUp while this
        /// button has focus.
        /// </summary>
        private void buttonOk_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void buttonCancel_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void buttonCancel_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void checkBoxAll_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void checkBoxAll_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void checkBoxPinned_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void checkBoxPinned_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }
    }
}
