using System.Windows.Forms;

namespace McCheckIM
{
    /// <summary>
    /// the form to be used as a Dialog owner
    /// </summary>
    internal class FormHidden : Form
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // A tool window stays off the taskbar, and no-activate keeps focus with the
                // application.
                cp.ExStyle = cp.ExStyle | 0x08000080;            // Turn on WS_EX_TOOLWINDOW and WS_EX_NOACTIVATE
                return cp;
            }
        }
    }
}
