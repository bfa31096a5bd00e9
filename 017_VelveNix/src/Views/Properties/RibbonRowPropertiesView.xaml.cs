using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for RibbonRowPropertiesView.xaml
  /// </summary>
  public partial class RibbonRowPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; its fields are bound in markup.
    /// </summary>
    public RibbonRowPropertiesView()
    {
      InitializeComponent();
    }
  }
}
