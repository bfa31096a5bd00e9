using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for ToolbarControlPropertiesView.xaml
  /// </summary>
  public partial class ToolbarControlPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; all the editing happens through bindings.
    /// </summary>
    public ToolbarControlPropertiesView()
    {
      InitializeComponent();
    }
  }
}
