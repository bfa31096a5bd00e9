/*
 * Code-behind for the ribbon tab source properties view, loading its XAML layout.
 */
using System.Windows.Controls;

namespace VelveNix.Views.Properties;

public partial class RibbonTabSourcePropertiesView : UserControl
{
    public RibbonTabSourcePropertiesView()
    {
        InitializeComponent();
    }
}
