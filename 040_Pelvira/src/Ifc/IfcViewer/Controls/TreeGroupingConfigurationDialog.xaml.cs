/*
 * Code-behind for a dialog window that loads its XAML and tells the McWindow base to persist only
 * its Left and Top position.
 */
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;

namespace Pelvira.Ifc.IfcViewer.Controls
{
    public partial class TreeGroupingConfigurationDialog : McWindow
    {
        public TreeGroupingConfigurationDialog()
        {
            InitializeComponent();
        }

        protected override WindowPersistedParameters PersistedParameters
        {
            get
            {
                return WindowPersistedParameters.Left | WindowPersistedParameters.Top;
            }
        }
    }
}
