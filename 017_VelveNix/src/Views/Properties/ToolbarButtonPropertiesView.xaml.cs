using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for ToolbarButtonPropertiesView.xaml
  /// </summary>
  public partial class ToolbarButtonPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; its fields are bound in markup.
    /// </summary>
    public ToolbarButtonPropertiesView()
    {
      InitializeComponent();
    }
  }
}
