// The dialog results are the host API's own (HostMgd's ShowModalDialog answers with them too).
global using DialogResult = System.Windows.Forms.DialogResult;

namespace HostMgdAvalonia.ApplicationServices
{
    /// <summary>
    /// An Avalonia window that answers ShowModalDialog / ShowModelessDialog with a result.
    /// </summary>
    public interface IAvaloniaDialog
    {
        DialogResult Result { get; }
    }
}
