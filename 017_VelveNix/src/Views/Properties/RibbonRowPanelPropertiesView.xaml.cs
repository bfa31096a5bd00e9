using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for RibbonRowPanelPropertiesView.xaml
  /// </summary>
  public partial class RibbonRowPanelPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; all the editing happens through bindings.
    /// </summary>
    public RibbonRowPanelPropertiesView()
    {
      InitializeComponent();
    }
  }
}
