using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for SeparatorPropertiesView.xaml
  /// </summary>
  public partial class SeparatorPropertiesView : UserControl
  {
    /// <summary>
    /// Constructor only loads the XAML pane; its fields are bound in markup.
    /// </summary>
    public SeparatorPropertiesView()
    {
      InitializeComponent();
    }
  }
}
