/*
 * Code-behind for the ribbon panel break properties view, loading its XAML layout.
 */
using System.Windows.Controls;

namespace VelveNix.Views.Properties;

public partial class RibbonPanelBreakPropertiesView : UserControl
{
    public RibbonPanelBreakPropertiesView()
    {
        InitializeComponent();
    }
}
