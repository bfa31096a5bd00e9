/*
 * Code-behind for the ribbon gallery control properties view; the constructor only runs
 * InitializeComponent to build the layout from XAML.
 */
using System.Windows.Controls;

namespace VelveNix.Views.Properties
{
  /// <summary>
  /// Interaction logic for RibbonGalleryControlPropertiesView.xaml
  /// </summary>
  public partial class RibbonGalleryControlPropertiesView : UserControl
  {
    public RibbonGalleryControlPropertiesView()
    {
      InitializeComponent();
    }
  }
}
