/*
 * A Windows Forms form whose window gets the tool-window and no-activate extended styles, so it
 * stays off the taskbar and does not take focus.
 */
using System.Linq;
using System.Windows.Forms;

namespace DalmeDex.CheckIM
{
  class FormHidden : System.Windows.Forms.Form
  {
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams baseParams = base.CreateParams;
        //Prevent taskbar button from appearing
        baseParams.ExStyle = baseParams.ExStyle | 0x80 | 0x8000000; // 0x80: WS_EX_TOOLWINDOW, 0x8000000: WS_EX_NOACTIVATE
        return baseParams;
      }
    }

    public FormHidden()
    {
    }
  }
}
