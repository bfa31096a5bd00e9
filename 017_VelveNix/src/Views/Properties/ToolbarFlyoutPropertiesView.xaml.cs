using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for ToolbarFlyoutPropertiesView.xaml
  /// </summary>
  public partial class ToolbarFlyoutPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; its fields are bound in markup.
    /// </summary>
    public ToolbarFlyoutPropertiesView()
    {
      InitializeComponent();
    }
  }
}
