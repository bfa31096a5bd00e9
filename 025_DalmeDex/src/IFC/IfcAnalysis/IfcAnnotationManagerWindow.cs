// The IFC annotation manager that the model check's warning links to ("import": the IFC files its checks
// need are imported again); CheckIMWindow.Lookups.cs names it and no file defines it.
namespace DalmeDex.IFC.IfcAnalysis
{
    /// <summary>What the manager is opened for: from the model check's message (FromMo).</summary>
    public enum IfcAnnotationManagerPanelMode
    {
        FromMo
    }

    /// <summary>The manager's window, shown in the mode it is opened for.</summary>
    public class IfcAnnotationManagerWindow : System.Windows.Window
    {
        public IfcAnnotationManagerPanelMode Mode { get; private set; }

        public IfcAnnotationManagerWindow Initialize(IfcAnnotationManagerPanelMode mode)
        {
            Mode = mode;
            Title = DalmeDex.Properties.Resources.IDS_IMPORT;
            Show();
            return this;
        }
    }
}
