/*
 * A fixed-size dialog with one check box and OK and Cancel buttons. The controls are created
 * without text, so the caller supplies every caption through the properties and reads the check
 * box state afterwards. Clicking either button closes the dialog with that button's result.
 */
using System.Windows.Forms;

namespace SysVarMonitor
{
    /// <summary>
    /// Asked before a file that lacks some of the variables is loaded: OK loads it, optionally
    /// pinning the loaded variables; Cancel loads nothing.
    /// </summary>
    public class OpenFileChecksDialog : Form
    {
        private readonly CheckBox checkBoxPin = new CheckBox { Left = 12, Top = 12, Width = 260 };
        /// <summary>
        /// Setting DialogResult on each button closes a modal form with that result, without any
        /// click handler.
        /// </summary>
        private readonly Button buttonOk = new Button { Left = 116, Top = 44, Width = 75, DialogResult = DialogResult.OK };
        private readonly Button buttonCancel = new Button { Left = 197, Top = 44, Width = 75, DialogResult = DialogResult.Cancel };

        public OpenFileChecksDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // This is a chained assignment, so all three properties are set to false.
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            // In a 284-wide client area, Cancel spans 197 to 272 and OK spans 116 to 191. That
            // leaves a 12-pixel right margin, matching the check box's 12-pixel left margin, and a
            // 6-pixel gap between the buttons.
            ClientSize = new System.Drawing.Size(284, 80);
            // Enter presses OK and Esc presses Cancel.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { checkBoxPin, buttonOk, buttonCancel });
        }

        /// <summary>
        /// The check box is a field, so its state can still be read after the dialog has closed.
        /// </summary>
        public bool IsCheckBoxPinChecked
        {
            get { return checkBoxPin.Checked; }
            set { checkBoxPin.Checked = value; }
        }

        public string CheckBoxPinText
        {
            get { return checkBoxPin.Text; }
            set { checkBoxPin.Text = value; }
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
    }
}
