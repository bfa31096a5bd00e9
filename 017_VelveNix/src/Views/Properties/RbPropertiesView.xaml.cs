/*
 * Code-behind for RbPropertiesView; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace VelveNix.Views.Properties;

public partial class RbPropertiesView : UserControl
{
    public RbPropertiesView()
    {
        InitializeComponent();
    }
}
