// Stands in for IfcPropertiesWindow (IfcPropertiesWindow.xaml/.xaml.cs, out of this branch's build) until
// 009's PropertyGrid, done on another branch, holds SelectedObject and PropertyItem: the members its callers use.
// Drop this file when IfcPropertiesWindow.xaml(.cs) come into the build.
namespace DalmeDex.IFC
{
    public partial class IfcPropertiesWindow : System.Windows.Controls.UserControl
    {
        public class Grid { public object SelectedObject { get; set; } }

        public readonly Grid propertyGrid = new Grid();

        public System.Windows.Forms.UserControl PanelWrapper { get; }

        public IfcPropertiesWindow(System.Windows.Forms.UserControl panelWrapper) { PanelWrapper = panelWrapper; }
    }
}
