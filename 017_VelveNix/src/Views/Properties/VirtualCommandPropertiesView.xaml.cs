using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for VirtualCommandPropertiesView.xaml
  /// </summary>
  public partial class VirtualCommandPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; all the editing happens through bindings.
    /// </summary>
    public VirtualCommandPropertiesView()
    {
      InitializeComponent();
    }
  }
}
