/*
 * Code-behind for the ribbon split button properties view, loading its XAML layout.
 */
using System.Windows.Controls;

namespace VelveNix.Views.Properties;

public partial class RibbonSplitButtonPropertiesView : UserControl
{
    public RibbonSplitButtonPropertiesView()
    {
        InitializeComponent();
    }
}
