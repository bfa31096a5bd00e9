// Stand-in for HostMgd.Windows.ColorDialog.ShowDialog, which 041's ColorDialog does not hold: it joins
// the dialog's ShowModal (true: a colour was picked). Drop it once 041's ColorDialog has the member.
using System.Windows.Forms;

namespace lanrovo
{
    internal static class HostColorDialog
    {
        internal static DialogResult ShowDialog(this HostMgd.Windows.ColorDialog dialog) => dialog.ShowModal() == true ? DialogResult.OK : DialogResult.Cancel;
    }
}
