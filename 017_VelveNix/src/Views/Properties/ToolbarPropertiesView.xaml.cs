using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for ToolbarPropertiesView.xaml
  /// </summary>
  public partial class ToolbarPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; its fields are bound in markup.
    /// </summary>
    public ToolbarPropertiesView()
    {
      InitializeComponent();
    }
  }
}
