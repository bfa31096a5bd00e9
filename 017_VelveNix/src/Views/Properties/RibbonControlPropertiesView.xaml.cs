using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for RibbonControlPropertiesView.xaml
  /// </summary>
  public partial class RibbonControlPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; its fields are bound in markup.
    /// </summary>
    public RibbonControlPropertiesView()
    {
      InitializeComponent();
    }
  }
}
