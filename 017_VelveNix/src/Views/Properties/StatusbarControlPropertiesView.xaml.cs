using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for StatusbarControlPropertiesView.xaml
  /// </summary>
  public partial class StatusbarControlPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; all the editing happens through bindings.
    /// </summary>
    public StatusbarControlPropertiesView()
    {
      InitializeComponent();
    }
  }
}
