/*
 * Code-behind for the ribbon command button properties view; the constructor only runs
 * InitializeComponent to build the layout from XAML.
 */
using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for RibbonCommandButtonPropertiesView.xaml
  /// </summary>
  public partial class RibbonCommandButtonPropertiesView : UserControl
  {
    public RibbonCommandButtonPropertiesView()
    {
      InitializeComponent();
    }
  }
}
