using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for RibbonSeparatorPropertiesView.xaml
  /// </summary>
  public partial class RibbonSeparatorPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; all the editing happens through bindings.
    /// </summary>
    public RibbonSeparatorPropertiesView()
    {
      InitializeComponent();
    }
  }
}
