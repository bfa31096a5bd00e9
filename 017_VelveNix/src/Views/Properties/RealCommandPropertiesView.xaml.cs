using System.Windows.Controls;

namespace VelveNix.Views.Properties;
/// <summary>
/// Interaction logic for RealCommandPropertiesView.xaml
/// </summary>
public partial class RealCommandPropertiesView : UserControl
{
    /// <summary>
    /// Constructor only loads the XAML pane; the fields are bound in markup.
    /// </summary>
    public RealCommandPropertiesView()
    {
        InitializeComponent();
    }
}
